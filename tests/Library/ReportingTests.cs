/*
 * Checks FyiReport.PatchReportsDataSource on a minimal RDL report held in a constant, and
 * FyiReportForm's display and key handling. Each Patch call writes that report into a fresh
 * GUID-named temporary folder and patches it there, so tests never share files. The form test
 * loads a patched report into the viewer and then calls the form's protected OnKeyDown through
 * reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using lannevik.Dialog;
using lannevik.Reporting;
using Xunit;

namespace Tests.Library
{
	// The RDL report window: FyiReport rewrites a report's data source, FyiReportForm shows it
	// (over the RdlViewer stand-in, stubs/FyiReporting).
	public class ReportingTests
	{
		/// <summary>
		/// One data source with an old database and one data set whose query is SELECT 1, so both
		/// the connect string and the query can be seen to change.
		/// </summary>
		const string Rdl = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Report><DataSources><DataSource Name=\"DS1\"><ConnectionProperties>"
			+ "<ConnectString>Data Source=old.db</ConnectString></ConnectionProperties></DataSource></DataSources><DataSets><DataSet Name=\"Data\">"
			+ "<Query><CommandText>SELECT 1</CommandText></Query></DataSet></DataSets><Body><ReportItems><Textbox Name=\"T1\"><Value>Monthly</Value>"
			+ "</Textbox></ReportItems></Body></Report>";

		/// <summary>
		/// Returns the patched file's path; with no Target it writes patched.rdl beside the source,
		/// and the data source always points at data.db in that same folder.
		/// </summary>
		static string Patch(string Table, string Target = null)
		{
			string dir = Path.Combine(Path.GetTempPath(), "fyi-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "r.rdl"), Rdl);
			Target = Target ?? Path.Combine(dir, "patched.rdl");
			FyiReport.PatchReportsDataSource(Path.Combine(dir, "r.rdl"), Target, Path.Combine(dir, "data.db"), Table);
			return Target;
		}

		[Fact]
		public void PatchSetsTheDatabaseAndQuotesTheTable()
		{
			var rdl = new XmlDocument();
			// The table name holds a double quote; the expected query doubles it inside the quoted
			// name, as SQL identifier quoting does.
			rdl.Load(Patch("my\"tab"));
			Assert.EndsWith("data.db", rdl.SelectSingleNode("//ConnectString").InnerText);
			Assert.StartsWith("Data Source=", rdl.SelectSingleNode("//ConnectString").InnerText);
			Assert.Equal("SELECT * FROM \"my\"\"tab\"", rdl.SelectSingleNode("//CommandText").InnerText);

			// Without a table name the query stays; source and target may be one file.
			string same = Patch("");
			// The copy already carries data.db and the original query, and it is patched in place,
			// as both source and target.
			File.Copy(same, same + ".src");
			FyiReport.PatchReportsDataSource(same + ".src", same + ".src", "other.db", "");
			rdl.Load(same + ".src");
			Assert.Equal("SELECT 1", rdl.SelectSingleNode("//CommandText").InnerText);
			Assert.Equal("Data Source=other.db", rdl.SelectSingleNode("//ConnectString").InnerText);
		}

		[Fact]
		public void ReportFormShowsTheReportAndClosesOnEscape()
		{
			var form = new FyiReportForm();
			form.ReportViewer.ReportPathFilename = Patch("Kunden");
			form.Show();
			Application.DoEvents();
			Assert.Equal(1, form.ReportViewer.Count);
			Assert.Equal(1, form.ReportViewer.CurrentPage);

			// The form's own key handler: PageDown stays on the last page, Esc closes the window.
			var key_down = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
			key_down.Invoke(form, new object[] { new KeyEventArgs(Keys.PageDown) });
			Assert.Equal(1, form.ReportViewer.CurrentPage);
			key_down.Invoke(form, new object[] { new KeyEventArgs(Keys.Escape) });
			Application.DoEvents();
			Assert.True(form.IsDisposed);
		}
	}
}
