using lannevik.Dialog;
using lannevik.Framework;
using lannevik.FileComparing.Structure;
using FileComparer.Structure;
using System;
using System.Windows.Forms;



namespace FileComparer
{
  static class Program
  {
    /// <summary>
    /// Der Haupteinstiegspunkt für die Anwendung.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      // Credential-Keys
      CreditsBase.Weli      = 1;
      // The credential keys are set before Persistence.Initialize, because the options loaded
      // later may be encrypted with them.
      CreditsBase.Scramble  = Firm.SCRABMLE;
      CreditsBase.MasterKey = Firm.MAIN_PART;

      // ApplicationsBase.Persistence:   Allg. Parameter
      //                                 Registry erzeugen
      //                                 Registry auf "Current User/Language" positionieren
      Persistence.Initialize();              

      // Logger vorbereiten
      Logger.OutdatedDaysLeft = 7;
      // Logs older than the seven days set above are removed before the first entry of this run is
      // written.
      Logger.CleanUpOutdatedLogs();
      Logger.Write(lannevik.Sys.Log.MsgLogLevel.INFO, "Load", "Start initiated.");

      // Sprachen-Auswahl (per Anwendungs-Code, per Persistence)
      Language.Init("de,en", Persistence.LanguageInfo.MainId, default(Language.LanguageUsage), (lannevik.Types.Text)null);
      
      // Dialog bereitstellen
      FileCompareDialog mainDlg = new FileCompareDialog();

      // Optionen laden (per CreditsBase *could* be encrypted)
      Vars.app_options = Persistence.ApplicationOptions.Load<AppOptions>();

      // Project laden
      Vars.project = Persistence.ApplicationOptions.Load<CompareProject>();
      // The compare window gets the last saved folder pair before it is shown, so it opens with
      // that pair already filled in.
      mainDlg.SourcePath  = Vars.project.SourcePath;
      mainDlg.ComparePath = Vars.project.ComparePath;

      // Key-Werte auf letzten noch verfügbar gewesenen (für Laden/Save OptionsFrame) wegräumen 
      Persistence.ReleaseSettings();

      // Anwendung starten
      try
      {
        // Any exception that escapes the message loop is swallowed here so that the folder pair
        // below is still saved.
        Application.Run(mainDlg);
      }
      catch(Exception)
      {
      }

      // Project sichern
      Vars.project.SourcePath = mainDlg.SourcePath;
      // The pair is read back from the closed window, so any change made during the session is the
      // one stored.
      Vars.project.ComparePath = mainDlg.ComparePath;
      Persistence.ApplicationOptions.Save(Vars.project);
    }
  }
}
