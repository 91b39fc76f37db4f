/*
 * Copies a List into a new container: a List of another element type, a Collection<T> or a
 * LinkedList<T>. Each method returns an empty target for a null source and otherwise keeps source
 * order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using lannevik.Generics;

namespace lannevik.Transform
{
    public static class ListTo
    {
        public static List<TargetType> ToTypedList<SourceType, TargetType>(this List<SourceType> SourceList)
        {

            List<TargetType> target_list = new List<TargetType>();

            if (SourceList == null)
            {
                return target_list;
            }

            foreach (var item in SourceList)
            {
                // The dynamic cast converts each item by its runtime type. For example, List<int>
                // to List<long> works through implicit numeric conversion, while List<long> to
                // List<int> throws at run time.
                target_list.Add((dynamic)item);
            }

            return target_list;
        }

        public static Collection<T> ToCollection<T>(this List<T> SourceList)
        {
            Collection<T> target_list = new Collection<T>();

            if (SourceList == null)
            {
                return target_list;
            }

            foreach (var item in SourceList)
            {
                // Items are added one by one rather than wrapping SourceList, so later changes to
                // the source do not appear in the result.
                target_list.Add(item);
            }

            return target_list;
        }
        public static LinkedList<ListItemType> ToLinkedList<ListItemType>(this List<ListItemType> SourceList)
        {
            LinkedList<ListItemType> target_list = new LinkedList<ListItemType>();

            if (SourceList == null)
            {
                return target_list;
            }

            foreach (var item in SourceList)
            {
                // Nulls and duplicates are copied as they are, and AddLast preserves the original
                // order.
                target_list.AddLast(item);
            }

            return target_list;
        }
    }
}
