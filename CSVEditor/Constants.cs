/*
 * Holds filter strings for file dialogs, each written as description and pattern separated by a
 * bar, plus a combined list built from them.
 */
using System.Windows.Forms;

namespace CSVEditor
{
    public class Constants
    {
        public static string OpenFiletypeStd = "Default|*.csv;*.txt;*.sqlite;*.dbf";

        public static string OpenFiletypeAll = "All|*.*";

        public static string OpenFiletypeFiles = "CSV - comma-separated values|*.csv|Text|*.txt";

        public static string OpenFiletypeSQLite = "SQLite|*.sqlite";

        public static string OpenFiletypedBase3 = "dBase3|*.dbf"; 

        /// <summary>
        /// The combined order is default, CSV, Text, SQLite, dBase3 and All, so a dialog
        /// FilterIndex of 1 selects the default entry.
        /// </summary>
        public static string OpenFiletypeList = OpenFiletypeStd + "|" + OpenFiletypeFiles + "|" + OpenFiletypeSQLite + "|" + OpenFiletypedBase3 + "|" +  OpenFiletypeAll;

        internal static string BulFiletypeFiles = "Bericht und Liste|*.bul";
    }
}
