/*
 * Plain data holder pairing a selected item with its index and its ListViewItem; it does not
 * derive from EventArgs.
 */
using System.Windows.Forms;

namespace lannevik.Actuator
{
    public class SelectedItemEventArgs
    {
        public int SelectedItemIndex;
        public object SelectedItem;
        public ListViewItem SelectedListViewItem;

        public SelectedItemEventArgs()
        {
            ;
        }

        /// <summary>
        /// Copies the three values as given, without checks.
        /// </summary>
        public SelectedItemEventArgs(int SelectedItemIndex, object SelectedItem, ListViewItem SelectedListViewItem)
        {
            this.SelectedItemIndex = SelectedItemIndex;
            this.SelectedItem = SelectedItem;
            this.SelectedListViewItem = SelectedListViewItem;
        }

    }
}
