using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	/// <summary>
	/// Which value a click on a column header sorts by: the cell values of that column, or the row
	/// objects themselves through the column's SortComparer.
	/// </summary>
	public enum UsedValueOnSort
	{
		Subitem,
		Item
	}

	/// <summary>
	/// One column of a SelectionList. Name is the field or property of the row object shown in
	/// the column. Width is sample text the column must fit, or a pixel width such as "80px".
	/// </summary>
	public class SelectionListColumnItem
	{
		/// <summary>
		/// Direction of the next sort by this column; flipped after every sort.
		/// </summary>
		internal bool sort_invertation;

		public SelectionListColumnItem()
		{
			Visible = true;
			Width = "";
		}

		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Name { get; set; }

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Text { get; set; }

		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Width { get; set; }

		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		public bool Visible { get; set; }

		/// <summary>
		/// The cell text is a key into SelectionList.Images; the image is drawn instead of it.
		/// </summary>
		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool ShowItemsAsImage { get; set; }

		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool UseLanguage { get; set; }

		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string LanguagePrefix { get; set; }

		/// <summary>
		/// Format string handed to the value's ToString(string), e.g. "dd.MM.yyyy" or "#,##0".
		/// </summary>
		[Category("Design")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Format { get; set; }

		/// <summary>
		/// Header image, drawn beside the header text.
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image Image { get; set; }

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlignment { get; set; }

		[Category("Appearance")]
		[DefaultValue(null)]
		public Font Font { get; set; }

		[DefaultValue(UsedValueOnSort.Subitem)]
		public UsedValueOnSort UsedValueOnSort { get; set; }

		private Func<object, object, int> sort_comparer;

		/// <summary>
		/// Compares two cell values (or row objects, see UsedValueOnSort). Unset, the values are
		/// compared themselves (strings, numbers, dates: IComparable), nulls first.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<object, object, int> SortComparer
		{
			get { return sort_comparer ?? Comparer.Default.Compare; }
			set { sort_comparer = value; }
		}

		/// <summary>
		/// Turns a cell value into its text; overrides Format.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<object, object> ToText { get; set; }
	}

	public class SelectionListColumnItemCollection : CollectionBase
	{
		private SelectionList owner;

		public SelectionListColumnItemCollection(SelectionList Owner)
		{
			owner = Owner;
		}

		/// <summary>
		/// Set once the list has built its columns. AutosizeColumn keeps its value from then on.
		/// </summary>
		[Browsable(false)]
		public bool Locked { get; set; }

		public SelectionListColumnItem this[int Index]
		{
			get
			{
				return (SelectionListColumnItem)List[Index];
			}
		}

		public int Add(SelectionListColumnItem Item)
		{
			return List.Add(Item);
		}

		public void Remove(SelectionListColumnItem Item)
		{
			List.Remove(Item);
		}

		public void Insert(int Index, SelectionListColumnItem Item)
		{
			List.Insert(Index, Item);
		}

		public int IndexOf(SelectionListColumnItem Item)
		{
			return List.IndexOf(Item);
		}

		public bool Contains(SelectionListColumnItem Item)
		{
			return List.Contains(Item);
		}

		/// <summary>
		/// Maps the index of a shown column to the index of its column item, skipping hidden
		/// items. With items A, B (hidden), C, shown column 1 is item 2.
		/// </summary>
		public int MapActiveColumn(int Column)
		{
			int visible = -1;

			for (int i = 0; i < Count; i++)
			{
				if (this[i].Visible)
				{
					visible++;
				}
				if (visible == Column)
				{
					return i;
				}
			}
			return Column;
		}
	}

	/// <summary>
	/// A row found in a SelectionList: its position, its ListViewItem (null for a row of a
	/// GiantSelectionList never drawn) and its object.
	/// </summary>
	public class SelectionListItem<T>
	{
		public int Index;
		public ListViewItem ListViewItem;
		public T Tag;

		public SelectionListItem(int Index, ListViewItem ListViewItem, T Tag)
		{
			this.Index = Index;
			this.ListViewItem = ListViewItem;
			this.Tag = Tag;
		}
	}
}
