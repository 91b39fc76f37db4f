/*
 * Holds shared settings: version numbers, the key strings Main hands to CreditsBase, and the
 * static options and project instances that Main loads at startup.
 */
using lannevik.Framework;

namespace FileComparer.Structure
{
  internal class Firm
  {
    public    Firm()
    {
    }

    public static int OPTIONS_VERSION         = 1;
    public static int FILE_COMPARER_SET_VERSION = 100;
  
    internal static string MAIN_PART    = "<MASTER_KEY_PLACEHOLDER>";
    internal static string SCRABMLE     = "<SCRAMBLE_KEY_PLACEHOLDER>";
  }

  static class Vars
  { 
    /// <summary>
    /// Main replaces both fields with loaded values, and only project is saved back on exit.
    /// </summary>
    public static AppOptions   app_options = new AppOptions();     // neue Standardwerte
    public static lannevik.FileComparing.Structure.CompareProject project = new lannevik.FileComparing.Structure.CompareProject();
  }


  public class AppOptions : AppOptionsFrame
  {
    public  AppOptions() : base(Firm.OPTIONS_VERSION)
    {
    }
  }

}
