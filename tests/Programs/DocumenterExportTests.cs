/*
 * Runs Documenter's export formats through reflection on its internal Export class, using a small
 * document tree built from the program's own item types. The constructor puts fresh Settings and
 * Options into the program's static Vars, points every output at a unique temporary root, and
 * copies the program's data files to the shared application-data folder. BuildProject flattens the
 * chapter trees into the node list that every export reads, so a test that changes the tree must
 * call it again before exporting. Dispose removes the copied data files and the temporary root.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Documenter.Structure;
using lannevik.Dialog;
using lannevik.Edit;
using lannevik.Structure;
using Xunit;

namespace Tests.Programs
{
	// The exports of Documenter, run through its own Export class on a small project made of
	// its own tree items (two chapters, a sub-chapter, a table, a figure), as File > Export does.
	public class DocumenterExportTests : IDisposable
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		static readonly Assembly app = typeof(Settings).Assembly;
		/// <summary>
		/// A stubs folder three levels above the test assembly, with a trailing "/" so that names
		/// can be appended directly.
		/// </summary>
		static readonly string stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(DocumenterExportTests).Assembly.Location), "../../../stubs")) + "/";
		/// <summary>
		/// Backslashes become "/" so the copy and delete paths work on this file system.
		/// </summary>
		static readonly string appdata = lannevik.IO.SpecialPathes.CommonAppDataLannevikAppNamePath.Replace('\\', '/');
		/// <summary>
		/// These files are copied into appdata for every test and deleted again in Dispose.
		/// </summary>
		static readonly string[] data = { "phrases.sqlite", "layout.css", "html.css", "documenter.css", "chm.css", "dynamic.css", "epub.css", "document.tex", "uMakro.tex" };
		readonly string root = Path.Combine(Path.GetTempPath(), "DX-" + Guid.NewGuid().ToString("N")) + "/";
		readonly Settings settings = new Settings();
		readonly Options options = new Options();
		readonly Logging log = Logging.Create();
		readonly List<ContentNode> project;
		readonly TextTreeItem intro, appendix;

		public DocumenterExportTests()
		{
			// Export takes its settings and options from Vars, so every test instance replaces
			// both with its own.
			app.GetType("Documenter.Structure.Vars").GetField("settings", Any).SetValue(null, settings);
			app.GetType("Documenter.Structure.Vars").GetField("options", Any).SetValue(null, options);
			settings.AuthorDocument.DocumentTitle = "Handbuch";
			settings.AuthorDocument.DocumentLanguage = "de";
			settings.AuthorDocument.AuthorName = "Autor";
			// What the logo and watermark panels store when no picture is chosen.
			using (var logo = new Documenter.Actuator.LogoActuator())
			using (var watermark = new Documenter.Actuator.WatermarkActuator())
			{
				settings.Logo = logo.Value;
				settings.Watermark = watermark.Value;
			}
			// HTML and dynamic exports share one output folder. TeX, CHM and EPUB share one
			// compile folder and one output folder, which is why the EPUB test leaves a TeX file
			// behind to check against.
			settings.HtmlSettings.OutputPath = settings.DynamicSettings.OutputPath = root + "html";
			settings.TexSettings.CompilePath = settings.ChmSettings.CompilePath = settings.EpubSettings.CompilePath = root + "compile";
			settings.TexSettings.OutputPath = settings.ChmSettings.OutputPath = settings.EpubSettings.OutputPath = root + "out";
			// One XeTeX pass. Export passes this value to AsTex.
			settings.TexSettings.TexTwice = false;
			// The bare name, so xelatex must be found on the PATH. The HTML Help compiler comes
			// from the stubs.
			options.ExePathes.TEX = "xelatex";
			options.ExePathes.HHW = stubs + "HtmlHelpWorkshop/hhc";
			// Only "out" is created in advance. "compile" is left for the export to make.
			Directory.CreateDirectory(root + "out");
			// The installed program's data folder, where SpecialPathes.AutoPath looks first.
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(DocumenterExportTests).Assembly.Location)).Where(f => data.Contains(Path.GetFileName(f))))
				File.Copy(file, Path.Combine(appdata, Path.GetFileName(file)), true);

			intro = Item(TextNodeTypes.Chapter, "Einleitung");
			var table = Item(TextNodeTypes.Table, "Werte");
			var table_data = (TableNodeData)table.ItemData;
			// Two columns, 120 and 90 wide, with a header row and one data row.
			table_data.ColumnWidth.AddRange(new[] { 120, 90 });
			table_data.Data.Add(new List<CellData> { Cell("Name"), Cell("Wert") });
			table_data.Data.Add(new List<CellData> { Cell("Alpha Beta"), Cell("42") });
			var figure = Item(TextNodeTypes.Figure, "Bild");
			var bitmap = new Bitmap(40, 20);
			using (var graphics = Graphics.FromImage(bitmap))
				graphics.Clear(Color.SteelBlue);
			((FigureNodeData)figure.ItemData).ScaledImage = new ScaledImage(bitmap);
			// Intro holds a table, a figure and the sub-chapter "Details", in that order. Tests
			// reach Details as SubItems[2].
			intro.SubItems.AddRange(new[] { table, figure, Item(TextNodeTypes.Chapter, "Details") });
			appendix = Item(TextNodeTypes.Chapter, "Anhang");
			project = new List<ContentNode>();
			BuildProject();
		}

		// The export's input: the two chapter trees as intermediate nodes, built anew after a test adds items.
		void BuildProject()
		{
			// The list is cleared first, so calling BuildProject again never duplicates chapters.
			project.Clear();
			foreach (var item in new[] { intro, appendix })
				project.AddRange(item.AsIntermediate(null));
		}

		public void Dispose()
		{
			// The log is disposed before the files it may refer to are deleted.
			log.Dispose();
			foreach (string file in data)
				File.Delete(Path.Combine(appdata, file));
			if (Directory.Exists(root))
				Directory.Delete(root, true);
		}

		static TextTreeItem Item(TextNodeTypes Type, string Title)
		{
			// SubItems starts as an empty list so that tests can add child items to it.
			var item = new TextTreeItem(Type) { SubItems = new List<TextTreeItem>() };
			item.ItemData.Title = Title;
			return item;
		}

		static CellData Cell(string Text)
		{
			// Wraps the text in a small RTF document like the ones table cells store. The text
			// goes in unescaped, so it may carry its own RTF groups. \fs22 is in half-points, so
			// cell text comes out at 11pt.
			return new CellData("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031{\\fonttbl{\\f0\\fnil\\fcharset0 DejaVu Sans;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs22 " + Text + "\\par\r\n}\r\n");
		}

		void Export(string Method)
		{
			// Every call builds a new Export on an empty document, so no state carries over
			// between exports in one test.
			var export = Activator.CreateInstance(app.GetType("Documenter.Export"), Any, null, new object[] { new Documenter.Structure.V3.Document() }, null);
			var arguments = new List<object> { project, new DocumentInfo(), log };
			if (Method == "AsTex")
				arguments.Add(settings.TexSettings.TexTwice);
			// Exceptions thrown by the export reach the test wrapped in TargetInvocationException.
			export.GetType().GetMethod(Method, Any).Invoke(export, arguments.ToArray());
		}

		string Page(string Folder, TextTreeItem Chapter)
		{
			// Pages are named after the chapter's TopicId in lower case, for example "abc.html" in
			// root/html.
			return File.ReadAllText(root + Folder + "/" + Chapter.ItemData.TopicId.ToLower() + ".html");
		}

		[Theory]
		[InlineData(HtmlVariation.OnePerChapter, "AsHtml")]
		[InlineData(HtmlVariation.SinglePage, "AsHtmlSinglePage")]
		[InlineData(HtmlVariation.Compact, "AsHtmlCompact")]
		public void HtmlHoldsEveryChapterTableAndFigure(HtmlVariation Variation, string Method)
		{
			settings.HtmlSettings.HtmlVariation = Variation;
			Export(Method);
			// All pages are joined together, so the check passes however a variation splits
			// chapters across files.
			string html = string.Join("\n", Directory.GetFiles(root + "html", "*.html").Select(File.ReadAllText));
			// The figure is embedded as an inline PNG data URI. Captions are numbered by chapter,
			// so the first figure and first table of chapter 1 are both numbered 1.1.
			foreach (string text in new[] { ">Einleitung</h1>", ">Details</h2>", ">Anhang</h1>", "Alpha Beta</span></p>", "data:image/png;base64,", "Abbildung 1.1: Bild", "Tabelle 1.1: Werte", "font-size:11pt" })
				Assert.Contains(text, html);
		}

		[Fact]
		public void HtmlHeadsEachChapterLevelOneBelowItsParent()
		{
			// A chapter in "Details" is the third level: h3, below Details' h2.
			intro.SubItems[2].SubItems.Add(Item(TextNodeTypes.Chapter, "Tiefer"));
			// Without rebuilding, the export would not see the added chapter.
			BuildProject();
			Export("AsHtml");
			Assert.Contains(">Details</h2>", Page("html", intro));
			Assert.Contains(">Tiefer</h3>", Page("html", intro));
		}

		[Fact]
		public void HtmlWritesOnePagePerChapterTreeAndStylesheets()
		{
			Export("AsHtml");
			// Chapters are not gathered into a preamble page as well.
			Assert.False(File.Exists(root + "html/documentroot.html"));
			Assert.Contains(">Details</h2>", Page("html", intro));
			Assert.DoesNotContain("Einleitung", Page("html", appendix));
			// Tree links use the lower-case file name, but the anchor keeps the TopicId's original
			// case.
			Assert.Contains("href=\"" + appendix.ItemData.TopicId.ToLower() + ".html#L" + appendix.ItemData.TopicId + "\"", File.ReadAllText(root + "html/index_tree.html"));
			Assert.Contains(">Anhang</a>", File.ReadAllText(root + "html/index.html"));
			foreach (string css in new[] { "layout.css", "html.css", "documenter.css", "generic.css" })
				Assert.True(File.Exists(root + "html/" + css), css);
		}

		[Fact]
		public void HtmlKeepsCellTextAfterAPictureGroup()
		{
			// A cell whose paragraph holds a picture group as WordPad writes it ({\*\shppict{\pict ...}}):
			// the nested group has no value of its own.
			var table = Item(TextNodeTypes.Table, "Bilder");
			var table_data = (TableNodeData)table.ItemData;
			table_data.ColumnWidth.Add(120);
			// The cell's paragraph starts with the picture group, and the text "Gamma" follows it.
			table_data.Data.Add(new List<CellData> { Cell("{\\*\\shppict{\\pict\\pngblip 00}}Gamma") });
			appendix.SubItems.Add(table);
			BuildProject();
			Export("AsHtml");
			Assert.Contains("Gamma", Page("html", appendix));
		}

		[Fact]
		public void DynamicWritesEveryChapterLevelOnItsOwn()
		{
			// The prefix must appear in front of every link in the index tree.
			settings.DynamicSettings.LinkPrefix = "doc/";
			Export("AsDynamic");
			string details = Page("html", intro.SubItems[2]);
			Assert.Contains(">Details</h", details);
			// Details has a page of its own and does not appear in its parent chapter's page.
			Assert.DoesNotContain(">Details</h", Page("html", intro));
			Assert.StartsWith("<link rel=\"stylesheet\" href=\"dynamic.css\" />", Page("html", intro));
			Assert.Contains("href=\"doc/" + appendix.ItemData.TopicId.ToLower() + ".html#L", File.ReadAllText(root + "html/index_tree.html"));
			foreach (string file in new[] { "title.html", "titlepage.html", "dynamic.css", "generic.css" })
				Assert.True(File.Exists(root + "html/" + file), file);
		}

		[Fact]
		public void TexCompilesToPdfWithoutLogoOrWatermark()
		{
			settings.Output.OutputTypes = (long)OutputTypes.TEX;
			// Code before the first chapter (the preamble), its lines ended as CodeNodeData ends them,
			// and an article title in the first chapter.
			var code = new ContentNode(null, ContentType.Code);
			foreach (string line in new[] { "int a;", "int b;" })
			{
				code.Snippets.Add(new Snippet(SnippetTypes.Text, FontStyle.Regular, "Courier New", 10) { Value = line });
				code.Snippets.Add(new Snippet(SnippetTypes.Code, FontStyle.Regular, null, 11));
			}
			// The code node goes in front of the first chapter, so project[1] is now the intro's
			// first node and the header is added to that chapter.
			project.Insert(0, code);
			project[1].SubContentNodes.Add(new ContentNode(project[1], ContentType.SubHeader) { Title = "Abschnitt" });
			// XeTeX alone writes the tex files; XeTeX runs only with "PDF via XeTeX", which ticks both.
			Export("AsTex");
			// With TEX alone, no PDF is produced.
			Assert.Empty(Directory.GetFiles(root + "out", "*.pdf"));
			settings.Output.OutputTypes = (long)(OutputTypes.TEX | OutputTypes.TEX2PDF);
			Export("AsTex");
			string compile = root + "compile/";
			string main = File.ReadAllText(compile + "mainfile.tex");
			Assert.Contains("\\documentclass", main);
			Assert.Contains("\\input{1_einleitung}", main);
			string chapter = File.ReadAllText(compile + "1_einleitung.tex");
			// The column widths 120 and 90 come out as 40 mm and 30 mm.
			Assert.Contains("\\begin{tabular}{p{40mm}p{30mm}}", chapter);
			foreach (string header in new[] { "\\chapter{Einleitung}", "\\section{Details}", "\\section{Abschnitt}" })
				Assert.Contains(header, chapter);
			// The preamble file's name is not fixed, so it is found by its content. There must be
			// exactly one such file.
			string preamble = Directory.GetFiles(compile, "*.tex").Single(file => File.ReadAllText(file).Contains("int a;"));
			Assert.Contains("\\input{" + Path.GetFileNameWithoutExtension(preamble) + "}", main);
			// Each Code snippet ends a line, so the two lines are written one per line with CRLF
			// endings.
			Assert.Contains("\\begin{verbatim}\r\nint a;\r\nint b;\r\n", File.ReadAllText(preamble));
			Assert.True(File.Exists(compile + "uMakro.tex") && File.Exists(compile + "generic.tex"));
			byte[] pdf = File.ReadAllBytes(Directory.GetFiles(root + "out", "*.pdf").Single());
			// A real PDF starts with the "%PDF" signature.
			Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
		}

		[Fact]
		public void ChmCompilesProjectAndContents()
		{
			Export("AsChm");
			string compile = root + "compile/";
			string hhp = File.ReadAllText(compile + "mainfile.hhp");
			Assert.Contains(intro.ItemData.TopicId.ToLower() + ".html", hhp);
			// The contents file is read as UTF-16.
			Assert.Contains("<param name=\"Name\" value=\"Anhang\">", File.ReadAllText(compile + "toc.hhc", System.Text.Encoding.Unicode));
			// The compiler's output is opened as a ZIP archive to list the pages it holds.
			using (var chm = Ionic.Zip.ZipFile.Read(Directory.GetFiles(root + "out", "*.chm").Single()))
				Assert.Contains(chm.EntryFileNames, name => name == intro.ItemData.TopicId.ToLower() + ".html");
		}

		static string Read(Ionic.Zip.ZipFile Epub, string Name)
		{
			var stream = new MemoryStream();
			Epub[Name].Extract(stream);
			// Decodes the entry as UTF-8 and drops a leading byte-order mark, so comparisons and
			// XML parsing see plain text.
			return System.Text.Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
		}

		[Fact]
		public void EpubStartsWithStoredMimetypeAndHoldsOnlyTheBook()
		{
			// A file another export left in the shared compile folder.
			Directory.CreateDirectory(root + "compile");
			// This stale file must not end up in the book.
			File.WriteAllText(root + "compile/0_praeambel.tex", "");
			Export("AsEpub");
			string file = Directory.GetFiles(root + "out", "*.epub").Single();
			// Readers find "mimetype" first, stored, without extra field: its text at byte 30.
			Assert.Equal("mimetypeapplication/epub+zip", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 30, 28));
			using (var epub = Ionic.Zip.ZipFile.Read(file))
				Assert.All(epub.EntryFileNames, name => Assert.True(name == "mimetype" || name.StartsWith("OEBPS/") || name.StartsWith("META-INF/"), name));
		}

		[Fact]
		public void EpubPacksPagesTocAndPackageFile()
		{
			Export("AsEpub");
			string page = "OEBPS/content/" + intro.ItemData.TopicId.ToLower() + ".html";
			using (var epub = Ionic.Zip.ZipFile.Read(Directory.GetFiles(root + "out", "*.epub").Single()))
			{
				Assert.Equal("application/epub+zip", Read(epub, "mimetype"));
				Assert.Contains("OEBPS/content.opf", Read(epub, "META-INF/container.xml"));
				XNamespace opf = "http://www.idpf.org/2007/opf";
				// Manifest hrefs are relative to OEBPS/, which is why the loop below adds that
				// prefix before looking up each entry.
				var items = XDocument.Parse(Read(epub, "OEBPS/content.opf")).Descendants(opf + "item").Select(i => (string)i.Attribute("href")).ToList();
				Assert.Contains("content/" + intro.ItemData.TopicId.ToLower() + ".html", items);
				// Every file the manifest lists is packed (fonts without a file of their own are not).
				foreach (string item in items)
					Assert.True(epub.ContainsEntry("OEBPS/" + item), item);
				Assert.Contains("Anhang", Read(epub, "OEBPS/toc.ncx"));
				Assert.Contains("Alpha", XDocument.Parse(Read(epub, page)).Root.Value);
				// Without a watermark picture the pages place none.
				Assert.DoesNotContain("%IMAGE%", Read(epub, page));
			}
			// With one they show it, and the book holds it.
			settings.Watermark.Image = new ScaledImage(new Bitmap(8, 8));
			Export("AsEpub");
			using (var epub = Ionic.Zip.ZipFile.Read(Directory.GetFiles(root + "out", "*.epub").Single()))
			{
				Assert.Contains("<img alt=\"\" src=\"watermark.png\" />", Read(epub, page));
				Assert.True(epub.ContainsEntry("OEBPS/content/watermark.png"));
			}
		}
	}
}
