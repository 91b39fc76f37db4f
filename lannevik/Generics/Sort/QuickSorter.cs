/*
 * Sorts a key list, optionally together with an object list kept in step, by splitting it into
 * chunks of about a thousand keys, quicksorting each chunk on a RunActionPool, then merging
 * neighbouring chunks with MergeSort.Merge until one is left. The result is copied back into the
 * caller's lists. Every comparison goes through a comparer on object arguments; callers with a
 * typed Comparison<K> are routed through CompareMapper, and Invert flips the sign of each result.
 * The static QuickSort classes are the entry points: each builds a fresh QuickSorter, sets the
 * comparer and an optional progress sink, and calls SortList.
 */
using lannevik.Threads;
using lannevik.Transform;
using System;
using System.Collections.Generic;
using System.Windows;
using lannevik.Interface;

namespace lannevik.Generics.Sort
{
    public class QuickSorter<K, O>
    {
        /// <summary>
        /// Comparison on boxed keys that partition uses for every comparison; its result is
        /// multiplied by invert.
        /// </summary>
        internal Func<object, object, int> comparer { get; set; }

        /// <summary>
        /// Adapts typed_comparer to the object signature: the dynamic casts resolve the boxed
        /// arguments back to K at run time, so typed_comparer must be set before SortList runs.
        /// </summary>
        internal int CompareMapper(object Left, object Right) => typed_comparer((dynamic)Left, (dynamic)Right);

        internal Comparison<K> typed_comparer { get; set; }

        internal List<K> keys_list = null;

        private List<O> objects_list = null;

        internal IMinimalProgress progress = null;

        /// <summary>
        /// 1 for ascending order, -1 to flip every comparison result and reverse the order.
        /// </summary>
        internal int invert = 1;

