/*
 * Registry roots HKCR 0 through HKCC 4; every other name aliases one of them.
 */
namespace lannevik.Sys
{
    public enum RegistryBranches
	{
		HKCR, HKCU, HKLM, HKEY_LOCAL_MACHINE = HKLM, HKUS, HKCC,
		HKEY_CLASSES_ROOT = HKCR, HKeyClassesRoot = HKCR,
		HKEY_CURRENT_USER = HKCU, HKeyCurrentUser = HKCU,
		LocalMachine = HKLM, Local_Machine = HKLM, Machine = HKLM
	}
}
