/*
 * Keeps a newest-first list of at most ten strings: values the Find call does not locate go to the
 * front, and the oldest is dropped.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using lannevik.Generic.Adapter;


namespace lannevik.Basic
{
public class LimitedStringItemization
{
    private int MaxItems = 10;
    public List<string> Items = new List<string>();

    public void AddUnique(string NewValue)
    {
        if (ListAccess.Find(Items, NewValue) < 0)
        {
            Items.Insert(0, NewValue);
            if (Items.Count > MaxItems)
            {
                Items.RemoveAt(10);
            }
        }
    }
}
}