        internal void SortList(List<O> ObjectList, List<K> KeyList, Func<object, object, int> Comparer, bool Invert)
        {
            objects_list = ObjectList;

            // An empty key list returns before anything is split or copied, leaving ObjectList as
            // it was.
            if (KeyList.Count < 1) return;

            comparer = Comparer;

            invert = 1;
            if (Invert) invert = -1;

            const int MINISORT = 1000;
            // The chunk count is Count/1000 rounded up, and step is each chunk's share; 2500 keys
            // give 3 chunks and a step of 833.
            var minisize = (KeyList.Count + (MINISORT - 1)) / MINISORT;
            var step = KeyList.Count / minisize;

            List<List<K>> sorter = new List<List<K>>();
            List<K> temp_list, result_keys;
            List<List<O>> sorter_objects = new List<List<O>>();

            temp_list = new List<K>();
            sorter.Add(temp_list);

            List<O> object_temp_list = new List<O>();
            sorter_objects.Add(object_temp_list);
            var cou = 0;

            foreach (var key in KeyList)
            {
                temp_list.Add(key);
                cou++;
                // A chunk closes once it holds step+1 items, so 2500 keys split as 834, 834 and
                // 832, while 1000 keys stay in a single chunk.
                if (cou > step)
                {
                    cou = 0;
                    temp_list = new List<K>();
                    sorter.Add(temp_list);
                }
            }

            if (objects_list != null)
            {
                cou = 0;
                // Objects are split with the same step, so object chunk i lines up with key chunk
                // i; this needs ObjectList to be as long as KeyList.
                foreach (var key in objects_list)
                {
                    object_temp_list.Add(key);
                    cou++;
                    if (cou > step)
                    {
                        cou = 0;
                        object_temp_list = new List<O>();
                        sorter_objects.Add(object_temp_list);
                    }
                }

            }
            // One quicksort call per chunk is queued on a pool built with the processor count for
            // both size arguments; each call works only on the chunk lists passed to it.
            var pool_quicksort = new RunActionPool<int, int, List<K>, List<O>>(quicksort, Environment.ProcessorCount, Environment.ProcessorCount);

            cou = 0;
            for (; cou < sorter.Count; cou++)
            {
                keys_list = sorter[cou];
                if (ObjectList != null) objects_list = sorter_objects[cou];
                pool_quicksort.Add(0, keys_list.Count - 1, keys_list, objects_list);
                // Progress counts chunks queued, not chunks sorted.
                progress?.SetProgress(cou, sorter.Count);
            }
            // The merge below needs every chunk sorted, so all pool work must finish first.
            pool_quicksort.WaitAllDone();
            pool_quicksort.Dispose();


            result_keys = new List<K>();
            var result_objects = new List<O>();

            if (ObjectList == null)
            {
                result_keys = sorter[0];

                // Each pass merges neighbours in place. With chunks A B C D E, pass one gives AB
                // CD E, pass two gives ABCD E and pass three gives ABCDE; a single chunk skips
                // merging.
                while (sorter.Count > 1)
                {
                    cou = 0;
                    for (; cou < (sorter.Count - 1); cou++)
                    {
                        // Merge receives the same Comparer and Invert that the chunks were sorted
                        // with.
                        result_keys = MergeSort.Merge(sorter[cou], sorter[cou + 1], Comparer, Invert);
                        sorter[cou] = result_keys;
                        sorter.RemoveAt(cou + 1);
                    }
                }
            }
            else
            {
                result_keys = sorter[0];
                result_objects = sorter_objects[0];
                while (sorter.Count > 1)
                {
                    cou = 0;

                    for (; cou < (sorter.Count - 1); cou++)
                    {
                        // This overload merges the object chunks alongside the keys and returns
                        // them through result_objects, keeping keys and objects paired.
                        result_keys = MergeSort.Merge(sorter[cou], sorter[cou + 1], sorter_objects[cou], sorter_objects[cou + 1], Comparer, Invert, out result_objects);
                        sorter[cou] = result_keys;
                        sorter_objects[cou] = result_objects;
                        sorter.RemoveAt(cou + 1);
                        sorter_objects.RemoveAt(cou + 1);
                    }
                }
            }

            // The results are copied back into the caller's lists, so from the outside the sort
            // happens in place.
            KeyList.Clear();
            foreach (var item in result_keys)
            {
                KeyList.Add(item);
            }
            

            if (ObjectList != null)
            {
                ObjectList.Clear();
                foreach (var item in result_objects)
                {
                    ObjectList.Add(item);
                }
            }
        }

        /// <summary>
        /// Recursive quicksort on the inclusive range top..bottom; the split index j belongs to the
        /// left half, as Hoare partitioning requires.
        /// </summary>
        private void quicksort(int top, int bottom, List<K> Keys, List<O> Objects)
        {
            if (top < bottom)
            {
                var j_result_partition = partition(top, bottom, Keys, Objects);

                quicksort(top, j_result_partition, Keys, Objects);
                quicksort(j_result_partition + 1, bottom, Keys, Objects);
            }
        }

        private int partition(int top, int bottom, List<K> KeysList, List<O> ObjectsList)
        {
            int i, j;
            K pivot;

            // The pivot is the first key of the range.
            pivot = KeysList[top];
            i = top - 1;
            j = bottom + 1;

            while (true)
            {
                j--;

                // j walks down past keys the pivot sorts before; i then walks up past keys the
                // pivot sorts after.
                if (comparer(pivot, KeysList[j]) * invert < 0) continue;

                do
                {
                    i++;
                } while (comparer(pivot, KeysList[i]) * invert > 0);

                // An out-of-place pair is swapped; once i meets or passes j, j is the last index
                // of the left part.
                if (i < j)
                {
                    K tempKey;
                    tempKey = KeysList[i];
                    KeysList[i] = KeysList[j];
                    KeysList[j] = tempKey;

                    // Objects are swapped at the same indices, so each object stays with its key.
                    if (ObjectsList != null)
                    {
                        O tempObject;
                        tempObject = ObjectsList[i];
                        ObjectsList[i] = ObjectsList[j];
                        ObjectsList[j] = tempObject;
                    }
                }
                else
                {
                    return j;
                }
            }
        }

    }

