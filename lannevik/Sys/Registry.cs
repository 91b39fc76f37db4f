/*
 * Wraps the Microsoft.Win32 registry API behind static helpers keyed by a RegistryBranches value.
 * GetBranch turns that value into a hive root, and every other method opens the named sub key
 * under it before reading, testing, deleting, listing, copying, creating or writing. Most helpers
 * turn "@" into the empty name, which addresses a key's default value. Failures come back as an
 * empty string, an empty list, a Default argument or false rather than an exception.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Win32;

namespace lannevik.Sys {
    public class Registry {
        public static RegistryKey GetBranch(RegistryBranches Branch) {
            RegistryKey branch = null;
            // HKLM has no case of its own, so it and any value outside the enum fall to default
            // and map to LocalMachine.
            switch (Branch) {
                case RegistryBranches.HKCR:
                    branch = Microsoft.Win32.Registry.ClassesRoot;
                    break;
                case RegistryBranches.HKCU:
                    branch = Microsoft.Win32.Registry.CurrentUser;
                    break;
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
                // When the key is missing, key is null; when the value is missing, GetValue
                // returns null. Either way ToString throws, and the empty catch leaves Output as
                // "". "@" is not translated here.
                Output = key.GetValue(ValueName).ToString();
            } catch (Exception) { }
            branch.Close();
            return Output;
        }
        /// <summary>
        /// The value as text, or Default when the key or the value is missing.
        /// </summary>
        public static string GetValue(RegistryBranches Branch, string Key, string ValueName, string Default) {
            using (RegistryKey key = GetBranch(Branch).OpenSubKey(Key)) {
                object value = key == null ? null : key.GetValue(ValueName == "@" ? "" : ValueName);
                return value == null ? Default : value.ToString();
            }
        }
        public static bool Exists(RegistryBranches Branch, string Key, string ValueName) {
            using (RegistryKey key = GetBranch(Branch).OpenSubKey(Key)) {
                return key != null && key.GetValue(ValueName == "@" ? "" : ValueName) != null;
            }
        }
        /// <summary>
        /// Deletes the value ValueName ("@" the key's default value) of the key; true when it is gone.
        /// </summary>
        public static bool DeleteKey(RegistryBranches Branch, string Key, string ValueName) {
            try {
                using (RegistryKey key = GetBranch(Branch).OpenSubKey(Key, true)) {
                    if (key != null)
                        key.DeleteValue(ValueName == "@" ? "" : ValueName, false);
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// Names of the key's sub keys; empty when the key is missing.
        /// </summary>
        public static List<String> GetSubKeyNames(RegistryBranches Branch, string Key) {
            using (RegistryKey key = GetBranch(Branch).OpenSubKey(Key)) {
                return key == null ? new List<String>() : key.GetSubKeyNames().ToList();
            }
        }
        /// <summary>
        /// Copies a key with its values and all sub keys to another place.
        /// </summary>
        public static bool CopyKey(RegistryBranches SourceBranch, string SourceKey, RegistryBranches TargetBranch, string TargetKey) {
            try {
                using (RegistryKey source = GetBranch(SourceBranch).OpenSubKey(SourceKey))
                using (RegistryKey target = GetBranch(TargetBranch).CreateSubKey(TargetKey)) {
                    CopyKey(source, target);
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// Copies depth first. Target values that have the same names as source values are
        /// overwritten, and target values the source lacks are kept.
        /// </summary>
        private static void CopyKey(RegistryKey Source, RegistryKey Target) {
            foreach (string name in Source.GetValueNames())
                Target.SetValue(name, Source.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), Source.GetValueKind(name));
            foreach (string name in Source.GetSubKeyNames())
                using (RegistryKey source = Source.OpenSubKey(name))
                using (RegistryKey target = Target.CreateSubKey(name))
                    CopyKey(source, target);
        }
        public static List<String> GetValueNames(RegistryBranches Branch, string Key) {
            List<String> ValueList = new List<String>();
            RegistryKey branch = GetBranch(Branch);
            RegistryKey key = branch.OpenSubKey(Key);
            if (key != null) {
                // A key's default value, when set, is listed under the name "", not "@".
                ValueList = key.GetValueNames().ToList();
            }
            branch.Close();
            return ValueList;
        }
        public static bool CreateKey(RegistryBranches Branch, string Key) {
            try {
                RegistryKey branch = GetBranch(Branch);
                // CreateSubKey also succeeds when the key already exists. The read-only reopen
                // then confirms that the key can be opened, so an existing key also yields true.
                branch.CreateSubKey(Key);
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
                // The key is not created here. If it is missing, key is null and the call throws,
                // which is caught and returns false.
                RegistryKey key = branch.OpenSubKey(Key, true);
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
    /// <summary>
    /// Names the five hives that GetBranch maps to registry roots.
    /// </summary>
    public enum RegistryBranches {
        HKCR, HKCU, HKLM, HKUS, HKCC
    }
}
