/*
 * Supplies comparison methods for sorting ListView items by the column in compare_index, using a
 * caller-supplied Comparison<T>. One method compares the sub-item Tags cast to T. The other
 * converts the trimmed sub-item text to T, and when either side fails to convert it ranks the two
 * cells by whether they convert at all.
 */
using System;
using System.Windows.Forms;
using lannevik.Transform;

namespace lannevik.Generics {
    public class ListViewItemComparer<T> {
        private Comparison<T>       comparer_callback;

        private Type                value_type;

        public int compare_index;

        public ListViewItemComparer(Comparison<T> Comparer) {
            value_type            = typeof(T);
            comparer_callback     = Comparer;
        }

        /// <summary>
        /// A Tag that is not a T makes the cast throw.
        /// </summary>
        public int ListViewItemTagComparer(ListViewItem Left, ListViewItem Right) {
            T left                = (T) Left.SubItems[compare_index].Tag;
            T right               = (T) Right.SubItems[compare_index].Tag;
            return comparer_callback(left, right);
        }

        public int ListViewItemTextComparer(ListViewItem Left, ListViewItem Right) {
            Type value_type = typeof(T);
            T left, right;

            try {
                // Value types and strings go through ToTypeof; other types need a public
                // constructor that takes the text as its single argument.
                if (value_type.IsValueType || value_type == typeof(string)) {
                    left    = Left.SubItems[compare_index].Text.Trim().ToTypeof<T>();
                    right   = Right.SubItems[compare_index].Text.Trim().ToTypeof<T>();
                }else {
                    left    = (T)Activator.CreateInstance(this.value_type,     new object[] { Left.SubItems[compare_index].Text.Trim() });
                    right   = (T)Activator.CreateInstance(this.value_type,     new object[] {Right.SubItems[compare_index].Text.Trim() });
                }
            }catch(Exception) {
                // Text that does not parse sorts before text that does, and two such cells compare
                // as equal.
                return TextParses(Left).CompareTo(TextParses(Right));
            }
            // The callback is reached only when both cells convert; with T as int, "12" against
            // "abc" never reaches it and returns 1.
            return comparer_callback(left, right);
        }

        private bool TextParses(ListViewItem Item) {
            try {
                string text = Item.SubItems[compare_index].Text.Trim();
                if (value_type.IsValueType || value_type == typeof(string)) {
                    text.ToTypeof<T>();
                }else {
                    Activator.CreateInstance(this.value_type, new object[] { text });
                }
                return true;
            }catch(Exception) {
                return false;
            }
        }
    }
}
