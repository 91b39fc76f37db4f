/*
 * Round-trip tests for the lannevik conversion helpers. Each test builds a value and sends it
 * through one path: an extension method, the XML composer and parser, the binary Serializer, or a
 * byte-to-struct reader. It then asserts the value that comes back. Sample and AssertSame give the
 * XML and serializer tests one shared Record and one field-by-field comparison, so both paths are
 * held to the same expectations.
 */
using System.Collections.Generic;
using System.Linq;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Universal;
using lannevik.Xml;
using Xunit;

namespace Tests.Library
{
	// Value conversions and XML object mapping; the binary serializer.
	public class ConversionTests
	{
		/// <summary>
		/// Carries one field of each kind the mappers must handle: text with markup characters, an
		/// int, a double, an enum, a string list and a Date.
		/// </summary>
		public class Record
		{
			public string Name;
			public int Count;
			public double Ratio;
			public CommonStatus Status;
			public List<string> Tags;
			public Date Day;
		}

		/// <summary>
		/// Read straight from bytes: Version takes one byte, MarshalAs fixes Day at three inline
		/// bytes, and Count is a four-byte int, which is why the reading test supplies eight bytes.
		/// </summary>
		public struct Header
		{
			public byte Version;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
			public byte[] Day;
			public int Count;
		}

		public sealed class SealedRecord
		{
			public string Name;
			public int Count;
		}

		/// <summary>
		/// Builds a new instance on each call, so a fresh Sample can be compared with the one that
		/// went through a mapper.
		/// </summary>
		static Record Sample() => new Record
		{
			Name = "a<b & c",
			Count = 42,
			Ratio = 0.25,
			Status = CommonStatus.Paused,
			Tags = new List<string> { "x", "y" },
			Day = new Date(2024, 2, 29)
		};

		static void AssertSame(Record expected, Record actual)
		{
			Assert.Equal(expected.Name, actual.Name);
			Assert.Equal(expected.Count, actual.Count);
			Assert.Equal(expected.Ratio, actual.Ratio);
			Assert.Equal(expected.Status, actual.Status);
			Assert.Equal(expected.Tags, actual.Tags);
			Assert.True(expected.Day == actual.Day);
		}

		[Fact]
		public void ValuesConvertBothWays()
		{
			// Each pair of hex digits becomes one byte: "0A" is 10 and "FF" is 255.
			Assert.Equal(new byte[] { 0x0A, 0xFF }, "0AFF".HexToArray());
			Assert.Equal(CommonStatus.NotFound, ((int)CommonStatus.NotFound).IntToEnum<CommonStatus>());
			Assert.Equal(-17, "-17".StringToInt32());
			// The six hex digits give red 0xFF, green 0x80 and blue 0x00, with alpha 255.
			Assert.Equal(System.Drawing.Color.FromArgb(255, 0xFF, 0x80, 0x00), "#FF8000".ToColor());
		}

		[Fact]
		public void ObjectMapsToXmlAndBack()
		{
			var node = new XmlNode("Record", Sample());
			// The node is composed to text and parsed again, so the escaping of "<" and "&" in
			// Name and the mapping back to Record are both exercised.
			XmlNode parsed = XmlParser.ParseIt(new XmlComposer().ComposeString(node));
			AssertSame(Sample(), parsed.ToInstance<Record>());
		}

		[Fact]
		public void NodeTextWithMarkupCharactersReadsBack()
		{
			// Documenter copies a tree item as AsString text and pastes it through XmlNode.Parse.
			Assert.Equal("a<b & c", XmlNode.Parse(new XmlNode("Item", "a<b & c").AsString(""), true).Value);
			// An escaped entity, an empty element and a plain value; the empty E still counts as a
			// sub-node, which makes three.
			XmlNode node = XmlNode.FromString("<R><N>a&lt;b</N><E/><M>2</M></R>");
			Assert.Equal(3, node.SubNodes.Count);
			Assert.Equal("a<b", node.SubNodes[0].Value);
			Assert.Equal("E", node.SubNodes[1].Name);
			Assert.Equal("2", node.SubNodes[2].Value);
		}

		[Fact]
		public void FieldValueFromStringSetsANullStringField()
		{
			var record = new Record();
			lannevik.Generics.Fields.SetFieldValueFromString(record, "Name", "x");
			Assert.Equal("x", record.Name);
		}

		[Fact]
		public void SerializerRoundTripsAnObject()
		{
			var serializer = new Serializer();
			// The name given to Serialize comes back from DeserializeFull alongside the object.
			byte[] bytes = serializer.Serialize("Record", Sample());
			(string name, Record back) = serializer.DeserializeFull<Record>(bytes);
			Assert.Equal("Record", name);
			AssertSame(Sample(), back);
		}

		[Fact]
		public void SerializerRoundTripsASealedObjectAndAnArray()
		{
			var serializer = new Serializer();
			SealedRecord back = serializer.Deserialize<SealedRecord>(serializer.Serialize("Sealed", new SealedRecord { Name = "n", Count = 3 }));
			Assert.Equal("n", back.Name);
			Assert.Equal(3, back.Count);
			Assert.Equal(new[] { "x", "y" }, serializer.Deserialize<string[]>(serializer.Serialize("Tags", new[] { "x", "y" })));
			// Three hundred elements, a count above 255, in addition to the two-element array
			// above.
			var many = Enumerable.Range(0, 300).Select(n => n.ToString()).ToArray();
			Assert.Equal(many, serializer.Deserialize<string[]>(serializer.Serialize("Many", many)));
		}

		[Fact]
		public void StructWithAFixedByteArrayIsReadFromItsBytes()
		{
			// Byte 3 is Version, 24, 12 and 17 fill Day, and 5, 0, 0, 0 is Count, read low byte
			// first as 5.
			Header header = ArrayToNet<Header>.Get(new byte[] { 3, 24, 12, 17, 5, 0, 0, 0 });
			Assert.Equal(3, header.Version);
			Assert.Equal(new byte[] { 24, 12, 17 }, header.Day);
			Assert.Equal(5, header.Count);
		}

		[Fact]
		public void EnumerationSetAndUnsetChangeTheFlagInTheCallersValue()
		{
			var style = System.Drawing.FontStyle.Bold;
			// Set and Unset change the local variable itself, so after each call style holds the
			// changed flags.
			style.Set(System.Drawing.FontStyle.Italic);
			Assert.True(style.IsSet(System.Drawing.FontStyle.Italic));
			Assert.True(style.IsSet(System.Drawing.FontStyle.Bold));
			style.Unset(System.Drawing.FontStyle.Bold);
			Assert.False(style.IsSet(System.Drawing.FontStyle.Bold));
			Assert.True(style.IsSet(System.Drawing.FontStyle.Italic));
		}
	}
}
