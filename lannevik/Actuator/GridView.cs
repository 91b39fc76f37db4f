/*
 * Holds plain data for a grid view: three print strings, and an undo set that keeps
 * GridViewUndoItem entries in an internal list.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.Odbc;


namespace lannevik.Actuator
    {
    public class GridViewPrintInfos
        {
        public string Filename;
        public string Titel;
        public string Copyright;
        }

    public class GridViewUndSet
        {
        internal List<GridViewUndoItem> UndoItems = new List<GridViewUndoItem>();
        }
    }
