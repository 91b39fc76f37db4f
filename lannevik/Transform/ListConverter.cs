/*
 * Copies a LinkedList<T> into a new container: a LinkedList of another element type, a
 * Collection<T> or a List<T>. Each method returns an empty target for a null source and otherwise
 * appends items in source order, leaving the source untouched.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using lannevik.Generics;

namespace lannevik.Transform
{
    public static class ListConverter
    {


        public static LinkedList<MapT> ToTypedList<T, MapT>(this LinkedList<T> SourceList)
        {

            LinkedList<MapT> target_list = new LinkedList<MapT>();

            if (SourceList == null)
            {
                return target_list;
            }

            foreach (var item in SourceList)
            {
                // Casting to dynamic binds AddLast at run time to the item's actual type. An item
                // with no implicit conversion to MapT throws then, not at compile time.
                target_list.AddLast((dynamic)item);
            }

            return target_list;
        }

        public static Collection<T> ToCollection<T>(this LinkedList<T> SourceList)
        {
            Collection<T> target_list = new Collection<T>();

            if (SourceList == null)
            {
                return target_list;
            }

            foreach (var item in SourceList)
            {
                target_list.Add(item);
            }

            return target_list;
        }

        public static List<T> LinkedListToList<T>(this LinkedList<T> SourceList)
        {
            List<T> target_list = new List<T>();

            if (SourceList == null)
            {
                return target_list;
            }

            foreach (var item in SourceList)
            {
                target_list.Add(item);
            }

            return target_list;
        }
    }
}
