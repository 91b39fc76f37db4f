/*
 * Searches the subkeys of a local-machine registry root for install paths holding the audit
 * executable, and returns the full path of the copy with the highest file version. Each subkey
 * path is built in one reused text buffer. Subkeys that lack the value, lack the file or throw are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using lannevik.IO;
using lannevik.Sys;
using lannevik.Types;

namespace lannevik.Framework
{
    using Text = lannevik.Types.Text;
    public class Manager
    {
        #region 'initialize'declarations
        private static string root_key = @"SOFTWARE\lannevik";
        private static string value_key = "InstallPath";
        private static string search_value = "AuditManager.exe";
        #endregion
        #region 'subroutine'definitions

        public static string FindAuditManager()
        {
            var ret_val = "";
            List<string> key_list;
            Version version, current_version;
            FileVersionInfo file_info;
            int key_length;
            string value;
            Text key_path = new Text(root_key, @"\");
            current_version = new Version();

            key_length = key_path.Length;
            key_list = Registry.GetSubKeyNames(RegistryBranches.HKEY_LOCAL_MACHINE, root_key);
            foreach (var sub_key in key_list)
            {
                try
                {
                    // Trims the buffer back to the root and separator, so each subkey is appended
                    // to the same base rather than to the previous subkey.
                    key_path.Length = key_length;
                    key_path.Append(sub_key);

                    value = Registry.GetValue(RegistryBranches.HKEY_LOCAL_MACHINE, (string)key_path, value_key, null);
                    if (value == null) continue;

                    value = value + @"\" + search_value;
                    if (File.FileExists(value) == false) continue;

                    file_info = FileVersionInfo.GetVersionInfo(value);
                    version = new Version(
                         file_info.FileMajorPart, file_info.FileMinorPart,
                         file_info.FileBuildPart, file_info.FilePrivatePart);

                    if (version < current_version) continue;

                    current_version = version;
                    ret_val = value;
                }
                catch (Exception) { }
            }

            // Empty when no subkey yields an existing file.
            return ret_val;
        }

        #endregion
    }
}
