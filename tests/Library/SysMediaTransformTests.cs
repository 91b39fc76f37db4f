/*
 * Round-trips sample objects through NetToXml_5_2 and XmlToNet_5_2, passing the XML through its
 * text form with ThroughText so parsing is tested too. Further tests check the older unversioned
 * format and the choice between declared and stored types. The UserLog tests write SQLite log
 * files, reopen them and read entries, settings and extra tables back. The crash log test writes
 * one line with ProgamsLogFile. The media tests drive WindowsMediaPlayer's states and positions
 * with a silent WAV file, and capture what TextToSpeech sends to espeak-ng by putting a recording
 * script first on PATH.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using lannevik.Framework;
using lannevik.Media.Audio;
using lannevik.Sys.Log;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Xml;
using Xunit;

namespace Tests.Library
{
	// Objects through NetToXml/XmlToNet; user log and crash log; audio and speech.
	public class SysMediaTransformTests
	{
		public enum Kind { None, Chapter, Article }

		public class Part
		{
			public string Title;
			public int Level;
		}

		/// <summary>
		/// Chapter derives from Part, so Document.Root, declared as Part, can hold a subtype; the
		/// tests check when that subtype survives reading.
		/// </summary>
		public class Chapter : Part
		{
			public string Intro;
		}

		/// <summary>
		/// Each field covers one kind of value the converter must handle: string, int, double,
		/// bool, enum, byte array, list, dictionary and a field declared with a base type.
		/// </summary>
		public class Document
		{
			public string Name;
			public int Version;
			public double Ratio;
			public bool Open;
			public Kind Kind;
			public byte[] Data;
			public List<string> Tags;
			public Dictionary<string, int> Counts;
			public Part Root;
		}

		/// <summary>
		/// Name mixes XML markup characters, quotes, CR LF, a tab and ^, all of which the text
		/// round trip must keep. Data holds 0, 0x7F and 0xFF.
		/// </summary>
		static Document Sample() => new Document
		{
			Name = "a<b & \"c\"\r\nnext\tline ^",
			Version = 3,
			Ratio = 0.25,
			Open = true,
			Kind = Kind.Article,
			Data = new byte[] { 0, 0x7F, 0xFF },
			Tags = new List<string> { "x", "y" },
			Counts = new Dictionary<string, int> { { "one", 1 }, { "two", 2 } },
			Root = new Chapter { Title = "Main", Level = 1, Intro = "intro" }
		};

		/// <summary>
		/// Root is compared only by Part's fields, because reading with declared types yields a
		/// plain Part without Intro.
		/// </summary>
		static void AssertSame(Document expected, Document actual)
		{
			Assert.Equal(expected.Name, actual.Name);
			Assert.Equal(expected.Version, actual.Version);
			Assert.Equal(expected.Ratio, actual.Ratio);
			Assert.Equal(expected.Open, actual.Open);
			Assert.Equal(expected.Kind, actual.Kind);
			Assert.Equal(expected.Data, actual.Data);
			Assert.Equal(expected.Tags, actual.Tags);
			Assert.Equal(expected.Counts, actual.Counts);
			Assert.Equal(expected.Root.Title, actual.Root.Title);
			Assert.Equal(expected.Root.Level, actual.Root.Level);
		}

		/// <summary>
		/// Composes the node to a string and parses that string again, so each check covers
		/// escaping and parsing as well as the tree.
		/// </summary>
		static XmlNode ThroughText(XmlNode node) => XmlParser.ParseIt(new XmlComposer().ComposeString(node));

		[Fact]
		public void ObjectGoesThroughNetToXmlAndBack()
		{
			long done = -1, total = 0;
			// The callback gets done and total counts; its last call must report done equal to a
			// total above zero.
			XmlNode node = NetToXml_5_2.Get(Sample(), (d, t) => { done = d; total = t; });
			Assert.Equal("5.2", node.GetAttribute("version"));
			Assert.True(total > 0 && done == total);
			Document back = XmlToNet_5_2.Get<Document>(ThroughText(node));
			AssertSame(Sample(), back);
			// Assert.IsType checks the exact type: the declared Part is built even though a
			// Chapter was written.
			Assert.IsType<Part>(back.Root);
		}

		public class Grid
		{
			public int[] Cells;
		}

		[Fact]
		public void ValueTypeArrayGoesThroughNetToXmlAndBack()
		{
			var grid = new Grid { Cells = new[] { 1, 2, 3 } };
			Grid back = XmlToNet_5_2.Get<Grid>(ThroughText(NetToXml_5_2.Get(grid, null)));
			Assert.Equal(new[] { 1, 2, 3 }, back.Cells);
		}

		[Fact]
		public void StoredTypesAreQualifiedAndUsedOnlyWhenAsked()
		{
			XmlNode plain = NetToXml_5_2.Get(Sample(), null);
			// By default the type attribute holds Type.ToString, the namespace-qualified name
			// without the assembly.
			Assert.Equal(typeof(Chapter).ToString(), plain.FindSubNode("Root").GetAttribute("type"));

			XmlNode node = ThroughText(NetToXml_5_2.Get(Sample(), null, NetToXmlMode.WriteQualifiedType));
			Assert.Equal(typeof(Chapter).AssemblyQualifiedName, node.FindSubNode("Root").GetAttribute("type"));
			// Without UseStoredType the stored type is ignored and the declared Part is built;
			// with it, Chapter is built and Intro comes back.
			Assert.IsType<Part>(XmlToNet_5_2.Get<Document>(node).Root);
			var chapter = Assert.IsType<Chapter>(XmlToNet_5_2.Get<Document>(node, null, XmlToNetMode.UseStoredType).Root);
			Assert.Equal("intro", chapter.Intro);
		}

		[Fact]
		public void OlderFormatIsReadBack()
		{
			// NetToXml (DictToXml.cs) writes the format before 5.2, without a version: XmlToNet
			// reads it, and so does XmlToNet_5_2 through XmlToNet_5_1.
			XmlNode node = ThroughText(NetToXml.Get(Sample()));
			Assert.Null(node.GetAttribute("version"));
			AssertSame(Sample(), XmlToNet.Get<Document>(node));
			AssertSame(Sample(), XmlToNet_5_2.Get<Document>(node));
		}

		public class Settings
		{
			public Dictionary<string, object> Values;
			public object Tag;
		}

		[Fact]
		public void OlderFormatReadsObjectValuesBackAsTheirStoredTypes()
		{
			// The values are declared as object. Assert.Equal compares them with Equals, so 150
			// must come back as an int and 2.5 as a double, not as strings.
			var settings = new Settings { Values = new Dictionary<string, object> { { "zoom", 150 }, { "folder", "docs" } }, Tag = 2.5 };
			Settings back = XmlToNet_5_2.Get<Settings>(ThroughText(NetToXml.Get(settings)));
			Assert.Equal(150, back.Values["zoom"]);
			Assert.Equal("docs", back.Values["folder"]);
			Assert.Equal(2.5, back.Tag);
		}

		[Fact]
		public void UserLogIsWrittenAndReadBack()
		{
			// A new GUID gives each run a fresh log file, so entry indexes start at 1.
			string service = "Test" + Guid.NewGuid().ToString("N");
			var log = new UserLog(service, 0);
			// The audit manager lists the *.sqlite files of the program's Logs folder.
			Assert.Equal(Path.GetFullPath(UserLog.Path + "UserLog_" + service + ".sqlite"), Path.GetFullPath(log.PathFilename));
			// The log is opened at Warning: the Info entry below is not stored, which leaves two
			// entries.
			Assert.True(log.Open(MsgLogLevel.Warning));
			log.Write(MsgLogLevel.Error, MsgLogResult.CompletedWithError, "disk full", "Copy");
			log.Write(MsgLogLevel.Info, MsgLogResult.Undefined, "too detailed", "Copy");
			log.Write(MsgLogLevel.Warning, MsgLogResult.CompletedWithWarnings, "slow", "Copy", new Part { Title = "t" });
			log.CompletingStatus = MsgLogResult.CompletedWithError;
			// Only the last CompletingStatus set, CompletedWithWarnings, is what the reader sees.
			log.CompletingStatus = MsgLogResult.CompletedWithWarnings;
			// The stored setting is read back by ReadExtended under the key "Setting".
			log.StoreSetting(new Part { Title = "setting", Level = 4 });
			log.Close();
			Assert.True(File.Exists(log.PathFilename));

			// The one-argument constructor takes an existing file's path; Open without a level is
			// enough for reading.
			var reader = new UserLog(log.PathFilename);
			Assert.True(reader.Open());
			List<UserLogData> entries = reader.ListUserLog();
			Assert.Equal(2, entries.Count);
			// The test does not rely on the list order, so the entries are sorted by Index first.
			entries.Sort((a, b) => a.Index.CompareTo(b.Index));
			Assert.Equal(new[] { 1, 2 }, new[] { entries[0].Index, entries[1].Index });
			Assert.Equal("disk full", entries[0].MsgText);
			Assert.Equal(MsgLogLevel.Error, entries[0].MsgLogLevel);
			Assert.Equal("Copy", entries[1].ModuleID);
			// Only the Warning entry carried an object, and it comes back as Extended.
			Assert.NotNull(entries[1].Extended);
			Assert.Equal(MsgLogResult.CompletedWithWarnings, reader.CompletingStatus);
			Assert.Equal(4, reader.ReadExtended<Part>("Setting").Level);
			reader.Close();

			// The service opens its log again and numbering goes on.
			var again = new UserLog(service, 0);
			Assert.True(again.Open(MsgLogLevel.Warning));
			again.Write(MsgLogLevel.Error, MsgLogResult.CompletedWithError, "disk full again", "Copy");
			List<int> indexes = again.ListUserLog().ConvertAll(e => e.Index);
			indexes.Sort();
			Assert.Equal(new List<int> { 1, 2, 3 }, indexes);
			again.Close();
			File.Delete(log.PathFilename);
		}

		[Fact]
		public void UserLogKeepsOwnLogsByName()
		{
			var log = new UserLog(UserLog.Path + "UserLog_Test" + Guid.NewGuid().ToString("N") + ".sqlite");
			Assert.True(log.Open(MsgLogLevel.Debug));
			// AddLog registers a named log for Part and returns its mapping; Write can target it
			// by that name or by the mapping.
			UserLogMapping<Part> parts = log.AddLog<Part>("Parts");
			log.Write(new Part { Title = "a", Level = 1 }, "Parts");
			log.Write(new Part { Title = "b", Level = 2 }, parts);
			// A second AddLog under the same name throws ArgumentException, and a Write to an
			// unregistered name throws KeyNotFoundException.
			Assert.Throws<ArgumentException>(() => log.AddLog<Part>("Parts"));
			Assert.Throws<KeyNotFoundException>(() => log.Write(new Part(), "Unknown"));
			List<Part> stored = parts.sqlite_data.GetAll();
			// Both writes land in the same store and come back in the order written.
			Assert.Equal(new[] { "a", "b" }, stored.ConvertAll(p => p.Title).ToArray());
			log.Close();
			File.Delete(log.PathFilename);
		}

		[Fact]
		public void CrashLogFileLandsBesideTheProgramsLog()
		{
			var crash = new ProgamsLogFile("App_CrashLog");
			crash.Write(MsgLogLevel.Error, "Unhandled Execption", "boom");
			crash.CloseLogFile();
			// Backslashes in PathFilename become slashes before the directory is taken. Both sides
			// go through GetFullPath, with a trailing slash added to match LogPath.
			Assert.Equal(Path.GetFullPath(Logger.LogPath), Path.GetFullPath(Path.GetDirectoryName(crash.PathFilename.Replace('\\', '/')) + "/"));
			Assert.EndsWith(".log", crash.PathFilename);
			string line = File.ReadAllText(crash.PathFilename);
			// The fields of a line are tab-separated: the header text and the message each follow
			// a tab.
			Assert.Contains("\tUnhandled Execption\tboom", line);
			File.Delete(crash.PathFilename);
		}

		[Fact]
		public void MediaPlayerPlaysPausesAndSeeks()
		{
			// 5 s of silence, 8 kHz mono 16 bit
			string wav = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
			// A 44-byte header, then 80000 zero bytes: 8000 samples a second × 2 bytes × 5 s. The
			// byte rate is 16000, the block align 2, and the RIFF size 36 plus the data size.
			using (var w = new BinaryWriter(File.Create(wav)))
			{
				w.Write("RIFF".ToCharArray()); w.Write(36 + 80000); w.Write("WAVEfmt ".ToCharArray());
				w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
				w.Write("data".ToCharArray()); w.Write(80000); w.Write(new byte[80000]);
			}
			var player = new WindowsMediaPlayer();
			player.Load(wav);
			Assert.Equal(PlayingStates.Stopped, player.PlayingState);
			Assert.Equal(TimeSpan.FromSeconds(5), player.Duration);
			Assert.Equal(TimeSpan.Zero, player.TimeCode);
			player.Play();
			Thread.Sleep(300);
			player.Pause();
			TimeSpan paused = player.TimeCode;
			Assert.Equal(PlayingStates.ManualPaused, player.PlayingState);
			// About 300 ms of play; the 200 to 1500 ms range allows for start-up delay.
			Assert.InRange(paused.TotalMilliseconds, 200, 1500);
			// AutoPause leaves a manual pause alone: the state stays ManualPaused.
			player.AutoPause();
			Assert.Equal(PlayingStates.ManualPaused, player.PlayingState);
			Thread.Sleep(100);
			// While paused, the position does not move.
			Assert.Equal(paused, player.TimeCode);
			player.Goto(TimeSpan.FromSeconds(2));
			Assert.Equal(TimeSpan.FromSeconds(2), player.TimeCode);
			player.StepForward(10);
			Assert.Equal(TimeSpan.FromSeconds(3), player.TimeCode);
			player.StepBack(10);
			Assert.Equal(TimeSpan.Zero, player.TimeCode);
			player.Play();
			// On a playing player, AutoPause gives AutoPaused, unlike the manual pause above.
			player.AutoPause();
			Assert.Equal(PlayingStates.AutoPaused, player.PlayingState);
			player.Stop();
			Assert.Equal(PlayingStates.Stopped, player.PlayingState);
			// Stop also rewinds the position to zero.
			Assert.Equal(TimeSpan.Zero, player.TimeCode);
			File.Delete(wav);
		}

		[Fact]
		public void VoicesAreEspeaksVoices()
		{
			// The voice names come from the installed espeak-ng, and FirstVoice is the first entry
			// of that list.
			List<string> voices = TextToSpeech.ListVoices();
			Assert.Contains("German", voices);
			Assert.Equal(voices[0], TextToSpeech.FirstVoice());
		}

		[Fact]
		public void SpeechIsSpokenInSentencesThroughEspeak()
		{
			// A recording espeak-ng first on the path: it writes down what it is asked to speak.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string log = Path.Combine(dir, "spoken");
			// The script passes --voices on to the real espeak-ng, so voice lookup still works.
			// Every other call appends its arguments, then the text it got on stdin, then a line
			// end.
			File.WriteAllText(Path.Combine(dir, "espeak-ng"), "#!/bin/sh\n[ \"$1\" = --voices ] && exec /usr/bin/espeak-ng \"$@\"\n{ echo \"$*\"; cat; echo; } >> " + log + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "espeak-ng")).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// PATH is process-wide, so the script folder is put in front and the old value is
			// restored in finally.
			Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
			try
			{
				var speech = new TextToSpeech();
				speech.Rate = 15;
				// Speech queued while paused is not sent: no log file exists until Resume.
				speech.Pause();
				speech.Say("Guten Tag, Dr. M\u00fcller. Er sagte \u201eHallo\u201c \u2014 und ging!");
				Thread.Sleep(300);
				Assert.False(File.Exists(log));
				speech.Resume();
				// Waits up to 10 s (100 × 100 ms) for the synthesizer to return to Ready.
				for (int i = 0; i < 100 && speech.State != System.Speech.Synthesis.SynthesizerState.Ready; i++)
					Thread.Sleep(100);
				// Each espeak-ng call adds its arguments and its text as two lines. Even indexes
				// hold arguments and odd indexes the spoken parts, one call per part.
				string[] lines = File.ReadAllText(log).Split('\n');
				// the German voice for the German prompt, the rate held at 10: three times 175 words a minute
				Assert.Equal("-v gmw/de -a 100 -s 525 -b 1 --stdin", lines[0]);
				Assert.Equal(new[] { "Guten Tag, Dr. M\u00fcller.", " Er sagte ", "\u201eHallo.\u201c.", " ; und ging!" },
					new[] { lines[1], lines[3], lines[5], lines[7] });
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(dir, true);
			}
		}
	}
}
