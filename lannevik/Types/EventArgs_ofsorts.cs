/*
 * Event argument types for list-view selection, plus a generic single-value payload.
 * SelectedItemEventArgs captures an item's index and tag together with the item itself.
 * SelectedItemsListEventArgs holds a list of these, built from an existing list, from
 * ListViewItems or from a single selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace lannevik.Types
{
  // One Level Down alle Arguments in einem open library einzupacken , um alles noch flexibler zu nutzen...
  public class SelectedItemEventArgs : EventArgs
  {
    public int ItemIndex;
    public object Tag;
    public ListViewItem ListViewItem;
    public SelectedItemEventArgs() { }
    /// <summary>
    /// Index and Tag are copied at construction, so ItemIndex keeps that moment's index; an item
    /// outside any ListView reports -1.
    /// </summary>
    public SelectedItemEventArgs(ListViewItem Item) : this(Item.Index, Item.Tag, Item) {}
    public SelectedItemEventArgs(int Index, object Tag, ListViewItem ListViewItem)
    {
      ItemIndex = Index; this.Tag = Tag; this.ListViewItem = ListViewItem;
    }
  }

  public class SelectedItemsListEventArgs : EventArgs
  {
    public List<SelectedItemEventArgs> SelectedItems;
    public SelectedItemsListEventArgs(List<SelectedItemEventArgs> SelectedItems)
    {
      // The caller's list reference is kept, so later changes to that list show up here.
      this.SelectedItems = SelectedItems;
    }
    public SelectedItemsListEventArgs(List<ListViewItem> SelectedItems)
    {
      // The capacity is preset to the input count, one entry per item in the same order.
      this.SelectedItems = new List<SelectedItemEventArgs>(SelectedItems.Count);
      foreach (var item in SelectedItems)
      {
        this.SelectedItems.Add(new SelectedItemEventArgs(item.Index, item.Tag, item));
      }
    }
    public SelectedItemsListEventArgs(SelectedItemEventArgs SelectedItem)
    {
      SelectedItems = new List<SelectedItemEventArgs>(1);
      SelectedItems.Add(SelectedItem);
    }
  }

  public class TypedEventArgs<T> : EventArgs
  {
    public T Arg;
    public TypedEventArgs(T Arg)
    {
      this.Arg = Arg;
    }
  }
}
