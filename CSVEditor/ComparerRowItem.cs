/*
 * Pairs a grid row with an integer index, so a row and its position can travel together while
 * lines are sorted.
 */
using System;
using System.Windows.Forms;

namespace CSVEditor {
    //  -----------------------------
    //  for sorting lines
    class ComparerRowItem {
        internal int index;
        internal DataGridViewRow row;

        internal ComparerRowItem(int Index, DataGridViewRow Row) {
            this.index = Index;
            this.row = Row;
        }
    }
}
