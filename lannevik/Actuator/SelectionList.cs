/*
 * Shows arbitrary objects as rows of an owner-drawn details list, with one column per configured
 * column item whose Name is read from each object through Fields.GetFieldValue. CreateListViewItem
 * turns an object into a row: the object goes in the row Tag, each raw field value goes in its
 * subitem Tag, and formatted or translated text is what gets shown. Sorting, searching and
 * filtering all work on those tags and texts. Prepare builds the headers the first time the
 * control becomes visible at runtime, and then locks the column items; width handlers let one
 * autosize column fill the remaining width. Most public members re-enter themselves through Invoke
 * when called off the UI thread, and in VirtualMode several accessors read data_cache instead of
 * Items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using lannevik.Basic;
using lannevik.Basic.Colors;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Generics;
using lannevik.Generics.Sort;
using lannevik.Interface;
using lannevik.Threads;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Xml;
using Microsoft.CSharp;

namespace lannevik.Actuator
{
	using Text = lannevik.Types.Text;

	[Serializable]
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
	public partial class SelectionList : PatchedListView, LanguageInterface, PersistenceInterface
	{
		/// <summary>
		/// Snapshot written and read by PersistenceData: one width per column header, in header
		/// order.
		/// </summary>
		private class PersistenceValues
		{
			public List<int> ColumnsWidth = new List<int>();
			
		}

		/// <summary>
		/// One row as the filter sees it: the row itself and whether the last filter run left it
		/// shown.
		/// </summary>
		protected class FilterCacheItem
		{
			public bool show;
			public GiantSelectionList.GiantSelectionListItemCacheItem giant_cache_item;
			public ListViewItem list_view_item;

			public FilterCacheItem(bool Show, ListViewItem Item)
			{
				show = Show;
				list_view_item = Item;
			}

			/// <summary>
			/// Takes the ListViewItem out of the cache entry, so list_view_item is set by both
			/// constructors.
			/// </summary>
			public FilterCacheItem(bool Show, GiantSelectionList.GiantSelectionListItemCacheItem Item)
			{
				show = Show;
				giant_cache_item = Item;
				list_view_item = Item.ListViewItem;
			}
		}	

		/// <summary>
		/// One parsed filter term from FilterUpdate: a plain Contains text, or a field name, a
		/// value and an inversion flag for a Match term.
		/// </summary>
		internal struct FilterValue
		{
			internal FilterValueType type;
			internal Text fieldname;
			internal Text value;
			internal bool invert;
			internal FieldIdentifiers.Identifier identifier;
		}

		internal enum FilterValueType
		{
			Contains,
			Match,
			RegularExpression
		}

		/// <summary>
		/// Suffix added to a cell text to look up the image used while the row is selected;
		/// DrawSubItem falls back to the plain text key when no such image exists.
		/// </summary>
		protected static new string invertation_mark = "Invers";
		
		/// <summary>
		/// Set only once Prepare has found the parent form, so both Prepare and the VisibleChanged
		/// handler run their setup one time only.
		/// </summary>
		private bool loaded;
		protected SelectionListColumnItemCollection column_items;
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(128)]
		public int Opacity {get;set;} = 128;
		/// <summary>
		/// -1 or any out-of-range value is turned into the last column by listViewList_SizeChanged
		/// the next time widths are distributed.
		/// </summary>
		private int autosize_column = -1;
		/// <summary>
		/// Index of the last selected row. It is not reset when the user clears the selection, so
		/// FilterUpdate and PrepareSelected can restore it later.
		/// </summary>
		protected int selected = -1;
		/// <summary>
		/// Stays empty until the first FilterUpdate call. After that it holds every row known to
		/// the filter, including hidden ones. Clear and ForceUpdate empty it again.
		/// </summary>
		protected List<FilterCacheItem> filter_cache = new List<FilterCacheItem>();
		/// <summary>
		/// Row store read in VirtualMode in place of Items; the getters and setters below branch on
		/// VirtualMode to choose between the two.
		/// </summary>
		protected xList<GiantSelectionList.GiantSelectionListItemCacheItem> data_cache = new xList<GiantSelectionList.GiantSelectionListItemCacheItem>();
		protected int top_item;
		protected int bottom_item;
		/// <summary>
		/// Filter terms of the previous run; FilterUpdate compares them with the new terms to skip
		/// or narrow a run.
		/// </summary>
		protected List<Text> last_values = new List<Text>();
		protected FieldIdentifiers last_field_identifiers;
		/// <summary>
		/// Counter raised around the control's own selection and item changes; while it is
		/// non-zero, listViewList_SelectedIndexChanged neither records the index nor raises
		/// SelectionChanged.
		/// </summary>
		protected int eve;
		private int ascending = 1;
		/// <summary>
		/// Prefix for header translation keys when LanguagePrefix is empty. Prepare sets it to the
		/// control's Name.
		/// </summary>
		private string name = "";
		private string language_prefix = "";
		/// <summary>
		/// Binary semaphore shared by CreateListViewItem, the private Update and RemoveAt, so row
		/// creation, row rewriting and removal do not interleave.
		/// </summary>
		private Semaphore sema = new Semaphore(1, 1);
		/// <summary>
		/// Holds header images under the keys "column" plus the column item index, as added by
		/// Prepare.
		/// </summary>
		private ImageList column_items_image_list = new ImageList();
		private Pen colum_line_pen = new Pen(ColorsConst.RegularBorderColor);
		private xDictionary<string, Image> images = new xDictionary<string, Image>();
		private Form parent_form;
		/// <summary>
		/// Font size captured in the constructor. SelectionList_FontChanged scales its padding by
		/// the ratio of the current size to this one.
		/// </summary>
		private float designtime_fontsize;

		public ContextMenuStrip ItemsContextMenu;

		/// <summary>
		/// In VirtualMode the style comes from data_cache without marshalling; otherwise it comes
		/// from the row's Font, read on the UI thread.
		/// </summary>
		public FontStyle GetFontStyle(int Index)
		{
			object ret;

			if (!VirtualMode)
			{
				if (InvokeRequired)
				{
					ret = GenericInvoker.GenericFunctionInvoker<int, FontStyle>(this, nameof(GetFontStyle), Index);
				}
				else
				{
					ret = Items[Index].Font.Style;
				}
			}
			else
			{
				ret = data_cache[Index].FontStyle;
			}
			return (FontStyle)ret;
		}

		/// <summary>
		/// Builds a new Font from the row's current one with the given style. In VirtualMode the
		/// style is stored in the cache and also applied to the cached ListViewItem when it has
		/// already been created.
		/// </summary>
		public void SetFontStyle(int Index, FontStyle FontStyle)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<int, FontStyle>(SetFontStyle), Index, FontStyle);
			}
			else
			{
				Font font;
				if (!VirtualMode)
				{
					font = Items[Index].Font;
					font = new Font(font, FontStyle);
					Items[Index].Font = font;
				}
				else
				{
					data_cache[Index].FontStyle = FontStyle;

					if (data_cache[Index].ListViewItem != null)
					{
						font = data_cache[Index].ListViewItem.Font;
						font = new Font(font, FontStyle);
						data_cache[Index].ListViewItem.Font = font;
						data_cache[Index].FontStyle = FontStyle;
					}
				}
			}
		}

		/// <summary>
		/// Finds the row by Find&lt;T&gt;, so only Items is searched and rows are matched with
		/// Equals on their Tag.
		/// </summary>
		public void SetFontStyle<T>(T Item, FontStyle FontStyle)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<T, FontStyle>(SetFontStyle), Item, FontStyle);
			}
			else
			{
				var index = Find(Item);
				ListViewItem lvi = Items[index];
				lvi.Font = new Font(lvi.Font, FontStyle);
			}
		}

		/// <summary>
		/// The getter saves the current header widths. The setter assigns them back by position, so
		/// the stored list needs at least as many entries as there are headers.
		/// </summary>
		public XmlNode PersistenceData
		{
			get
			{
				int i;

				var ret = new PersistenceValues();

				for (i = 0; i < Columns.Count; i++)
				{
					ret.ColumnsWidth.Add(Columns[i].Width);
				}
				return new XmlNode(null, ret, true);
			}
			set
			{
				int i;

				var pv = value.ToInstance<PersistenceValues>();

				for (i = 0; i < Columns.Count; i++)
				{
					Columns[i].Width = pv.ColumnsWidth[i];
				}
			}
		}

		/// <summary>
		/// At design time the constructor returns after the basic view setup, so no drawing, sizing
		/// or selection handlers are attached and designtime_fontsize stays 0.
		/// </summary>
		public SelectionList()
		{
			OwnerDraw = true;
			column_items = new SelectionListColumnItemCollection(this);
			View = View.Details;
			MultiSelect = false;

			Columns.Clear();

			if (Setting.Designtime)
			{
				return;
			}

			AutosizeColumn = -1;
			Opacity = 128;

			VisibleChanged += new EventHandler(SelectionList_VisibleChanged);
			DrawItem += new DrawListViewItemEventHandler(listViewList_DrawItem);
			DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(listViewList_DrawColumnHeader);
			DrawSubItem += new DrawListViewSubItemEventHandler(listViewList_DrawSubItem);
			Enter += new EventHandler(SelectionList_Enter);
			Leave += new EventHandler(SelectionList_Leave);
			SizeChanged += new EventHandler(listViewList_SizeChanged);
			base.ColumnClick += new ColumnClickEventHandler(listViewList_ColumnClick);
			SelectedIndexChanged += new EventHandler(listViewList_SelectedIndexChanged);

			// Captured before any later font change. Example: a start size of 9 and a new size of
			// 13.5 make FontChanged use 1.5 times the scaled padding.
			designtime_fontsize = Font.Size;

			FontChanged += new EventHandler(SelectionList_FontChanged);
		}

		/// <summary>
		/// Prepare returns without setting loaded while FindForm finds no form, so the setup is
		/// tried again on the next visibility change.
		/// </summary>
		private void SelectionList_VisibleChanged(object sender, EventArgs e)
		{
			if (!loaded && Setting.Runtime)
			{
				Prepare();
				PrepareSelected();
			}
			Invalidate(true);
		}

		/// <summary>
		/// Without VirtualMode, selects row 0 when nothing is selected and gives the selected row
		/// focus. In VirtualMode it re-applies the stored index and scrolls to it; the Selected
		/// setter ignores -1.
		/// </summary>
		private void PrepareSelected()
		{
			if (!VirtualMode)
			{
				if (SelectedItems.Count == 0 && Items.Count > 0)
				{
					Selected = 0;
				}
				if (SelectedItems.Count == 0)
				{
					return;
				}
				SelectedItems[0].Focused = true;
			}
			else
			{
				Selected = selected;
				ScrollIntoView(selected);
			}
		}

		/// <summary>
		/// Redraws the selected row's focus rectangle straight away through the DrawItem handler,
		/// with a fresh Graphics, when the control gains focus.
		/// </summary>
		private void SelectionList_Enter(object sender, EventArgs e)
		{
			if (!VirtualMode)
			{
				if (SelectedItems.Count == 0)
				{
					return;
				}
				ListViewItem lvi = SelectedItems[0];
				var da = new DrawListViewItemEventArgs(CreateGraphics(), lvi, lvi.Bounds, lvi.Index, ListViewItemStates.Default);
				listViewList_DrawItem(sender, da);
			}
			else
			{
				if(SelectedIndices.Count == 0)
				{
					return;
				}
				var lvi = data_cache[SelectedIndices[0]].ListViewItem;
				var da = new DrawListViewItemEventArgs(CreateGraphics(), lvi, lvi.Bounds, lvi.Index, ListViewItemStates.Default);
				listViewList_DrawItem(sender, da);
			}
		}

		/// <summary>
		/// Same redraw as on Enter, so the focus rectangle follows the focus change at once.
		/// </summary>
		private void SelectionList_Leave(object sender, EventArgs e)
		{
			if (!VirtualMode)
			{
				if (SelectedItems.Count == 0)
				{
					return;
				}
				var lvi = SelectedItems[0];
				var da = new DrawListViewItemEventArgs(CreateGraphics(), lvi, lvi.Bounds, lvi.Index, ListViewItemStates.Default);
				listViewList_DrawItem(sender, da);
			}
			else
			{
				if (SelectedIndices.Count == 0)
				{
					return;
				}
				var lvi = data_cache[SelectedIndices[0]].ListViewItem;
				var da = new DrawListViewItemEventArgs(CreateGraphics(), lvi, lvi.Bounds, lvi.Index, ListViewItemStates.Default);
				listViewList_DrawItem(sender, da);
			}
		}

		/// <summary>
		/// Measures the header text in the width left after the header image, places the image and
		/// the text by the column's TextAlign, cuts the text to the characters that fit, and draws
		/// a separator at the right edge. Example, centred: X 100, width 200, image 16, text 50
		/// gives width 67, image at 200 - 33 = 167 and text at 183.
		/// </summary>
		private void listViewList_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			var gfx = CreateGraphics();
			int right;
			int left = 0;
			int width;
			int i, col, wrap, max_chars;
			string Text;
			StringFormat sf;
			ColumnHeader column;
			Image image = null;

			i = 0;
			col = 0;
			column = Columns[e.ColumnIndex];
			Text = e.Header.Text;
			sf = new StringFormat(StringFormatFlags.NoWrap);
			sf.Alignment = StringAlignment.Near;
			if (column.ImageKey.IsNotEmpty())
			{
				image = column_items_image_list.Images[column.ImageKey];
				col = image.Width;
			}

			// The text may use only the header width minus the image width; max_chars receives how
			// many characters fit on one line.
			var sf1 = new SizeF(e.Bounds.Width - col, e.Bounds.Height);
			var sf2 = gfx.MeasureString(Text, Font, sf1, sf, out max_chars, out wrap);
			width = (int)sf2.Width + 1 + col;

			switch (column.TextAlign)
			{
				case HorizontalAlignment.Center:
					i = e.Bounds.X + e.Bounds.Width / 2;
					if (col != 0)
					{
						i = i - width / 2;
						left = i + col;
					}
					else
					{
						left = i - width / 2;
					}
					break;

				case HorizontalAlignment.Left:
				default:
					i = e.Bounds.X;
					left = e.Bounds.X;
					if (col != 0)
					{
						left = left + col;
					}
					break;

				// Right alignment puts the image block flush right and starts the text one
				// text-width before the right edge.
				case HorizontalAlignment.Right:
					i = e.Bounds.X + e.Bounds.Width - width;
					left = e.Bounds.X + (e.Bounds.Width - (int)sf2.Width);
					break;
			}

			if (col != 0)
			{
				e.Graphics.DrawImage(image, i, e.Bounds.Y);
			}

			if (Text.IsNotEmpty())
			{
				// Keeps only the characters that MeasureString reported as fitting, so a long
				// title is cut instead of wrapped.
				Text = e.Header.Text.Substring(0, max_chars);
				e.Graphics.DrawString(Text, Font, Brushes.Black, left, e.Bounds.Y, sf);
			}

			right = e.Bounds.X + e.Bounds.Width - 1;
			// Vertical line at the last pixel of the header, drawn the full height in
			// colum_line_pen.
			e.Graphics.DrawLine(colum_line_pen, right, 0, right, e.Bounds.Height);
		}

		/// <summary>
		/// Draws only the focus rectangle; all cell content comes from listViewList_DrawSubItem.
		/// Exceptions here are swallowed.
		/// </summary>
		private void listViewList_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			try
			{
				if (e.Item != null)
					e.DrawFocusRectangle();
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// A selected row is drawn inverted: its ForeColor becomes the background and the highlight
		/// colour the text. When the control is not focused, both backgrounds go through
		/// ColorAction.Opacity with the Opacity property. Image columns draw the picture from
		/// Images keyed by the cell text.
		/// </summary>
		private void listViewList_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			e.DrawBackground();
			Graphics gfx = e.Graphics;
			Brush bg, fg;
			ListViewItem lvi = e.Item;
			if (Focused)
			{
				if (lvi.Selected)
				{
					fg = new SolidBrush(ColorsConst.HighlightTextColor);
					bg = new SolidBrush(lvi.ForeColor);
				}
				else
				{
					fg = new SolidBrush(lvi.ForeColor);
					bg = new SolidBrush(ColorsConst.RegularBackColor);
				}
			}
			else
			{
				if (lvi.Selected)
				{
					fg = new SolidBrush(ColorsConst.HighlightTextColor);
					bg = new SolidBrush(ColorAction.Opacity(lvi.ForeColor, Opacity));
				}
				else
				{
					fg = new SolidBrush(lvi.ForeColor);
					bg = new SolidBrush(ColorAction.Opacity(ColorsConst.RegularBackColor, Opacity));
				}
			}
			gfx.FillRectangle(bg, e.Bounds);
			Rectangle r = e.Bounds;
			// Text starts 2 pixels below the cell top; the background still fills the full bounds.
			r.Y = r.Y + 2;
			ListViewItem.ListViewSubItem subItem = lvi.SubItems[e.ColumnIndex];
			// e.ColumnIndex counts visible headers, so it is mapped to the column item index
			// before reading ShowItemsAsImage.
			if (column_items[column_items.MapActiveColumn(e.ColumnIndex)].ShowItemsAsImage)
			{
				Image bmp;
				if (Selected >= 0 && lvi.Selected)
				{
					bmp = images[subItem.Text + invertation_mark];
					if (bmp == null)
					{
						bmp = images[subItem.Text];
					}
				}
				else
				{
					bmp = images[subItem.Text];
				}
				if (bmp != null)
				{
					// Square image the height of the row, centred horizontally in the cell.
					var bmpr = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
					bmpr.X = e.Bounds.Left + ((e.Bounds.Width / 2) - (e.Bounds.Height / 2));
					e.Graphics.DrawImage(bmp, bmpr);
				}
			}
			else
			{
				StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);

				switch (Columns[e.ColumnIndex].TextAlign)
				{
					case HorizontalAlignment.Center:
						sf.Alignment = StringAlignment.Center;
						break;

					case HorizontalAlignment.Left:
					default:
						sf.Alignment = StringAlignment.Near;
						break;

					case HorizontalAlignment.Right:
						sf.Alignment = StringAlignment.Far;
						break;
				}

				e.Graphics.DrawString(subItem.Text, lvi.Font, fg, r, sf);
			}
		}

		/// <summary>
		/// Recomputes header widths after a font change. A Width ending in "px" is a fixed pixel
		/// count plus half the padding; any other Width is sample text, and the width is
		/// GenericMajorMinor.Major of the measured header and sample widths, each plus the padding.
		/// Afterwards the autosize column is refitted.
		/// </summary>
		private void SelectionList_FontChanged(object sender, EventArgs e)
		{
			if (Setting.Designtime)
			{
				return;
			}

			int i, w, w1, w2, padding, padding_half;
			string str;
			ColumnHeader ch = null;
			Font font = Font;

			w = 0;
			ch = null;

			// Example: a scaled base of 10 with the font doubled gives padding 20 and half padding
			// 10, so a Width of "120px" becomes 130.
			padding = (int)(Font.Size / designtime_fontsize * ScreenSacling.ScaleByScreenX(10));
			padding_half = padding / 2;

			for (i = 0; i < column_items.Count; i++)
			{
				if (i < Columns.Count)
				{
					ch = Columns[i];
					str = ch.Text;

					// Example: Width "120px" leaves "120" after removing the last two characters.
					if (column_items[i].Width.Righttext(2) == "px")
					{
						w2 = TransformString.StringToInt32(column_items[i].Width.Lefttext(column_items[i].Width.Length - 2)) + padding_half;
						ch.Width = w2;
					}
					else
					{
						w1 = TextRenderer.MeasureText(str, font).Width + padding_half;
						w2 = TextRenderer.MeasureText(column_items[i].Width, font).Width + padding_half;
						ch.Width = Generics.GenericMajorMinor.Major(w1 + padding, w2 + padding);
					}

					if (i != autosize_column)
						w += ch.Width;
				}

			}
			// Called with null arguments only to hand the remaining width to the autosize column.
			listViewList_SizeChanged(null, null);
		}

		/// <summary>
		/// Runs once at runtime, and only after the control is on a form. It paints the form's
		/// language, then rebuilds the headers from the visible column items with translated text,
		/// images and widths, fits the autosize column, and locks column_items so AutosizeColumn
		/// can no longer change.
		/// </summary>
		public void Prepare()
		{
			if (Setting.Designtime || loaded)
			{
				return;
			}

			if (parent_form == null)
			{
				parent_form = FindForm();
				if (parent_form == null)
				{
					return;
				}
				Language.Paint(parent_form, this);
				loaded = true;
			}

			int i;
			int w = 0;
			int w1, w2, padding;
			string str;
			ColumnHeader ch = null;
			// Only the second assignment counts, so header keys use the control's own Name.
			name = parent_form.Name;
			name = Name;
			CreateGraphics().PageUnit = GraphicsUnit.Pixel;
			Font font = Font;
			Columns.Clear();

			AutoResizeColumns(ColumnHeaderAutoResizeStyle.None);

			// Padding here is the screen-scaled 10 only; font scaling is added later, in
			// SelectionList_FontChanged.
			padding = ScreenSacling.ScaleByScreenX(10);

			for (i = 0; i < column_items.Count; i++)
			{
				if (column_items[i].Visible)
				{
					// "~" is the untranslated marker, so at design time the header falls back to
					// the column item's Text.
					str = "~";
					try
					{
						if (Setting.Runtime)
						{
							// The header key is LanguagePrefix or the control Name, then "." and
							// the column name. A result starting with "~", or the key itself (no
							// entry), counts as untranslated and falls back to the column Text.
							if (language_prefix.IsEmpty())
							{
								str = Language.Translate[name + "." + column_items[i].Name];
							}
							else
							{
								str = Language.Translate[language_prefix + "." + column_items[i].Name];
							}
						}

						if (str[0] == '~' || str == (language_prefix.IsEmpty() ? name : language_prefix) + "." + column_items[i].Name)
						{
							if (column_items[i].Text.IsNotEmpty())
							{
								str = column_items[i].Text;
							}
							else
							{
								str = "";
							}
						}
					}
					catch (Exception)
					{ }

					ch = Columns.Add(str);
					ch.TextAlign = column_items[i].TextAlignment;

					if (column_items[i].Image.IsNotEmpty())
					{
						// The key uses the column item index, not the header position, and matches
						// what DrawColumnHeader reads through ImageKey.
						column_items_image_list.Images.Add("column" + i.ToString(), (Image)column_items[i].Image);
						ch.ImageKey = "column" + i.ToString();
					}

					// Same width rule as SelectionList_FontChanged but without the half padding:
					// "px" is an exact width, anything else is sample text measured in the current
					// font.
					if (column_items[i].Width.Righttext(2) == "px")
					{
						w2 = TransformString.StringToInt32(column_items[i].Width.Lefttext(column_items[i].Width.Length - 2));
						ch.Width = w2;
					}
					else
					{
						w1 = TextRenderer.MeasureText(str, font).Width;
						w2 = TextRenderer.MeasureText(column_items[i].Width, font).Width;
						ch.Width = GenericMajorMinor.Major(w1 + padding, w2 + padding);
					}

					if (i != autosize_column)
						w += ch.Width;
				}
			}
			listViewList_SizeChanged(null, null);
			// Locking after the headers exist makes AutosizeColumn's setter ignore later
			// assignments.
			column_items.Locked = true;
		}

		/// <summary>
		/// Returns the row objects in display order. Without VirtualMode this is Items, so rows
		/// hidden by a filter are left out; in VirtualMode it is the whole data_cache. Every Tag
		/// must be a T or the cast throws.
		/// </summary>
		public List<T> Result<T>() where T : new()
		{
			List<T> ret = new List<T>();

			if (!VirtualMode)
			{
				foreach (ListViewItem item in Items)
				{
					ret.Add((T)item.Tag);
				}
			}
			else
			{
				foreach (var item in (List<GiantSelectionList.GiantSelectionListItemCacheItem>)data_cache)
				{
					ret.Add((T)item.Tag);
				}
			}
			return ret;
		}

		/// <summary>
		/// Any failure, such as an index out of range, is swallowed and gives null.
		/// </summary>
		public object this[int Index]
		{
			get
			{
				try
				{
					if (!VirtualMode)
					{
						return Items[Index].Tag;
					}
					else
					{
						return data_cache[Index].Tag;
					}
				}
				catch (Exception)
				{ }
				return null;
			}
		}

		/// <summary>
		/// Returns null when nothing is selected; in VirtualMode it can also be null when the cache
		/// entry has no ListViewItem yet.
		/// </summary>
		public ListViewItem SelectedListViewItem
		{
			get
			{
				int i = Selected;
				if (i == -1)
				{
					return null;
				}

				if (!VirtualMode)
				{
					return Items[i];
				}
				else
				{
					return data_cache[i].ListViewItem;
				}
			}
		}

		/// <summary>
		/// Compares Tags by reference (==), unlike Find&lt;T&gt;, which uses Equals; only the first
		/// match is scrolled into view.
		/// </summary>
		public void ScrollIntoView(object Item)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<object>(ScrollIntoView), Item);
			}
			else
			{
				if (!VirtualMode)
				{
					for (int i = 0; i < Items.Count; i++)
					{
						if (Items[i].Tag == Item)
						{
							EnsureVisible(i);
							break;
						}
					}
				}
				else
				{
					for (int i = 0; i < data_cache.Count; i++)
					{
						if (data_cache[i].Tag == Item)
						{
							EnsureVisible(i);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Indexes outside 0 to Items.Count - 1 are ignored.
		/// </summary>
		public void ScrollIntoView(int Index)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<int>(ScrollIntoView), Index);
			}
			else
			{
				if (Index >= 0 && Index < Items.Count)
				{
					EnsureVisible(Index);
				}
			}
		}

		/// <summary>
		/// Swaps the selected row with the one above it and keeps it selected; nothing happens when
		/// the selection is 0 or -1. Without VirtualMode the row is removed and reinserted inside
		/// Begin/EndUpdate; in VirtualMode the two data_cache entries are swapped and the list
		/// repainted.
		/// </summary>
		public void MoveUp()
		{
			int i = Selected;
			if (i < 1)
			{
				return;
			}

			if (!VirtualMode)
			{
				BeginUpdate();
				ListViewItem item = Items[i];
				Items.RemoveAt(i);
				i--;
				Items.Insert(i, item);
				EndUpdate();
				Selected = i;
			}
			else
			{
				var da = data_cache[i - 1];
				data_cache[i - 1] = data_cache[i];
				data_cache[i] = da;
				Invalidate();
				Focus();
				Selected = i - 1;
			}
		}

		/// <summary>
		/// Moves the row below the selection up one place, which moves the selected row down.
		/// Example: selection 2 moves row 3 to index 2, and the selection becomes 3.
		/// </summary>
		public void MoveDown()
		{
			int i = Selected;
			if (i < 0 || i >= Items.Count - 1)
			{
				return;
			}

			i = i + 1;
			if (!VirtualMode)
			{
				BeginUpdate();
				ListViewItem item = Items[i];
				Items.RemoveAt(i);
				i--;
				Items.Insert(i, item);
				EndUpdate();
				i++;
				Selected = i;
			}
			else
			{
				var da = data_cache[i - 1];
				data_cache[i - 1] = data_cache[i];
				data_cache[i] = da;
				Invalidate();
				Focus();
				Selected = i;
			}
		}

		/// <summary>
		/// Stores the requested direction before sorting by cell values. Because the sort toggles
		/// sort_invertation afterwards, the stored flag ends as the opposite of Invert.
		/// </summary>
		public void SortByColumn(int Column, bool Invert)
		{
			var column = column_items.MapActiveColumn(Column);
			column_items[Column].sort_invertation = Invert;
			SortByColumnTag<object>(Column, column_items[column].SortComparer);
		}

		/// <summary>
		/// Sorts by the cell values when the column's UsedValueOnSort is Subitem, otherwise by the
		/// row objects, always with that column's SortComparer. Each sort toggles the direction, so
		/// repeated header clicks alternate it.
		/// </summary>
		public void SortByColumn(int Column)
		{
			var column = column_items.MapActiveColumn(Column);
			if (column_items[column].UsedValueOnSort == UsedValueOnSort.Subitem)
			{
				SortByColumnTag<object>(Column, column_items[column].SortComparer);
			}
			else
			{
				SortByItem<object>(Column, column_items[column].SortComparer);
			}
		}

		/// <summary>
		/// Copies the rows and their keys (the cell Tags of Column) into parallel lists for
		/// QuickSort, then refills Items in the resulting order of lista_pos. A comparer that
		/// throws is retried with GenericComparers.Compare; if that throws too, the rows are
		/// re-added as lista_pos then stands.
		/// </summary>
		public virtual void SortByColumnTag<T>(int Column, Func<object, object, int> Comparator)
		{
			BeginUpdate();

			var registro_pos = new List<T>();
			List<ListViewItem> lista_pos = Items.CollectionToList<ListViewItem>();

			foreach (var item in lista_pos)
			{
				registro_pos.Add((T)item.SubItems[Column].Tag);
			}

			try
			{
				QuickSort<T, ListViewItem>.Sort(lista_pos, registro_pos, Comparator, column_items[Column].sort_invertation, null);
			}
			catch (Exception)
			{
				try
				{
					QuickSort<T, ListViewItem>.Sort(lista_pos, registro_pos, new Func<object, object, int>(GenericComparers.Compare), column_items[Column].sort_invertation, null);
				}
				catch (Exception)
				{ }
			}

			Items.Clear();
			Items.AddRange(lista_pos.ToArray());

			column_items[Column].sort_invertation = !column_items[Column].sort_invertation;
			EndUpdate();
		}

		/// <summary>
		/// Like SortByColumnTag but with a typed Comparison and no fallback; an exception from the
		/// comparer leaves this method.
		/// </summary>
		public void SortByColumnTagTyped<T>(int Column, Comparison<T> Comparer)
		{
			BeginUpdate();

			var registro_pos = new List<T>();
			List<ListViewItem> lista_pos = Items.CollectionToList<ListViewItem>();

			foreach (var item in lista_pos)
			{
				registro_pos.Add((T)item.SubItems[Column].Tag);
			}

			QuickSort<T, ListViewItem>.SortTyped(lista_pos, registro_pos, Comparer, column_items[Column].sort_invertation, null);

			Items.Clear();
			Items.AddRange(lista_pos.ToArray());

			column_items[Column].sort_invertation = !column_items[Column].sort_invertation;
			EndUpdate();
		}

		/// <summary>
		/// Same flow as SortByColumnTag, but the keys are the row objects from the row Tag.
		/// </summary>
		public virtual void SortByItem<T>(int Column, Func<object, object, int> Comparator)
		{
			BeginUpdate();

			var registro_pos = new List<T>();
			List<ListViewItem> lista_pos = Items.CollectionToList<ListViewItem>();

			foreach (var item in lista_pos)
			{
				registro_pos.Add((T)item.Tag);
			}

			try
			{
				QuickSort<T, ListViewItem>.Sort(lista_pos, registro_pos, Comparator, column_items[Column].sort_invertation, null);
			}
			catch (Exception)
			{
				try
				{
					QuickSort<T, ListViewItem>.Sort(lista_pos, registro_pos, new Func<object, object, int>(GenericComparers.Compare), column_items[Column].sort_invertation, null);
				}
				catch (Exception)
				{ }
			}

			Items.Clear();
			Items.AddRange(lista_pos.ToArray());

			column_items[Column].sort_invertation = !column_items[Column].sort_invertation;
			EndUpdate();
		}

		public event EventHandler SelectionChanged;

		/// <summary>
		/// Ignored while eve is raised. Otherwise it records the first selected index, keeping the
		/// old one when the selection became empty, and raises SelectionChanged.
		/// </summary>
		private void listViewList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (eve != 0)
			{
				return;
			}

			if (SelectedIndices.Count != 0)
			{
				selected = SelectedIndices[0];
			}

			if (SelectionChanged != null)
			{
				SelectionChanged(sender, e);
			}
		}

		/// <summary>
		/// Empties filter_cache so FilterUpdate rebuilds it from the rows now in Items, then
		/// reapplies the last terms with Forced set, so the run is never skipped.
		/// </summary>
		public virtual void ForceUpdate()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(ForceUpdate));
			}
			else
			{
				filter_cache.Clear();
				FilterUpdate(last_values, last_field_identifiers, true);
			}
		}

		public event SelectedItemEventHandler RightClick;

		public new event EventHandler<ColumnClickEventArgs> ColumnClick;

		/// <summary>
		/// A subscriber to this class's ColumnClick event replaces the default SortByColumn.
		/// </summary>
		private void listViewList_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			BeginUpdate();
			if (ColumnClick != null)
			{
				ColumnClick(sender, e);
			}
			else
			{
				SortByColumn(e.Column);
			}
			EndUpdate();
		}

		/// <summary>
		/// Gives the autosize column whatever the control's width leaves after the other columns
		/// and twice a scaled margin of 10. Example: width 500 and other columns of 100 and 150
		/// give 500 - 250 - 20 = 230.
		/// </summary>
		private void listViewList_SizeChanged(object sender, EventArgs e)
		{
			int i, w;
			int cols = Columns.Count;

			if (cols == 0)
			{
				return;
			}

			int aux = ScreenSacling.ScaleByScreenX(10);
			w = 0;
			if (autosize_column < 0 || autosize_column >= cols)
			{
				autosize_column = cols - 1;
			}

			for (i = 0; i < cols; i++)
			{
				w += Columns[i].Width;
			}

			w = w - Columns[autosize_column].Width;

			Columns[autosize_column].Width = this.Width - w - (2 * aux);
		}

		/// <summary>
		/// Selects row 0 when nothing is selected and marks the selected row as focused, swallowing
		/// any failure.
		/// </summary>
		private void listViewList_Enter(object sender, EventArgs e)
		{
			if (Items.Count > 0)
			{
				int i;

				if (Selected == -1)
				{
					Selected = 0;
				}

				i = Selected;

				if (i != -1)
				{
					try
					{
						Items[i].Focused = true;
					}
					catch (Exception)
					{ }
				}
			}
		}

		/// <summary>
		/// The argument is ignored; it only forwards to the parameterless LanguagePaint.
		/// </summary>
		public void LanguagePaint(string Dummy)
		{
			LanguagePaint();
		}

		/// <summary>
		/// Re-translates the existing headers in place. col counts visible column items, so it
		/// lines up with the headers Prepare created and skips hidden items. Untranslated keys use
		/// the same fallback as Prepare.
		/// </summary>
		public void LanguagePaint()
		{
			int i;
			int col = -1;
			string Text;
			for (i = 0; i < column_items.Count; i++)
			{
				if (column_items[i].Visible)
				{
					col++;
					Text = "~";
					try
					{
						if (Setting.Runtime)
						{
							if (language_prefix.IsEmpty())
							{
								Text = Language.Translate[name + "." + column_items[i].Name];
							}
							else
							{
								Text = Language.Translate[language_prefix + "." + column_items[i].Name];
							}
						}

						if (Text[0] == '~' || Text == (language_prefix.IsEmpty() ? name : language_prefix) + "." + column_items[i].Name)
						{
							if (column_items[i].Text.IsNotEmpty())
							{
								Text = column_items[i].Text;
							}
							else
							{
								Text = "";
							}
						}

						if (col < Columns.Count)
						{
							Columns[col].Text = Text;
						}
					}
					catch (Exception)
					{ }
				}
			}
		}

		/// <summary>
		/// Assignments from other threads are routed through GenericInvoker.SetInvoke to the UI
		/// thread.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				if (InvokeRequired)
				{
					GenericInvoker.SetInvoke(this, "Enabled", value);
				}
				else
				{
					base.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Only the Images setter checks this flag.
		/// </summary>
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool Locked {get;set;}

		/// <summary>
		/// Rows added while the list was disabled (e.g. between Suspend and Resume) are drawn when
		/// it is enabled again.
		/// </summary>
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		public bool UpdateOnEnabled {get;set;} = true;

		/// <summary>
		/// The list's scroll bars (ListView.Scrollable), under the name older designers set.
		/// </summary>
		[Browsable(false)]
		public bool AutoScroll { get { return Scrollable; } set { Scrollable = value; } }

		/// <summary>
		/// Repaints when the control becomes enabled and UpdateOnEnabled is set.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (UpdateOnEnabled && base.Enabled)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Images keyed by cell text (plus invertation_mark for selected rows), drawn for columns
		/// with ShowItemsAsImage. Assignments are ignored while Locked is set.
		/// </summary>
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(null)]
		public xDictionary<string, Image> Images
		{
			get
			{
				return images;
			}
			set
			{
				if (Locked)
				{
					return;
				}
				images = value;
			}
		}

		/// <summary>
		/// When set, it replaces the control name in header translation keys, and it is the prefix
		/// for UseLanguage cells whose column has no prefix of its own.
		/// </summary>
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string LanguagePrefix
		{
			get
			{
				return language_prefix;
			}
			set
			{
				language_prefix = value;
			}
		}

		/// <summary>
		/// Ignored once Prepare has locked the column items. Otherwise the width is redistributed
		/// at once.
		/// </summary>
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(-1)]
		public int AutosizeColumn
		{
			get
			{
				return autosize_column;
			}
			set
			{
				if (ColumnItems.Locked)
				{ return; }
				autosize_column = value;
				listViewList_SizeChanged(null, null);
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SelectionListColumnItemCollection ColumnItems
		{
			get
			{
				return column_items;
			}
		}

		public new bool Focused
		{
			get
			{
				return base.Focused;
			}
		}

		/// <summary>
		/// The setter ignores the value and keeps the Details view that the header and cell drawing
		/// rely on.
		/// </summary>
		public new View View
		{
			get
			{
				return base.View;
			}
			set
			{
				base.View = View.Details;
			}
		}

		/// <summary>
		/// The setter always forces owner drawing, so the custom Draw handlers stay in effect.
		/// </summary>
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public new bool OwnerDraw
		{
			get
			{
				return base.OwnerDraw;
			}
			set
			{
				base.OwnerDraw = true;
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public new bool MultiSelect
		{
			get
			{
				return base.MultiSelect;
			}
			set
			{
				base.MultiSelect = value;
			}
		}

		public bool MultipleSelected
		{
			get
			{
				return (SelectedItems.Count > 1);
			}
		}

		/// <summary>
		/// Reads SelectedItems only, so in VirtualMode this does not consult data_cache.
		/// </summary>
		public List<T> SelectedTags<T>()
		{
			if (InvokeRequired)
			{
				return (List<T>)Invoke(new TagsDelegate<T>(SelectedTags<T>));
			}
			else
			{
				var ret = new List<T>();
				foreach (ListViewItem item in SelectedItems)
				{
					ret.Add((T)item.Tag);
				}
				return ret;
			}
		}

		private delegate List<T> TagsDelegate<T>();

		/// <summary>
		/// Once a filter has run, all cached rows are returned, including those the filter hides;
		/// before that, the rows in Items. In VirtualMode it returns all of data_cache.
		/// </summary>
		public List<T> Tags<T>()
		{
			if (InvokeRequired)
			{
				return (List<T>)Invoke(new TagsDelegate<T>(Tags<T>));
			}
			else
			{
				var ret = new List<T>();

				if (!VirtualMode)
				{
					if (filter_cache.Count != 0)
					{
						foreach (var item in filter_cache)
						{
							ret.Add((T)item.list_view_item.Tag);
						}
					}
					else
					{
						foreach (ListViewItem item in Items)
						{
							ret.Add((T)item.Tag);
						}
					}
				}
				else
				{
					foreach (var item in (List<GiantSelectionList.GiantSelectionListItemCacheItem>)data_cache)
					{
						ret.Add((T)item.Tag);
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Always forced, so the filter is fully reapplied even when the terms are unchanged.
		/// </summary>
		public virtual void FilterUpdate(List<Text> Values, FieldIdentifiers FieldIdentifiers)
		{
			FilterUpdate(Values, FieldIdentifiers, true);
		}

		/// <summary>
		/// Each term is either plain text, matched case-insensitively against every cell, or
		/// "field=value" / "field!=value", matched against a field of the row object. A row is
		/// shown only when every term matches. When not forced and the new terms begin with all the
		/// old ones, only rows shown now are retested. Example: ["abc"] followed by ["abc","x=1"]
		/// only narrows the current result.
		/// </summary>
		public virtual void FilterUpdate(List<Text> Values, FieldIdentifiers FieldIdentifiers, bool Forced)
		{
			bool refresh;
			bool[] near;
			int i, k, equal;
			FilterValue[] last = new FilterValue[Values.Count];

			refresh = (!Forced && Values.Count >= last_values.Count);

			for (i = 0; i < Values.Count; i++)
			{
				if (i < last_values.Count)
				{
					refresh = (refresh && Values[i] == last_values[i]);
				}

				last[i].type = FilterValueType.Contains;

				// Only an "=" after at least one character makes a Match term; a leading "="
				// (index 0) leaves the whole term as Contains text. Example: "name!=bob" gives
				// equal 5, invert true, fieldname "name" and value "bob".
				equal = Values[i].LastIndex("=");
				if (equal > 0)
				{
					last[i].type = FilterValueType.Match;

					// A "!" just before the "=" inverts the match, and is not part of the field name.
					last[i].invert = Values[i].Subtext(equal - 1, 1) == "!";
					last[i].fieldname = Values[i].Lefttext(last[i].invert ? equal - 1 : equal);
					last[i].value = Values[i].Subtext(equal + 1);

					// An empty field name or value ends the call before last_values or the rows
					// change.
					if (last[i].fieldname.Length == 0)
						return;
					if (last[i].value.Length == 0)
						return;

					last[i].value.ToLower();

					// Without FieldIdentifiers the identifier stays null, and the Match test later
					// leaves near at invert, so such a term passes only when inverted.
					if (FieldIdentifiers != null)
						last[i].identifier = FieldIdentifiers[last[i].fieldname];
				}
				else
					last[i].value = Values[i].ToLower();

			}

			// The same terms as last time need no work.
			if (refresh && Values.Count == last_values.Count)
			{
				return;
			}

			last_values = ListClone.Clone(Values);

			// The first run caches every current row as shown; with no terms it stops there, so
			// the list is not redrawn.
			if (filter_cache.Count == 0)
			{
				foreach (ListViewItem item in Items)
				{
					filter_cache.Add(new FilterCacheItem(true, item));
				}
				if (Values.Count == 0)
				{
					return;
				}
			}

			Feedback.WaitCursor(true);
			BeginUpdate();

			near = new bool[Values.Count];

			foreach (var item in filter_cache)
			{
				try
				{
					if (!refresh || item.show)
					{
						item.show = true;
						for (i = 0; i < Values.Count; i++)
						{
							switch (last[i].type)
							{
								case FilterValueType.Match:
									// Starts at the inverted result, so a missing, null or empty
									// field value passes only "!=" terms.
									near[i] = last[i].invert;
									if (!last[i].IsEmpty() && last[i].identifier != null)
									{
										object tester = Fields.GetFieldValue(item.list_view_item.Tag, last[i].identifier.ToString());
										if (tester != null)
										{
											var text = new Text(tester);
											if (text.Length != 0)
											{
												near[i] = text.MatchesPlaceholder(last[i].value, false);
												if (last[i].invert)
												{
													// XOR with true flips the placeholder match for "!="
													// terms.
													near[i] = near[i] ^ last[i].invert;
												}
											}
										}
									}
									break;

								case FilterValueType.Contains:
									near[i] = false;
									for (k = 0; k < item.list_view_item.SubItems.Count; k++)
									{
										// PreventColumns holds column item names whose cells are
										// left out of the Contains search; the subitem index k is
										// used directly as the column item index.
										if (PreventColumns == null || !PreventColumns.Contains(column_items[k].Name))
										{
											near[i] = near[i] || item.list_view_item.SubItems[k].Text.ToLower().Contains(last[i].value);
										}
									}
									break;

								case FilterValueType.RegularExpression:
									break;
							}

							item.show = item.show && near[i];
						}
					}
					// Pumps the message queue once per row so the UI stays responsive during a
					// long filter run.
					Application.DoEvents();
				}
				catch (Exception)
				{ }
			}

			// Items is rebuilt in cache order from the rows left shown.
			Items.Clear();

			foreach (var item in filter_cache)
			{
				if (item.show)
				{
					Items.Add(item.list_view_item);
				}
			}

			EndUpdate();

			// The stored selection is passed through Minor with the last row index before it is
			// reselected and scrolled into view.
			if (Items.Count == 0)
			{
				Selected = -1;
			}
			else
			{
				Selected = selected.Minor(Items.Count - 1);
				ScrollIntoView(selected);
			}

			FilterUpdated?.Invoke(this, new EventArgs());

			Feedback.WaitCursor(false);
		}

		public event EventHandler FilterUpdated;

		public List<string> PreventColumns { get; set; }

		/// <summary>
		/// Called after the row at Index is removed. A removed row above the selection moves the
		/// stored index down by one; the index is then brought into range with Numeric.Interval and
		/// reselected while eve is raised, so SelectionChanged is not raised. Example: selection 5
		/// and removed row 2 give 4.
		/// </summary>
		internal virtual void SelectionRefresh(int Index)
		{
			if (Items.Count == 0)
			{
				selected = -1;
				return;
			}

			if (Index < selected)
			{
				selected--;
			}

			eve++;
			var da = Numeric.Interval(selected, 0, Items.Count - 1);

			Items[da].Selected = true;

			eve--;
		}

		/// <summary>
		/// Clamps to the range of rows and ignores an empty list. Example: 10 on a list of 4 rows
		/// selects 3.
		/// </summary>
		private void SetSelected(int value)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<int>(SetSelected), value);
			}
			else
			{
				if (Items.Count == 0)
				{
					return;
				}
				if (value >= Items.Count)
				{
					value = Items.Count - 1;
				}

				if (value < 0)
				{
					value = 0;
				}

				Items[value].Selected = true;
				Items[value].Focused = true;
				selected = value;
			}
		}

		/// <summary>
		/// Returns the stored index, not the live SelectedIndices.
		/// </summary>
		private int GetSelected()
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<int>(GetSelected));
			}
			else
			{
				return selected;
			}
		}

		/// <summary>
		/// -1 is ignored, so the setter cannot clear the selection. Exceptions from selecting are
		/// swallowed.
		/// </summary>
		public virtual int Selected
		{
			get
			{
				return GetSelected();
			}
			set
			{
				try
				{
					if (value == -1)
					{
						return;
					}
					SetSelected(value);
				}
				catch (Exception)
				{ }
			}
		}

		/// <summary>
		/// Selects row 0 instead of raising the event when nothing is selected yet.
		/// </summary>
		public virtual void OnSelectedChanged(EventArgs e)
		{
			if (Items.Count == 0)
			{
				return;
			}

			if (Selected == -1)
			{
				Selected = 0;
				return;
			}

			OnSelectedIndexChanged(e);
		}

		/// <summary>
		/// Returns default(T) when nothing valid is selected; it reads Items only.
		/// </summary>
		public virtual T SelectedItem<T>()
		{
			if (InvokeRequired)
			{
				return DirectInvoker.GenericFuncInvoke<T>(this, nameof(SelectedItem));
			}
			else
			{
				int i;
				T ret;

				i = Selected; ;
				if (i < 0 || i >= Items.Count)
				{
					return default(T);
				}

				ret = (T)Items[i].Tag;
				return ret;
			}
		}

		/// <summary>
		/// Reads every column item's field from Item. Image columns keep the plain ToString text;
		/// all others go through Translate, and at design time the texts stay empty. It then builds
		/// the row from the visible columns only, with each raw value as the subitem Tag. It
		/// returns null on failure and holds the semaphore and eve for the whole build.
		/// </summary>
		protected ListViewItem CreateListViewItem(object Item, Color ForeColor, Color BackColor, FontStyle FontStyle)
		{
			sema.WaitOne();
			eve++;
			int j, i;
			ListViewItem lvi;

			string[] values = new string[column_items.Count];
			object[] tag_items = new object[column_items.Count];

			// A cell text that cannot be made (a Format the value's type does not take) ends in the
			// catch below, which releases the semaphore again.
			try
			{
				for (j = 0; j < values.Length; j++)
				{
					values[j] = "";
					var tmp = Fields.GetFieldValue(Item, column_items[j].Name);
					if(tmp != null) 
					{
						tag_items[j] = tmp;
				
						if (Setting.Runtime)
						{
							if (column_items[j].ShowItemsAsImage)
							{
								values[j] = tmp.ToString();
							}
							else
							{
								Translate(tag_items, values, j, tmp);
							}
						}
					}
				}

				Font d;
				// FontStyle.Regular is 0, so regular rows share the control's Font instead of a
				// new one.
				if (FontStyle != 0)
				{
					d = new System.Drawing.Font(Font, FontStyle);
				}
				else
				{
					d = Font;
				}

				i = 0;
				lvi = null;

				for (j = 0; j < values.Length; j++)
				{
					if (column_items[j].Visible)
					{
						if (i == 0)
						{
							lvi = new ListViewItem(new string[] { values[j] }, -1, base.ForeColor, base.BackColor, d);
						}
						else
						{
							lvi.SubItems.Add(values[j]);
						}
						lvi.SubItems[i].Tag = tag_items[j];

						// A column font needs UseItemStyleForSubItems off, or the row font would
						// apply to every cell.
						if (column_items[j].Font != null)
						{
							lvi.UseItemStyleForSubItems = false;
							lvi.SubItems[i].Font = column_items[j].Font;
						}
						i++;
					}
				}
				// With no visible column lvi is still null here; the exception lands in the catch
				// and the method returns null.
				lvi.Tag = Item;
				lvi.ForeColor = ForeColor;
				lvi.BackColor = BackColor;
			}
			catch (Exception)
			{
				eve--;
				sema.Release();
				return null;
			}
			eve--;
			sema.Release();
			return lvi;
		}

		/// <summary>
		/// Chooses the cell text for column i. UseLanguage columns look up the column's
		/// LanguagePrefix, or else the control's, plus "." plus the value; at design time these
		/// cells keep their text. Other columns use ToText when set, else ToString(Format) through
		/// dynamic dispatch, else ToString. Example: Format "0.00" on 3.5m gives "3.50".
		/// </summary>
		protected void Translate(object[] tag_items, string[] values, int i, object obj)
		{
			tag_items[i] = obj;
			if (column_items[i].UseLanguage)
			{
				if (Setting.Runtime)
				{
					if (column_items[i].LanguagePrefix.IsNotEmpty())
						values[i] = Language.Translate[column_items[i].LanguagePrefix + "." + obj.ToString()];
					else
						values[i] = Language.Translate[language_prefix + "." + obj.ToString()];
				}
			}
			else
			{
				if (column_items[i].ToText == null)
				{
					if (column_items[i].Format.IsNotEmpty())
					{
						values[i] = ((dynamic)obj).ToString(column_items[i].Format);
					}
					else
					{
						values[i] = obj.ToString();
					}
				}
				else
				{
					values[i] = (string)column_items[i].ToText(obj);
				}
			}
		}

		/// <summary>
		/// Rewrites the row at Index. Values and tags are indexed by column item, subitems by
		/// visible position, so hidden columns are skipped. Errors are swallowed and the semaphore
		/// is released afterwards.
		/// </summary>
		private void Update(int Index, string[] Values, object[] ColumnTagItems, object TagItem)
		{
			if (InvokeRequired)
			{
				GenericInvoker.GenericActionInvoker<int, string[], object[], object>(this, nameof(Update), Index, Values, ColumnTagItems, TagItem);
			}
			else
			{
				sema.WaitOne();
				try
				{
					int i, col;
					ListViewItem lvi = Items[Index];
					lvi.Tag = TagItem;
					lvi.SubItems[0].Tag = ColumnTagItems[0];
					col = 0;
					for (i = 0; i < Values.Length; i++)
					{
						if (column_items[i].Visible)
						{
							lvi.SubItems[col].Text = Values[i];
							lvi.SubItems[col].Tag = ColumnTagItems[i];
							col++;
						}
					}
				}
				catch (Exception)
				{ }
				sema.Release();
			}
		}

		/// <summary>
		/// Re-reads the row's own object and rebuilds its texts from it.
		/// </summary>
		public virtual void Update(int Index)
		{
			dynamic item = Items[Index].Tag;
			Update<object>(Index, item);
		}

		/// <summary>
		/// Builds texts like CreateListViewItem, except that every column, image columns included,
		/// goes through Translate.
		/// </summary>
		public virtual void Update<T>(int Index, T Item)
		{
			int i;
			string[] values = new string[column_items.Count];
			object[] tag_items = new object[column_items.Count];

			for (i = 0; i < values.Length; i++)
			{
				values[i] = "";
				object tmp = Fields.GetFieldValue(Item, column_items[i].Name);
				if (tmp != null)
				{
					Translate(tag_items, values, i, tmp);
				}
			}
			Update(Index, values, tag_items, Item);
		}

		/// <summary>
		/// Adds the row with Color.Empty colours and regular style on the UI thread.
		/// </summary>
		public virtual int Add<T>(T Item)
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<T, int>(Add<T>), Item);
			}
			else
			{
				int ret;
				ret = Add(Item, Color.Empty, Color.Empty, FontStyle.Regular);
				return ret;
			}
		}

		/// <summary>
		/// Returns -1 when the row could not be built, otherwise the new row's index. The first row
		/// added to an empty list is selected without raising SelectionChanged, because eve is
		/// raised.
		/// </summary>
		public virtual int Add<T>(T Item, Color ForeColor, Color BackColor, FontStyle FontStyle)
		{
			ListViewItem lvi = CreateListViewItem(Item, ForeColor, BackColor, FontStyle);
			if (lvi == null)
				return -1;
			eve++;
			Items.Add(lvi);
			if (Items.Count == 1)
			{
				Selected = 0;
			}
			eve--;
			return (Items.Count - 1);
		}

		/// <summary>
		/// A null list is ignored and rows that fail to build are skipped. The rest are added in
		/// one AddRange with the control's colours. Row 0 is selected only when the list then holds
		/// exactly one row.
		/// </summary>
		public virtual void Add<T>(List<T> ValueList)
		{
			if (ValueList == null)
			{
				return;
			}
			if (InvokeRequired)
			{
				Invoke(new Action<List<T>>(Add<T>), ValueList);
			}
			else
			{
				ListViewItem lvi;
				List<ListViewItem> lista = new List<ListViewItem>();
				foreach (T item in ValueList)
				{
					lvi = CreateListViewItem(item, ForeColor, BackColor, FontStyle.Regular);
					if (lvi != null)
						lista.Add(lvi);
				}
				eve++;
				Items.AddRange(lista.ToArray());
				if (Items.Count == 1)
				{
					Selected = 0;
				}
				eve--;
			}
		}

		/// <summary>
		/// Adds the rows one at a time through the single-row Add, so each is selected by the same
		/// first-row rule.
		/// </summary>
		public virtual void Add<T>(List<T> ValueList, Color ForeColor, Color BackColor, FontStyle FontStyle)
		{
			foreach (T item in ValueList)
			{
				Add(item, ForeColor, BackColor, FontStyle);
			}
		}

		/// <summary>
		/// In VirtualMode the colour is stored in the cache entry and also set on its ListViewItem
		/// when that already exists.
		/// </summary>
		public void SetBackcolor(int Index, Color Color)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<int, Color>(SetBackcolor), Index, Color);
			}
			else
			{
				if (!VirtualMode)
				{
					Items[Index].BackColor = Color;
				}
				else
				{
					data_cache[Index].BackColor = Color;

					if (data_cache[Index].ListViewItem != null)
					{
						data_cache[Index].ListViewItem.BackColor = Color;
					}
				}
			}
		}

		/// <summary>
		/// Locates the row with Find, which compares Tags with Equals and searches Items only.
		/// </summary>
		public void SetBackcolor<T>(T Item, Color Color)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<T, Color>(SetBackcolor), Item, Color);
			}
			else
			{
				int index = Find(Item);
				ListViewItem lvi = Items[index];
				lvi.BackColor = Color;
			}
		}

		/// <summary>
		/// Same split as GetFontStyle: VirtualMode reads the cache directly, otherwise the row is
		/// read on the UI thread.
		/// </summary>
		public Color GetForecolor(int Index)
		{
			object ret;

			if (!VirtualMode)
			{
				if (InvokeRequired)
				{
					ret = GenericInvoker.GenericFunctionInvoker<int, Color>(this, nameof(GetForecolor), Index);
				}
				else
				{
					ret = Items[Index].ForeColor;
				}
			}
			else
			{
				ret = data_cache[Index].ForeColor;
			}
			return (Color)ret;
		}

		public void SetForecolor(int Index, Color Color)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<int, Color>(this.SetForecolor), Index, Color);
			}
			else
			{
				if (!VirtualMode)
				{
					Items[Index].ForeColor = Color;
				}
				else
				{
					data_cache[Index].ForeColor = Color;

					if (data_cache[Index].ListViewItem != null)
					{
						data_cache[Index].ListViewItem.ForeColor = Color;
					}
				}
			}
		}

		public void SetForecolor<T>(T Item, Color Color)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<T, Color>(this.SetForecolor), Item, Color);
			}
			else
			{
				int index = Find<T>(Item);
				ListViewItem lvi = Items[index];
				lvi.ForeColor = Color;
			}
		}

		public virtual int Find(ListViewItem ListViewItem)
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<ListViewItem, int>(Find), ListViewItem);
			}
			else
			{
				return ListViewItem.Index;
			}
		}

		/// <summary>
		/// Index of the row whose object equals Tag, or -1.
		/// </summary>
		public virtual int Find<T>(T Tag)
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<T, int>(Find<T>), Tag);
			}
			else
			{
				for (int i = 0; i < Items.Count; i++)
				{
					if (Tag.Equals(Items[i].Tag))
					{
						return i;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Returns the position of the first row whose field FieldName satisfies
		/// Fields.CompareValue against CompareItem, or -1.
		/// </summary>
		public virtual int Find<T>(string FieldName, object CompareItem)
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<string, object, int>(Find<T>), FieldName, CompareItem);
			}
			else
			{
				int i = 0;
				foreach (var item in Items)
				{
					if (Fields.CompareValue(Fields.GetFieldValue((T)((ListViewItem)item).Tag, FieldName), CompareItem))
					{
						return i;
					}
					i++;
				}
				return -1;
			}
		}

		/// <summary>
		/// Same test as Find&lt;T&gt;(FieldName, CompareItem), scanning from the last row, so it
		/// returns the last match.
		/// </summary>
		public virtual int FindReverse<T>(string FieldName, object CompareItem)
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<string, object, int>(FindReverse<T>), FieldName, CompareItem);
			}
			else
			{
				for (int i = Items.Count - 1; i >= 0; i--)
				{
					if (Fields.CompareValue(Fields.GetFieldValue((T)Items[i].Tag, FieldName), CompareItem))
					{
						return i;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Collects every row whose field, cast to string, contains CompareItem, together with its
		/// position and object.
		/// </summary>
		public virtual List<SelectionListItem<T>> FindLike<T>(string FieldName, string CompareItem)
		{
			if (InvokeRequired)
			{
				return (List<SelectionListItem<T>>)Invoke(new Func<string, string, List<SelectionListItem<T>>>(FindLike<T>), FieldName, CompareItem);
			}
			else
			{
				int pos;
				T tag;
				var ret = new List<SelectionListItem<T>>();

				pos = 0;
				foreach (ListViewItem item in Items)
				{
					tag = (T)item.Tag;
					if (((string)Fields.GetFieldValue(tag, FieldName)).Contains(CompareItem))
					{
						ret.Add(new SelectionListItem<T>(pos, item, tag));
					}
					pos++;
				}
				return ret;
			}
		}

		/// <summary>
		/// A comparer result of 0 counts as equal; all matching rows are returned with their
		/// positions.
		/// </summary>
		public virtual List<SelectionListItem<T>> FindEqual<T, C>(Func<T, C, int> Comparer, C CompareValue)
		{
			if (InvokeRequired)
			{
				return (List<SelectionListItem<T>>)Invoke(new Func<Func<T, C, int>, C, List<SelectionListItem<T>>>(FindEqual<T, C>), Comparer, CompareValue);
			}
			else
			{
				int pos;
				var ret = new List<SelectionListItem<T>>();

				pos = 0;
				T tag;
				foreach (ListViewItem item in Items)
				{
					tag = (T)item.Tag;
					if (Comparer(tag, CompareValue) == 0)
					{
						ret.Add(new SelectionListItem<T>(pos, item, tag));
					}
					pos++;
				}
				return ret;
			}
		}

		/// <summary>
		/// Same test as FindEqual&lt;T, C&gt;, returning only the positions.
		/// </summary>
		public virtual List<int> FindIndecesEqual<T, C>(Func<T, C, int> Comparer, C CompareValue)
		{
			if (InvokeRequired)
			{
				return (List<int>)Invoke(new Func<Func<T, C, int>, C, List<int>>(FindIndecesEqual<T, C>), Comparer, CompareValue);
			}
			else
			{
				int pos;
				var ret = new List<int>();

				pos = 0;
				T tag;
				foreach (ListViewItem item in Items)
				{
					tag = (T)item.Tag;
					if (Comparer(tag, CompareValue) == 0)
					{
						ret.Add(pos);
					}
					pos++;
				}
				return ret;
			}
		}

		/// <summary>
		/// Matches rows whose string field Compare returns 0 against CompareIt.
		/// </summary>
		public virtual List<SelectionListItem<T>> FindEqual<T>(string FieldName, string CompareIt)
		{
			if (InvokeRequired)
			{
				return (List<SelectionListItem<T>>)Invoke(new Func<string, string, List<SelectionListItem<T>>>(FindEqual<T>), FieldName, CompareIt);
			}
			else
			{
				int pos;
				T tag;
				var ret = new List<SelectionListItem<T>>();

				pos = 0;
				foreach (ListViewItem item in Items)
				{
					tag = (T)item.Tag;

					if (((string)Fields.GetFieldValue(tag, FieldName)).Compare(CompareIt) == 0)
					{
						ret.Add(new SelectionListItem<T>(pos, item, tag));
					}
					pos++;
				}
				return ret;
			}
		}

		/// <summary>
		/// Removes the selected row through the index-list path.
		/// </summary>
		public virtual void Remove()
		{
			Remove(Selected);
		}

		/// <summary>
		/// Removes the row at its current index and then shifts the stored selection.
		/// </summary>
		public virtual void Remove(ListViewItem Item)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<ListViewItem>(Remove), Item);
			}
			else
			{
				int i;
				i = Item.Index;
				Items.RemoveAt(i);
				SelectionRefresh(i);
			}
		}

		/// <summary>
		/// A Tag not found gives -1, which RemoveAt skips because of its bounds check.
		/// </summary>
		public virtual void Remove<T>(T Tag)
		{
			Remove(Find<T>(Tag));
		}

		/// <summary>
		/// Returns how many of the given indexes were below the selection before removal.
		/// </summary>
		public virtual int Remove(params int[] Index)
		{
			List<int> lista;
			int ret;

			lista = Index.CollectionToList<int>();
			ret = RemoveAt(lista);
			return ret;
		}

		/// <summary>
		/// Sorts the indexes in descending order so each removal leaves the lower indexes valid. It
		/// counts those below the selection and refreshes the selection after each removal.
		/// Example: [1,4] with selection 3 removes 4 and then 1, returns 1, and leaves the
		/// selection at 2.
		/// </summary>
		public virtual int RemoveAt(List<int> Index)
		{
			if (InvokeRequired)
			{
				return (int)Invoke(new Func<List<int>, int>(RemoveAt), Index);
			}
			else
			{
				int i, m, ret;

				QuickSort.SortTyped(Index, BasicComparers.IntDescending, false);
				m = Selected;
				ret = 0;
				try
				{
					sema.WaitOne();

					foreach (int item in Index)
					{
						if (item < m)
							ret++;
						if (item >= 0 && item < Items.Count)
							Items[item].Remove();
						i = item.Minor(Items.Count - 1);
						if (i >= 0)
							SelectionRefresh(i);
					}
				}
				catch (Exception)
				{ }
				finally
				{
					sema.Release();
				}
				return ret;
			}
		}

		/// <summary>
		/// Also empties filter_cache, so the next FilterUpdate starts from the new rows rather than
		/// the old ones.
		/// </summary>
		public virtual void Clear()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(Clear));
			}
			else
			{
				Items.Clear();
				filter_cache.Clear();
			}
		}

		/// <summary>
		/// Disables the control and stops layout and drawing. Each call needs a matching Resume.
		/// </summary>
		public void Suspend()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(Suspend));
			}
			else
			{
				base.Enabled = false;

				SuspendLayout();
				BeginUpdate();
			}
		}

		/// <summary>
		/// Undoes Suspend in reverse order. In VirtualMode it resets VirtualListSize to 0 and then
		/// to the cache size so the list rereads the cache. It then restores the old top row,
		/// deriving a new index from the count, the old top and bottom_item when the old top is
		/// past the end.
		/// </summary>
		public void Resume()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(Resume));
			}
			else
			{
				EndUpdate();
				ResumeLayout();

				base.Enabled = true;

				if (VirtualMode)
				{
					if (TopItem == null)
					{
						return;
					}

					var i = TopItem.Index;
					var bt = bottom_item;

					VirtualListSize = 0;
					VirtualListSize = data_cache.Count;

					if (data_cache.Count > 0)
					{
						if (i >= data_cache.Count)
						{
							i = 0.Major(data_cache.Count - (i - bt));
						}
						TopItem = data_cache[i].ListViewItem;
					}
					Invalidate();
				}
			}
		}
	}
}
