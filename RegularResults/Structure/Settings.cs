/*
 * Holds the app's constants, shared state and persisted options. globals.options is the single
 * Options instance the form reads and edits; it carries the source and match modes, which default
 * to single source and plain matches.
 */
using System;
using System.Drawing;
using lannevik.Text;

namespace RegularResults.Structure
{
  #region const
  static class Const
  {
    internal const int OPTIONS_VERSION = 0 ;
    internal static string KEY_CODE = "KEY_CODE_PLACEHOLDER";
  }
  #endregion const

  #region globals
  public static class globals
  {
    internal static bool ShowEmtpyGroups ;
    internal static Color[]   Colors;
    static globals()
    {
      ShowEmtpyGroups = true;
      // Highlight palette; group mode cycles through it in order, while match mode uses only
      // Colors[1].
      Colors         = new Color[5]      {Color.LightGreen , Color.YellowGreen, Color.Yellow, Color.LightSkyBlue, Color.Red};
    }
    #region globals()

    internal static Options   options   = new Options();
    #endregion globals()
  }
  #endregion globals

  #region options
  public class Options : lannevik.Framework.ApplicationOptions
  {
    public  SourceMode SourceMode;
    public  MatchMode  MatchMode ;

    /// <summary>
    /// Hands OPTIONS_VERSION to the framework's ApplicationOptions base.
    /// </summary>
    public Options() : base(Const.OPTIONS_VERSION)
    {
      SourceMode           = SourceMode.Single;
      MatchMode            = MatchMode.Matches;
    }
  }
  #endregion options

  #region enum
  public enum MatchMode
  {
    Matches = 1,
    Groups  = 2,
  };

  public enum SourceMode 
  {
    Single   = 1,
    Multiple = 2,
  };
  #endregion enum
}
