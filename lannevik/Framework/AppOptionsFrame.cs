/*
 * Holds a version number on a RecordBase-derived record, set only through the constructor.
 */
using System;
using lannevik.Database;
using static System.Windows.WindowState;
using lannevik.Types;
using System.Windows;

namespace lannevik.Framework
{
    public class AppOptionsFrame : RecordBase
    {
        public int Version;

        public AppOptionsFrame(int Version)
        {
            this.Version = Version;
        }
    }
}