    public static class QuickSort
    {
        /// <summary>
        /// Sorts the keys with an object comparer and reorders HoldingObjects to match; passing
        /// null for HoldingObjects sorts the keys alone.
        /// </summary>
        public static void Sort<K>(List<object> HoldingObjects, List<K> KeysToCompare, Func<object, object, int> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            var sorter = new QuickSorter<K, Object>();
            sorter.progress = Progress;
            sorter.SortList(HoldingObjects, KeysToCompare, Comparer, Invert);
        }

        public static void Sort<K>(List<object> HoldingObjects, List<K> KeysToCompare, Comparison<K> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            var sorter = new QuickSorter<K, Object>();
            // typed_comparer is set before CompareMapper is handed over as the comparer, because
            // CompareMapper calls it.
            sorter.typed_comparer = Comparer;
            sorter.progress = Progress;
            sorter.SortList(HoldingObjects, KeysToCompare, sorter.CompareMapper, Invert);
        }

        public static void SortDynamik<K>(this List<K> ListToSort, Func<object, object, int> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            var sorter = new QuickSorter<K, Object>();
            sorter.progress = Progress;
            sorter.SortList(null, ListToSort, Comparer, Invert);
        }

        public static void SortTyped<K>(this LinkedList<K> ListToSort, Comparison<K> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            // A null list is left alone; otherwise the linked list is copied to a List, sorted,
            // then cleared and refilled in the new order.
            if (ListToSort == null) return;

            var the_list = ListConverter.LinkedListToList(ListToSort);
            SortTyped(the_list, Comparer, Invert, Progress);
            ListToSort.Clear();
            foreach (var item in the_list)
                ListToSort.AddLast(item);
        }

        public static void SortTyped<K>(this List<K> ListToSort, Comparison<K> Comparer, bool Invert = false, IMinimalProgress Progress = null)
        {
            if (ListToSort == null) return;

            // No object list is passed, so O is just Object and carries nothing.
            var sorter = new QuickSorter<K, Object>();
            sorter.typed_comparer = Comparer;
            sorter.progress = Progress;
            sorter.SortList(null, ListToSort, sorter.CompareMapper, Invert);
        }
    }

    public static class QuickSort<K, O>
    {
        public static void Sort(List<O> HoldingObjects, List<K> KeysToCompare, Func<object, object, int> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            var sorter = new QuickSorter<K, O>();
            sorter.progress = Progress;
            sorter.SortList(HoldingObjects, KeysToCompare, Comparer, Invert);
        }

        public static void SortTyped(List<O> HoldingObjects, List<K> KeysToCompare, Comparison<K> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            var sorter = new QuickSorter<K, O>();
            sorter.typed_comparer = Comparer;
            sorter.progress = Progress;
            sorter.SortList(HoldingObjects, KeysToCompare, sorter.CompareMapper, Invert);
        }

        public static void SortDynamik(List<K> ListToSort, Func<object, object, int> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            // Key-only sorts use QuickSorter<K, Object> because no list of O is involved.
            var sorter = new QuickSorter<K, Object>();
            sorter.progress = Progress;
            sorter.SortList(null, ListToSort, Comparer, Invert);
        }

        public static void SortTyped(LinkedList<K> ListToSort, Comparison<K> Comparer, bool Invert)
        {
            // The list is copied into a List, sorted there, then the linked list is cleared and
            // refilled in sorted order.
            var the_list = ListConverter.LinkedListToList(ListToSort);
            SortTyped(the_list, Comparer, Invert);
            ListToSort.Clear();
            foreach (var item in the_list)
                ListToSort.AddLast(item);
        }

        public static void SortTyped(List<K> ListToSort, Comparison<K> Comparer, bool Invert, IMinimalProgress Progress = null)
        {
            var sorter = new QuickSorter<K, Object>();
            sorter.typed_comparer = Comparer;
            sorter.progress = Progress;
            sorter.SortList(null, ListToSort, sorter.CompareMapper, Invert);
        }
    }
}
