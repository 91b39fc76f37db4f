/*
 * Lets the user type a regular expression and see live what it matches in up to four source texts.
 * Every edit to the expression or a source box, and every match-mode change, runs Adapt. Adapt
 * re-evaluates the pattern against each source box, highlights the matched spans in that box and
 * writes a numbered listing into the result box with the same index. The Mode menu items go
 * through MatchMode and SourceMode, which store the choice in globals.options and lay the panels
 * out again. Options and window position are loaded in Main_Load and stored again in
 * Main_FormClosing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using RegularResults.Properties;
using lannevik.Basic.Colors;
using lannevik.Framework;
using lannevik.Sys.Log;
using lannevik.Text;
using lannevik.Types;
using lannevik.Dialog;
using System.Text.RegularExpressions;

namespace RegularResults
{
  public partial class Main : Form
  {
    /// <summary>
    /// Re-entrancy counter for Adapt: above zero means a pass is already running, so TextChanged
    /// events raised by that pass's own edits return at once.
    /// </summary>
    int            event_handling ;
    /// <summary>
    /// sources[i] and results[i] form a pair: the matches found in source box i are listed in
    /// result box i.
    /// </summary>
    RichTextBox []    sources ;
    TextBox[]      results;
    
    /// <summary>
    /// Evaluated once per instance; true inside the forms designer, where ResizeResults and
    /// SourceMode do nothing.
    /// </summary>
    bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
    bool Runtime    = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

    public Main()
    {
      InitializeComponent();
      // Closes the form whenever the framework raises its update callback.
      Callbacks.OnUpdate += new CallbackDelegate(OnUpdateCloseApp);

      Handles.MainForm              = this ;
      Credits.Icon                 = Icon;
      sources                      = new RichTextBox[4];
      sources [0]                  = richTextBox_Source0;
      sources [1]                  = richTextBox_Source1;
      sources [2]                  = richTextBox_Source2;
      sources [3]                  = richTextBox_Source3;
      results                      = new TextBox[4];
      results [0]                  = textBox_Matches0;
      results [1]                  = textBox_Matches1;
      results [2]                  = textBox_Matches2;
      results [3]                  = textBox_Matches3;
    }

    void Main_Load(object sender, EventArgs e)
    {
      Text                        = Credits.Title;
      Credits.MasterKey           = "RegularResuts-Regular ExpressionTool";
      Credits .Weli               = 2;
      
      // The options object and Const.KEY_CODE passed here are the same arguments Main_FormClosing
      // hands to Persistence.Store, so loading and storing stay paired.
      lannevik.Framework.Persistence.Data              = lannevik.Framework.Persistence.Load ( RegularResults.Structure.globals.options, RegularResults.Structure.Const.KEY_CODE);

      lannevik.Framework.Persistence.FormPosRestore    ( this ) ;

      // MatchMode already runs Adapt; SourceMode then sizes the panels for the stored source mode.
      MatchMode                    ( RegularResults.Structure.globals.options.MatchMode );
      SourceMode                   ( RegularResults.Structure.globals.options.SourceMode );

      //----------------
      //--- BUILD MENUS
      //----------------
      lannevik.Framework.Language.LanguageImport();
      lannevik.Dialog.Strip.BuildHelpMenu  (this , MenuStrip,false);
      lannevik.Framework.Language.SetLanguage  (lannevik.Framework.Persistence.Data.Language);
      lannevik.Framework.Language.Paint         (this);

      //----------------
      //--- Samples
      //----------------
      richTextBox_Source0.Text = @"<div class=""pagerSmall""><span>1</span><a href='#' ajax='/photos/ajax.php?act=pager&amp;id=6473190&amp;page=2&amp;tpl2&amp;img=112380597'>2</a></div>" ;
      // Each sample assignment raises TextChanged, so Adapt runs again. The sample pattern matches
      // every digit run lying directly between '>' and '<', which gives "1" and "2" in the sample
      // markup.
      textBox_RegularExpression.Text = @"(?<=>)([0-9]+?)(?=<)";
    }

    void Main_Shown(object sender, EventArgs e)
    {
      Adapt();
    }

    void MenuFileExit_Click(object sender, EventArgs e)
    {
      Close();
    }

    void Main_FormClosing(object sender, FormClosingEventArgs e)
    {
      lannevik.Framework.Persistence.FormPosSave          (this) ;
      
      // Writes back any mode changes made through the menus since the Persistence.Load call in
      // Main_Load.
      lannevik.Framework.Persistence.Store   (RegularResults.Structure.globals.options , RegularResults.Structure.Const.KEY_CODE);
    }

    /// <summary>
    /// A MenuStrip docks to the top edge by default, so it widens with the form; this handler
    /// therefore spreads the result boxes again on every width change.
    /// </summary>
    void MenuStrip_SizeChanged(object sender, EventArgs e)
    {
      ResizeResults(RegularResults.Structure.globals.options.SourceMode);
    }

    void textBox_SourceData_TextChanged(object sender, EventArgs e)
    {
      Adapt();
    }

    void textBox_RegularExpression_TextChanged(object sender, EventArgs e)
    {
      Adapt();
    }


    /// <summary>
    /// Re-evaluates the pattern against all four sources, including those disabled in single-source
    /// mode, and rebuilds both the highlighting and the result listings.
    /// </summary>
    void Adapt()
    {
      if (event_handling > 0)
      {
        return;
      }

      event_handling ++;

      int    index, list, color_index, pos;
      string value;
      TextBuilder TXT;
      Regex   expr;

      try {
        // Singleline lets '.' also match line breaks typed into a source box. An invalid pattern
        // makes the constructor throw, which leaves expr null so every result box is cleared
        // below.
        expr = new Regex(textBox_RegularExpression.Text, RegexOptions.Singleline);
      } catch (Exception) {
        expr = null;
      }

      TXT = new TextBuilder();
      TXT.Clear();

      for (list = 0; list < 4; list++)
      {
        color_index      = 0 ;
        TXT.Clear();
        if (expr == null)
        { 
            results [ list ] . Text = "";
        }
        else
        {
          {
            // pos keeps the caret, because the Select calls below move it. Reassigning the text
            // and painting the whole box in the regular back color removes the highlighting from
            // the previous pass.
            pos = sources [list].SelectionStart;
            sources [list].Text = sources [list].Text;
            sources [list].SelectAll();
            sources [list].SetSelectionBackColor(lannevik.Basic.Colors.Const.RegularBackColor);
            // Groups mode examines only the first match, via expr.Match, and lists each of its
            // groups; Matches mode lists every match.
            if (RegularResults.Structure.globals.options.MatchMode == RegularResults.Structure.MatchMode.Groups)
            {
                //-------------------------
                // group-match
                //-------------------------
                try {
                    Match Matches = expr.Match(sources[list].Text);
                
                    // Group 0 is the entire match; the numbered groups follow, then the named
                    // groups, in the order Regex assigns them.
                    for (index = 0; index < Matches.Groups.Count; index++)
                    {
                        value = Matches.Groups[index].Value.ToString();
                    
                        // Empty groups are still listed while ShowEmtpyGroups is true, but only
                        // non-empty groups are highlighted.
                        if (lannevik.Text.Edit.IsNotEmpty ( value ) || RegularResults.Structure.globals.ShowEmtpyGroups )
                        {
                            // "00" pads the index to two digits, so group 3 is written as "03:",
                            // then its value and a blank line.
                            TXT.Append  ( index.ToString("00"));
                            TXT.Append  (':');
                            TXT.Append  (value);
                            TXT.Append  ("\r\n\r\n");
                        }
                        if (lannevik.Text.Edit.IsNotEmpty(value))
                        {
                            sources[list].Select(Matches.Groups[index].Index, Matches.Groups[index].Length);
                            sources[list].SetSelectionBackColor(RegularResults.Structure.globals.Colors[color_index]);
                            // The colors cycle: with the five entries in globals.Colors, the sixth
                            // highlighted group wraps back to Colors[0].
                            color_index++;
                            if (color_index >= RegularResults.Structure.globals.Colors.Length)
                            {
                                color_index = 0;
                            }
                        }
                    }
                } catch (Exception)
                {
                    // On any failure the partial listing is dropped, so the result box ends up
                    // empty.
                    TXT.Clear();
                }
                results[list].Text = TXT.ToString ();
            }
            else
            {
                //-------------------------
                // Collection match
                //-------------------------
                try { 
                  // Every non-overlapping match of the pattern, in order of position.
                  MatchCollection Matches = expr.Matches(sources[list].Text);
            
                  for (index = 0; index < Matches.Count; index++)
                  {
                      value = Matches[index].Value.ToString();
                   
                      TXT.Append (index.ToString("00"));
                      TXT.Append (':');
                      TXT.Append (value);
                      TXT.Append ("\r\n\r\n");
                    
                      if (Edit.IsNotEmpty(value))
                      {
                          // In this mode every match is highlighted in Colors[1]; there is no
                          // cycling.
                          color_index = 1;
                          sources [list].Select(Matches [index].Index, Matches [index].Length);
                          sources [list].SetSelectionBackColor(RegularResults.Structure.globals.Colors[color_index]);
                      }
                  }

                }catch (Exception)
                {
                  TXT.Clear();
                }

                results [ list ] . Text = TXT.ToString ();
  
            }
            // Restores the caret saved before highlighting and collapses the selection, so no text
            // stays selected.
            sources[list].SelectionStart  = pos;
            sources[list].SelectionLength = 0;
            }
        }
      }

      event_handling -- ;
    }

    void OnUpdateCloseApp(object sender, EventArgs e)
    {
      Close();
    }


    /// <summary>
    /// In Single mode, one box spans the panel minus 3*left: a panel width of 986 gives 971 at left
    /// 5. Otherwise, four equal boxes sit 6 px apart: (986-10-18)/4 = 239 with integer division,
    /// placed at lefts 5, 250, 495 and 740.
    /// </summary>
    void ResizeResults(RegularResults.Structure.SourceMode SourceMode)
    {
      if (Designtime) return;

      int index, results_width, distance, left;

      distance = 6;


      left     = 5;
      if (SourceMode == RegularResults.Structure.SourceMode.Single)
      {
        results_width          = ResultPanel.Width - 3 * left ;
        textBox_Matches0.Left  = left;
        textBox_Matches0.Width = results_width;
      }
      else
      {
        
        results_width           = ResultPanel.Width - 2 * left - 3 * distance;
        results_width           /= 4;
        for (index = 0;index < 4; index++)
        {
          results [index].Left  = left + index * (results_width + distance);
          results [index].Width = results_width;
        }
      }
    }

    /// <summary>
    /// Checks the matching menu item, enables source boxes 1 to 3 and shows result boxes 1 to 3
    /// only for Multiple, and stores the mode so it is saved on close.
    /// </summary>
    void SourceMode(RegularResults.Structure.SourceMode SourceMode)
    {
      // Return at Design-Time
      if (Designtime) return;

      //-------------------------
      // Menu
      //-------------------------
      MenuModeSingleSource.Checked   = SourceMode == RegularResults.Structure.SourceMode.Single;
      MenuModeMultipleSource.Checked = SourceMode == RegularResults.Structure.SourceMode.Multiple;

      //-------------------------
      // Visibility
      //-------------------------
      richTextBox_Source1.Enabled     = SourceMode == RegularResults.Structure.SourceMode.Multiple;
      richTextBox_Source2.Enabled     = SourceMode == RegularResults.Structure.SourceMode.Multiple;
      richTextBox_Source3.Enabled     = SourceMode == RegularResults.Structure.SourceMode.Multiple;

      textBox_Matches1.Visible  = SourceMode == RegularResults.Structure.SourceMode.Multiple;
      textBox_Matches2.Visible  = SourceMode == RegularResults.Structure.SourceMode.Multiple;
      textBox_Matches3.Visible  = SourceMode == RegularResults.Structure.SourceMode.Multiple;

      //-------------------------
      // Options
      //-------------------------
      RegularResults.Structure.globals.options.SourceMode = SourceMode;

      int bottom,shift;
      if (SourceMode == RegularResults.Structure.SourceMode.Single)
      {
        // bottom is the lower edge of the last usable source box plus a 3 px margin, measured
        // inside SourcePanel.
        bottom = richTextBox_Source0.Top + richTextBox_Source0.Height + 3;
      }
      else
      {
        bottom = richTextBox_Source3.Top + richTextBox_Source3.Height + 3;
      }

      SourcePanel.Height  = bottom;
      shift               = ResultPanel.Top;
      // The result panel moves to sit just below the source panel, and its height changes by the
      // amount its top moved, so its bottom edge stays put. At the designer sizes, single mode
      // gives bottom 23+44+3 = 70, so ResultPanel.Top goes from 260 to 97 and the height grows by
      // 163.
      ResultPanel.Top     = SourcePanel.Top + bottom;
      ResultPanel.Height += shift - ResultPanel.Top;
      ResizeResults(SourceMode);
    }

    void MenuModeSingleSource_Click   (object sender, EventArgs e)
    {
      SourceMode(RegularResults.Structure.SourceMode.Single);
    }


    void MenuModeMultipleSource_Click(object sender, EventArgs e)
    {
      SourceMode( RegularResults.Structure.SourceMode.Multiple);
    }

    /// <summary>
    /// Checks exactly one of the two mode items, stores the mode and re-evaluates at once, so the
    /// listings switch format immediately.
    /// </summary>
    void MatchMode(RegularResults.Structure.MatchMode MatchMode)
    {

      MenuModeMatches.Checked      = MatchMode == RegularResults.Structure.MatchMode.Matches;
      MenuModeGroups.Checked       = MatchMode == RegularResults.Structure.MatchMode.Groups;
      RegularResults.Structure.globals.options.MatchMode  = MatchMode;

      Adapt(); 
    }

    void MenuModeGroups_Click(object sender, EventArgs e)
    {
      MatchMode(RegularResults.Structure.MatchMode.Groups);
    }

    void MenuModeMatches_Click(object sender, EventArgs e)
    {
      MatchMode(RegularResults.Structure.MatchMode.Matches);
    }
  }
}
