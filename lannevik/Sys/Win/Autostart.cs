/*
 * Manages a program's per-user autostart through the current user's Windows Run registry key,
 * which holds the command line under the process name.
 */
namespace lannevik.Sys.Win
{
	public class Autostart
	{
		public static bool CheckAutoRun(Types.Text ProcessName, Types.Text CmdLine)
		{
			// Returns true only when the stored text exactly equals CmdLine; an empty string is
			// passed as the default for a missing value.
			return
				((Types.Text)Registry.GetValue( RegistryBranches.HKEY_CURRENT_USER, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", ProcessName, "")
				 == CmdLine);
		}
		
		public static void SetAutoRun(Types.Text ProcessName, Types.Text CmdLine, bool Set)
		{
			if (Set)
			{
				Registry.SetValue( RegistryBranches.HKEY_CURRENT_USER, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", ProcessName, CmdLine);
			}
			else
			{
				Registry.DeleteKey(RegistryBranches.HKEY_CURRENT_USER,@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", ProcessName);
			}
		}
	}
}
