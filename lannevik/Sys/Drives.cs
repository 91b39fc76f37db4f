using System;
using System.Collections.Generic;
using System.IO;

namespace lannevik.Sys
{
    /// <summary>
    /// The drives a file dialog offers at its root.
    /// </summary>
    public static class Drives
    {
        /// <summary>
        /// Root paths ("C:\", on Unix the mount points) of the ready fixed, removable, network and
        /// optical drives.
        /// </summary>
        public static List<string> GetDrives()
        {
            var drives = new List<string>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    switch (drive.DriveType)
                    {
                        case DriveType.Fixed:
                        case DriveType.Removable:
                        case DriveType.Network:
                        case DriveType.CDRom:
                            if (drive.IsReady)
                                drives.Add(drive.Name);
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
            return drives;
        }
    }
}
