/*
 * Unit tests for the library's Text value (splitting, placeholder matching, ContainsAll, XML
 * escaping, ReplaceAll), the CSV line builder and parser, byte-order-mark detection and
 * TextBuilder truncation. Each fact builds its own input and reads results back through string
 * casts, so the tests share no state.
 */
using System.Collections.Generic;
using lannevik.StringExtensions;
using lannevik.Types;
using Xunit;

namespace Tests.Library
{
	// Text values, string and CSV helpers.
	public class TextTests
	{
		[Fact]
		public void SplitsOnOneCharKeepingEmptyParts()
		{
			List<Text> parts = new Text("a;;b").Split(';');
			// Two separators in a row give an empty middle part instead of being merged, so two
			// separators give three parts.
			Assert.Equal(new[] { "a", "", "b" }, parts.ConvertAll(p => (string)p));
		}

		[Fact]
		public void OrderNamesPickTheLastOrFirstPart()
		{
			var path = new Text("dir.sub.file.txt");
			Assert.Equal("txt", (string)path.Split('.', false, true, Text.Order.Last));
			Assert.Equal("dir", (string)path.Split('.', false, true, Text.Order.First));
			// Last and First together are expected to give everything before the final dot: for
			// four parts, the first three joined again with their dots.
			Assert.Equal("dir.sub.file", (string)path.Split('.', false, true, Text.Order.Last, Text.Order.First));
		}

		[Fact]
		public void PlaceholderMatchesWhenTheLastPieceAlsoOccursEarlier()
		{
			// '*a' must match 'data' although 'a' also occurs at index 1, so the matcher has to
			// anchor the last piece at the end.
			Assert.True(new Text("data").MatchesPlaceholder(new Text("*a"), true));
			Assert.True(new Text("a.txt.txt").MatchesPlaceholder(new Text("*.txt"), false));
			Assert.False(new Text("data").MatchesPlaceholder(new Text("da"), true));
		}

		[Fact]
		public void ContainsAllIgnoresCaseAndLeavesTheCallersTextsAlone()
		{
			var texts = new List<Text> { new Text("Hotkey Save File") };
			var words = new List<Text> { new Text("SAVE"), new Text("file") };
			Assert.True(Text.ContainsAll(texts, words, false));
			Assert.False(Text.ContainsAll(texts, new List<Text> { new Text("Open") }, false));
			Assert.Equal("SAVE", (string)words[0]);
			Assert.Equal("Hotkey Save File", (string)texts[0]);
		}

		[Fact]
		public void XmlEncodeAndDecodeRoundTrip()
		{
			var plain = new Text("a<b & \"c\">'d'");
			Text encoded = plain.XmlEncode();
			Assert.Equal("a&lt;b &amp; &quot;c&quot;&gt;&apos;d&apos;", (string)encoded);
			Assert.Equal((string)plain, (string)encoded.XmlDecode());
		}

		[Fact]
		public void CsvLineIsBuiltAndDissectedBack()
		{
			var fields = new List<string> { "plain", "with;semicolon", "with \"quote\"" };
			string line = Csv.BuildCsvLine(fields, ';', '"', EncloseMode.Compact);
			Assert.Equal(fields, Csv.Dissect(line, ';', '"'));
		}

		[Fact]
		public void Utf32LittleEndianMarkIsNotTakenForUtf16()
		{
			// Both heads begin with the same two bytes, so detection must test the four-byte mark
			// before the two-byte one.
			byte[] head = { 0xFF, 0xFE, 0x00, 0x00, 0x41, 0x00, 0x00, 0x00 };
			Assert.Equal(EncodingTypes.UTF32LE, ByteOrderMark.DetectEncodingType(head));
			Assert.Equal(EncodingTypes.UTF16LE, ByteOrderMark.DetectEncodingType(new byte[] { 0xFF, 0xFE, 0x41, 0x00 }));
		}

		[Fact]
		public void CsvDropsTheClosingQuoteOfAFieldBeforeALineBreak()
		{
			Assert.Equal(new List<string> { "a", "b;c" }, Csv.Dissect("a;\"b;c\"\r\n", ';', '"'));
		}

		[Fact]
		public void ReplaceAllEndsWhenTheReplacementHoldsTheSearchedText()
		{
			// Without the mend every pass replaces all line feeds again and the text grows forever.
			var text = new Text("a\nb\nc");
			// Running on the pool lets a ReplaceAll that never returns fail the five-second wait
			// instead of hanging the whole run.
			var run = System.Threading.Tasks.Task.Run(() => text.ReplaceAll(new Text("\n"), new Text("\r\n")));
			Assert.True(run.Wait(5000));
			Assert.Equal("a\r\nb\r\nc", (string)text);
		}

		[Fact]
		public void TextBuilderTruncatesAtTheLastMatchAndKeepsATextWithout()
		{
			var path = new lannevik.Text.TextBuilder("docs/2024/notes.txt");
			path.Truncate("/");
			Assert.Equal("docs/2024", path.ToString());
			path.Truncate("\\");
			Assert.Equal("docs/2024", path.ToString());
		}
	}
}
