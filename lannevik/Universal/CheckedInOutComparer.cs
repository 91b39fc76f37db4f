/*
 * Answers whether an item belongs to a complete list and whether it is in a checked subset. Both
 * lists are indexed once, at construction, by each item's hash code.
 */
using lannevik.Types;
using System.Collections.Generic;

namespace lannevik.Universal
{
    public abstract class CheckedInOutComparer
    {
        public abstract bool Contains(object Item);
        public abstract bool IsChecked(object Item);
    }

    public class CheckedInOutComparer<T> : CheckedInOutComparer
    {
        xDictionary<int, T> complete_list = new xDictionary<int, T>();
        xDictionary<int, T> in_list = new xDictionary<int, T>();

        public CheckedInOutComparer(List<T> CompleteList, List<T> InList)
        {
            complete_list.Clear();
            // Items are matched by hash code only, so two distinct items with the same hash code
            // are treated as the same entry.
            foreach (T item in CompleteList)
            {
                complete_list.Add(item.GetHashCode(), item);
            }
            in_list.Clear();
            // A null InList leaves the checked set empty, so IsChecked then returns false for
            // every item.
            if (InList != null)
            {
                foreach (T item in InList)
                {
                    in_list.Add(item.GetHashCode(), item);
                }
            }

        }

        public override bool Contains(object Item)
            => complete_list.ContainsKey(Item.GetHashCode());

        public override bool IsChecked(object Item)
            => in_list.ContainsKey(Item.GetHashCode());
    }
}
