using System;
using System.Reflection;

namespace lannevik.Sys.Manage
{
  public class Autostart
  {
    /** Check whether autorun is enabled. */
    public static bool CheckAutoRun(Types.Text ProcessName, Types.Text CmdLine)
    {
      // Reads from the machine-wide Run key, so all users share the entry.
      dynamic value = Registry.GetValue(RegistryBranches.Machine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", ProcessName, "");
      // An absent entry reads as "" and matches only an empty command line.
      return (Types.Text)value == CmdLine;
    }

    /** "Activate" the autorun. The application will start next time Windows starts up. */
    public static bool SetAutoRun(Types.Text ProcessName, Types.Text CmdLine)
    {
      bool Result = true;

      // An existing entry is deleted first; a failed delete stops the write and returns false.
      if (Registry.Exists(RegistryBranches.Machine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", ProcessName))
      {
        Result = Registry.DeleteKey(RegistryBranches.Machine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", ProcessName);
      }

      if (Result)
      {
        Result = Registry.SetValue(RegistryBranches.Machine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", ProcessName, CmdLine);
      }

      return Result;
    }

    /** Disables the autorun. Your application won't start next time Windows starts up. */
    public static bool RemoveAutoRun(Types.Text ProcessName)
    {
      // Succeeds when nothing exists to remove.
      return !Registry.Exists(RegistryBranches.Machine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", ProcessName) ? true :
        Registry.DeleteKey(RegistryBranches.Machine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", ProcessName);
    }

    /** Enable or disable the autorun. The Registry entry will be the application's [AppName] and a value
    containing the application's path */
    private static bool Autorun(string AppName, bool enable)
    {
      var Key = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
      // Opened read-only for the lookup; a missing Run key makes RegKey null and the next call
      // throws.
      var RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Key);
      if (enable)
      {
        // An existing entry is kept unchanged even if it points at another path.
        if ((string)RegKey.GetValue(AppName) == null)
        {
          RegKey.Close();
          try
          {
            RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Key, true);
            // Quotes keep paths with spaces as one command.
            RegKey.SetValue(AppName, '"' + Assembly.GetExecutingAssembly().Location + '"');
            RegKey.Close();
          }
          catch (Exception) { return false; }
        }
      }
      else
      {
        try
        {
          RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Key, true);
          // False keeps a missing value from throwing.
          RegKey.DeleteValue(AppName, false);
          RegKey.Close();
        }
        catch (Exception) { return false; }
      }
      return true;
    }
  }
}
