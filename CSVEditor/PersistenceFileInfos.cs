/*
 * Holds per-file saved settings: text coding, column layout and search and replace histories. The
 * constructor creates the coding and an empty column list, but leaves both linked lists null.
 */
using System.Collections.Generic;

namespace CSVEditor
{
    public class PersistenceFileInfos
    {
        public lannevik.Structure.TextFileCoding CodingData;

        public List<ColumnInfo> ColumnInfos;

        /// <summary>
        /// Strings
        /// </summary>
        public LinkedList<lannevik.Basic.SmartTextItem> SearchValues;
        public LinkedList<lannevik.Basic.SmartTextItem> ReplaceValues;

        public PersistenceFileInfos()
        {
            CodingData = new lannevik.Structure.TextFileCoding();

            ColumnInfos = new List<ColumnInfo>();
        }
    }
}
