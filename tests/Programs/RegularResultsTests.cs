/*
 * Tests the regular-expression tester by showing its form, setting its private text boxes and
 * calling its private menu handlers through reflection. Setting a text box updates the results at
 * once, with no need to pump messages. Each test resets the static options first, and tests that
 * change modes set them back afterwards.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RegularResults.Structure;
using Xunit;

namespace Tests.Programs
{
	// The regular-expression tester's form, driven through its own handlers.
	public class RegularResultsTests : IDisposable
	{
		// The programs set the shared credential keys; the other tests expect the library's own.
		readonly (string, string, int) keys = (lannevik.Framework.CreditsBase.MasterKey, lannevik.Framework.CreditsBase.Scramble, lannevik.Framework.CreditsBase.Weli);

		/// <summary>
		/// Puts back the credential keys that were captured when this instance was built, since
		/// xUnit creates a new instance per test.
		/// </summary>
		public void Dispose()
		{
			(lannevik.Framework.CreditsBase.MasterKey, lannevik.Framework.CreditsBase.Scramble, lannevik.Framework.CreditsBase.Weli) = keys;
		}

		/// <summary>
		/// Only non-public fields are searched; a public field name would return null here.
		/// </summary>
		static object Field(object Target, string Name)
		{
			return Target.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Target);
		}

		/// <summary>
		/// Handlers receive a null sender and null arguments.
		/// </summary>
		static void Call(object Target, string Name)
		{
			Target.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Target, new object[] { null, null });
		}

		static RegularResults.Main Start()
		{
			// Replaces the private static options on globals with a new Options before each form
			// is built.
			typeof(globals).GetField("options", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Options());
			var form = new RegularResults.Main();
			form.Show();
			return form;
		}

		static string Result(Form Form, int Index)
		{
			return ((TextBox)Field(Form, "textBox_Matches" + Index)).Text;
		}

		[Fact]
		public void PatternListsAndColoursMatches_InvalidPatternClears()
		{
			using (var form = Start())
			{
				Call(form, "MenuModeMatches_Click");
				var source = (RichTextBox)Field(form, "richTextBox_Source0");
				source.Text = "id=17; id=4; name=x";
				((TextBox)Field(form, "textBox_RegularExpression")).Text = @"id=(\d+)";
				// Each match is listed with a two-digit index and a blank line after it, and the
				// source text behind each match is coloured YellowGreen.
				Assert.Equal("00:id=17\r\n\r\n01:id=4\r\n\r\n", Result(form, 0));
				Assert.Equal(Color.YellowGreen, source.SelectionBackColor);

				((TextBox)Field(form, "textBox_RegularExpression")).Text = @"id=(\d+";
				// An unclosed group makes the pattern invalid, which empties both result boxes
				// instead of keeping old results.
				Assert.Equal("", Result(form, 0));
				Assert.Equal("", Result(form, 1));
			}
		}

		[Fact]
		public void GroupsModeListsGroupsOfFirstMatch()
		{
			using (var form = Start())
			{
				((RichTextBox)Field(form, "richTextBox_Source0")).Text = "2026-12-14 and 2027-01-02";
				((TextBox)Field(form, "textBox_RegularExpression")).Text = @"(\d+)-(\d+)-(\d+)";
				Call(form, "MenuModeGroups_Click");
				// Only the first match is used: index 00 is the whole match and 01 to 03 are its
				// groups, while the second date is ignored.
				Assert.Equal("00:2026-12-14\r\n\r\n01:2026\r\n\r\n02:12\r\n\r\n03:14\r\n\r\n", Result(form, 0));
			}
		}

		[Fact]
		public void SourceModesSwitchLayout()
		{
			using (var form = Start())
			{
				var panel = (Panel)Field(form, "ResultPanel");
				Call(form, "MenuModeMultipleSource_Click");
				Assert.True(((TextBox)Field(form, "textBox_Matches3")).Visible);
				Assert.True(((RichTextBox)Field(form, "richTextBox_Source3")).Enabled);
				// Four columns share the panel; for example a 428-pixel panel gives (428 - 28) / 4
				// = 100 pixels per box.
				Assert.Equal((panel.Width - 28) / 4, ((TextBox)Field(form, "textBox_Matches0")).Width);

				Call(form, "MenuModeSingleSource_Click");
				Assert.False(((TextBox)Field(form, "textBox_Matches3")).Visible);
				Assert.False(((RichTextBox)Field(form, "richTextBox_Source3")).Enabled);
				// In single mode the first box takes the whole panel width, less 15.
				Assert.Equal(panel.Width - 15, ((TextBox)Field(form, "textBox_Matches0")).Width);
			}
		}

		[Fact]
		public void ModesKeptAcrossStarts()
		{
			using (var form = Start())
			{
				Call(form, "MenuModeGroups_Click");
				Call(form, "MenuModeMultipleSource_Click");
				form.Close();
			}
			using (var form = Start())
			{
				// The modes chosen before survive a new start, even though Start installed a fresh
				// Options.
				Assert.True(((ToolStripMenuItem)Field(form, "MenuModeGroups")).Checked);
				Assert.True(((ToolStripMenuItem)Field(form, "MenuModeMultipleSource")).Checked);
				// Sets the defaults back so that later starts begin in Matches and single-source
				// mode.
				Call(form, "MenuModeMatches_Click");
				Call(form, "MenuModeSingleSource_Click");
				form.Close();
			}
		}
	}
}
