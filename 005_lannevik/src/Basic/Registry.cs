using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Win32;

namespace lannevik.Sys {
    public class Registry {
        public static RegistryKey GetBranch(RegistryBranches Branch) {
            RegistryKey branch = null;
            switch (Branch) {
                case RegistryBranches.HKCR:
                    branch = Microsoft.Win32.Registry.ClassesRoot;
                    break;
                case RegistryBranches.HKCU:
                    branch = Microsoft.Win32.Registry.CurrentUser;
                    break;
                // HKLM and any value outside the enum both get LocalMachine; where default sits
                // among the cases does not matter.
                default:
                    branch = Microsoft.Win32.Registry.LocalMachine;
                    break;
                case RegistryBranches.HKCC:
                    branch = Microsoft.Win32.Registry.CurrentConfig;
                    break;
                case RegistryBranches.HKUS:
                    branch = Microsoft.Win32.Registry.Users;
                    break;
            }
            return branch;
        }
        public static string GetValue(RegistryBranches Branch, string Key, string ValueName) {
            string Output = "";
            RegistryKey branch, key;
            branch = GetBranch(Branch);
            key = branch.OpenSubKey(Key);
            try {
                // A missing key or missing value makes this throw, so the result stays empty text.
                Output = key.GetValue(ValueName).ToString();
            } catch (Exception) { }
            branch.Close();
            return Output;
        }
        public static List<String> GetValueNames(RegistryBranches Branch, string Key) {
            List<String> ValueList = new List<String>();
            RegistryKey branch = GetBranch(Branch);
            RegistryKey key = branch.OpenSubKey(Key);
            ValueList = key.GetValueNames().ToList();
            branch.Close();
            return ValueList;
        }
        public static bool CreateKey(RegistryBranches Branch, string Key) {
            try {
                RegistryKey branch = GetBranch(Branch);
                branch.CreateSubKey(Key);
                // This also succeeds when the key already existed, because CreateSubKey opens
                // existing keys.
                RegistryKey key = branch.OpenSubKey(Key);
                if (key != null) {
                    return true;
                } else {
                    return false;
                }
            } catch (Exception) {
                return false;
            }
        }
        public static bool SetValue(RegistryBranches Branch, string Key, string ValueName, object Value) {
            try {
                RegistryKey branch = GetBranch(Branch);
                // Opened for writing, and the key must already exist; otherwise the null key
                // throws and the method returns false.
                RegistryKey key = branch.OpenSubKey(Key, true);
                // "@" stands for the key's unnamed default value, which the registry API addresses
                // by an empty name.
                if (ValueName == "@") {
                    key.SetValue("", Value);
                } else {
                    key.SetValue(ValueName, Value);
                }
            } catch (Exception) {
                return false;
            }
            return true;
        }
    }
}

namespace lannevik.Basic {
    public enum RegistryBranches {
        HKCR, HKCU, HKLM, HKUS, HKCC
    }
}
