/*
 * Sorts arrays, lists, linked lists and list view items with the one comparison stored in each
 * instance. The static overloads build a throwaway instance and hand the work to the instance
 * methods. The sorting itself is done by Array.Sort and List.Sort, which reorder in place and may
 * change the relative order of equal elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace lannevik.Generic.Sort
{
	/// <summary>
	/// Quicksort for various types<typeparam name="T">Can be any type</typeparam>
	/// </summary>
	public class QuickSort<T>
	{
		/// <summary>
		/// Stores the information to the comparison
		/// </summary>
		private Comparison<T> comparer_callback;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Comparer"></param>
		public QuickSort(Comparison<T> Comparer)
		{
			// This comparison is used by every instance sort and is not checked for null here.
			comparer_callback = Comparer;
		}

		/// <summary>
		/// Sort an array of structured data using a passed comparer callback
		/// </summary>
		/// <param name="Data">An array to be sored</param>
		public void SortArray(T[] Data)
		{
			// A null array, or one with fewer than two elements, returns without calling the
			// comparison.
			if (Data == null)
				return;

			if (Data.Length < 2)
				return;

			// sort the data in the array until we reach an ordered set
			Array.Sort<T>(Data, comparer_callback);
		}

		/// <summary>
		/// Sort an array of structured data using a passed comparer callbackBuilt in sorting and usage of reference
		/// </summary>
		/// <param name="Data">An array to be sored</param>
		/// <param name="Comparer"></param>
		public static void SortArray(T[] Data, Comparison<T> Comparer)
		{
			QuickSort<T> qs = new QuickSort<T>(Comparer);
			qs.SortArray(Data);
		}

		/// <param name="Data"></param>
		public void SortList(List<T> Data)
		{
			// There is no null or size guard here, so a null list throws.
			Data.Sort(comparer_callback);
		}

		/// <param name="Data"></param>
		public void SortList(LinkedList<T> Data)
		{
			// A LinkedList has no built-in sort, so its values are copied into a List and sorted
			// there.
			List<T> temp = new List<T> ();
			foreach (T x in Data)
				temp.Add (x);
			
			temp.Sort (comparer_callback);

			// The list is then rebuilt from new nodes in sorted order, so node references taken
			// earlier no longer belong to it.
			Data.Clear ();
			foreach (T x in temp)
				Data.AddLast (x);
		}
		
		/// <summary>
		/// Sort an array of structured data using a passed comparer callbackBuilt in sorting and usage of reference
		/// </summary>
		/// <param name="Data">An array to be sored</param>
		/// <param name="Comparer"></param>
		public static void SortList(List<T> Data, Comparison<T> Comparer)
		{
			// Lists with fewer than two elements return early, but a null list still throws on
			// this Count.
			if (Data.Count < 2)
				return;

			QuickSort<T> qs = new QuickSort<T>(Comparer);
			qs.SortList(Data);
		}

		/// <summary>
		/// Sort an array of structured data using a passed comparer callbackBuilt in sorting and usage of reference
		/// </summary>
		/// <param name="Data">An array to be sored</param>
		/// <param name="Comparer"></param>
		public static void SortList(LinkedList<T> Data, Comparison<T> Comparer)
		{
			QuickSort<T> qs = new QuickSort<T>(Comparer);
			qs.SortList(Data);
		}

		public void SortListViewItems (ListView.ListViewItemCollection Items)
		{
			// The items are copied out into a T array, sorted, and put back as a new range after
			// the collection is cleared.
			T[] ary = new T[Items.Count];
			Items.CopyTo (ary, 0);

			Array.Sort<T> (ary, comparer_callback);

			Items.Clear ();

			// cast here is safe..  jsut means you can sort lists as well as items..  
			// but only list view items will be pased to this class 
			Items.AddRange (ary as ListViewItem[]);
		}
	}
}
