/*
 * A Windows Forms list view in virtual mode that keeps its rows in data_cache, an ordered list of
 * entries each holding a tag object and its colours and font style. The ListViewItem for a row is
 * built only when the control asks for it, or when sorting or filtering needs the row's text. Add
 * and remove methods keep VirtualListSize in step with data_cache and re-run themselves on the UI
 * thread through Invoke when called from another thread. The first filter copies every entry into
 * filter_cache and then rebuilds data_cache from the entries that pass; AddCacheItem and
 * RemoveCacheItemAt keep that copy in step, and ForceUpdate restores from it. The selected field
 * tracks the selection and is moved back and limited to the list after removals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Generics;
using lannevik.Generics.Sort;
using lannevik.Types;
using lannevik.Interface;
using lannevik.Transform;
using lannevik.Dialog;
using lannevik.Basic;
using lannevik.IO;
using System.Threading;

namespace lannevik.Actuator
{
using Text = lannevik.Types.Text;

public class GiantSelectionList: SelectionList
{
	/// <summary>
	/// One-slot semaphore held by RemoveAt and by the private Update, so removing entries and
	/// rewriting a row's fields never overlap.
	/// </summary>
	private Semaphore sema=new Semaphore(1,1);

	/// <summary>
	/// One row of the list. ListViewItem stays null until the row is shown, sorted or filtered, and
	/// the colours and font style are kept so the row can be built at that point.
	/// </summary>
	public class GiantSelectionListItemCacheItem
	{
		public object                 Tag                  =null;
		public ListViewItem           ListViewItem         =null;
		public Color                  ForeColor            =Color.Empty;
		public Color                  BackColor            =Color.Empty;
		public FontStyle              FontStyle            =FontStyle.Regular;
		public GiantSelectionListItemCacheItem(object Tag,Color ForeColor,Color BackColor,FontStyle FontStyle)
		{
			this.Tag              =Tag;
			this.ListViewItem     =null;
			this.ForeColor        =ForeColor;
			this.BackColor        =BackColor;
			this.FontStyle        =FontStyle;
		}
	}

	/// <summary>
	/// Index is a position in data_cache, so after filtering it counts only the rows that passed.
	/// The result is null for a row that has not been built yet.
	/// </summary>
	public ListViewItem GetListViewItem(int Index)
	{
		return(data_cache[Index].ListViewItem);
	}

	/// <summary>
	/// Builds cca, a list parallel to data_cache holding each row's tag for subitem Column, and
	/// passes both lists to QuickSort. Rows are built first where missing, because the sort keys
	/// live on their subitems. If Comparer throws, GenericComparers.Compare is tried instead.
	/// </summary>
	public override void SortByColumnTag<T>(int Column,Func<object,object,int> Comparer)
	{
		BeginUpdate();
		List<T> cca=new List<T>();
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			if (item.ListViewItem==null)
			{
				item.ListViewItem=CreateListViewItem(item);
			}
			// Every tag in this column must cast to T, or the cast throws before any sorting
			// starts.
			cca.Add((T)item.ListViewItem.SubItems[Column].Tag);
		}
		try
		{
			QuickSort<T,GiantSelectionListItemCacheItem>.Sort(data_cache,cca,Comparer,column_items[Column].sort_invertation);
		}
		catch(Exception)
		{
			try
			{
				QuickSort<T,GiantSelectionListItemCacheItem>.Sort(data_cache,cca,GenericComparers.Compare,column_items[Column].sort_invertation);
			}
			catch(Exception)
			{
			}
		}
		// Flipped whether or not a sort succeeded, so a second call on the same column sorts in
		// the other direction.
		column_items[Column].sort_invertation=!column_items[Column].sort_invertation;
		EndUpdate();
	}

	public override int Find(ListViewItem ListViewItem)
	{
		if (InvokeRequired) return((int)Invoke(new Func<ListViewItem,int>(Find),new object[]{ListViewItem}));

		// In virtual mode a row that was never built has no ListViewItem to match, so searching
		// for it returns -1.
		if (!VirtualMode) return(ListViewItem.Index);

		int       i=-1;
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			i++;
			if (ListViewItem.Equals(item.ListViewItem))
			{
				return(i);
			}
		}
		return(-1);
	}

	/// <summary>
	/// Returns the position of the first entry whose tag Equals the argument, or -1. Equals is
	/// called on Tag itself, so Tag must not be null.
	/// </summary>
	public override int Find<T>(T Tag)
	{
		if(this.InvokeRequired) return((int)Invoke(new Func<T,int>(Find<T>),new object[]{Tag}));

		int i=-1;
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			i++;
			if(Tag.Equals(item.Tag))
			{
				return i;
			}
		}
		return(-1);
	}

	/// <summary>
	/// Reads FieldName from each tag, cast to T, and returns the first position where
	/// Fields.CompareValue matches CompareItem.
	/// </summary>
	public override int Find<T>(string FieldName,object CompareItem)
	{
		if(this.InvokeRequired) return((int)Invoke(new Func<string,object,int>(this.Find<T>),new object[]{FieldName,CompareItem}));

		int i=0;
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			if(Fields.CompareValue(Fields.GetFieldValue((T)item.Tag,FieldName),CompareItem))
			{
				return(i);
			}
			i++;
		}
		return(-1);
	}

	public override int FindReverse<T>(string FieldName,object CompareItem)
	{
		if (InvokeRequired) return((int)Invoke(new Func<string,object,int>(FindReverse<T>),new object[]{FieldName,CompareItem}));

		// Scans from the last position downwards, so the highest matching index is returned.
		for (int i=data_cache.Count-1;i >= 0; i--)
		{
			if (Fields.CompareValue(Fields.GetFieldValue((T)Items[i].Tag,FieldName),CompareItem))
			{
				return(i);
			}
		}
		return(-1);
	}

	/// <summary>
	/// Collects every entry whose named field, cast to string, contains CompareItem with
	/// case-sensitive matching. A result's ListViewItem is null when the row was never built.
	/// </summary>
	public override List<SelectionListItem<T>> FindLike<T>(string FieldName,string CompareItem)
	{
		if(InvokeRequired) return((List<SelectionListItem<T>>)Invoke(new Func<string,string,List<SelectionListItem<T>>>(FindLike<T>),new object[]{FieldName,CompareItem}));

		var       ret                =new List<SelectionListItem<T>>();

		int       index              =0                     ;
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			T Value=(T)item.Tag;
			if(((string)Fields.GetFieldValue(Value,FieldName)).Contains(CompareItem))
			{
				ret.Add(new SelectionListItem<T>(index,item.ListViewItem,Value));
			}
			index++;
		}
		return(ret);
	}

	/// <summary>
	/// Keeps every entry for which Comparer returns 0. Positions refer to the current, possibly
	/// filtered, order of data_cache.
	/// </summary>
	public override List<SelectionListItem<T>> FindEqual<T,C>(Func<T,C,int> Comparer,C CompareValue)
	{
		if(InvokeRequired) return((List<SelectionListItem<T>>)Invoke(new Func<Func<T,C,int>,C,List<SelectionListItem<T>>>(FindEqual<T,C>),new object[]{Comparer,CompareValue}));

		var ret       =new List<SelectionListItem<T>>();

		int index=0;
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			T Value=(T)item.Tag;
			if(Comparer(Value,CompareValue)==0)
			{
				ret.Add(new SelectionListItem<T>(index,item.ListViewItem,Value));
			}
			index++;
		}
		return(ret);
	}

	/// <summary>
	/// Uses the same test as FindEqual but returns positions only.
	/// </summary>
	public override List<int> FindIndecesEqual<T,C>(Func<T,C,int> Comparer,C CompareValue)
	{
		if(InvokeRequired) return((List<int>)Invoke(new Func<Func<T,C,int>,C,List<int>>(FindIndecesEqual<T,C>),new object[]{Comparer,CompareValue}));

		var ret       =new List<int>();

		int index=0;
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			T Value=(T)item.Tag;
			if(Comparer(Value,CompareValue)==0)
			{
				ret.Add(index);
			}
			index++;
		}
		return(ret);
	}

	/// <summary>
	/// An entry matches when StringExtensions.Compare of its named field and CompareIt returns 0.
	/// </summary>
	public override List<SelectionListItem<T>> FindEqual<T>(string FieldName,string CompareIt)
	{
		if(InvokeRequired) return((List<SelectionListItem<T>>)Invoke(new Func<string,string,List<SelectionListItem<T>>>(FindEqual<T>),new object[]{FieldName,CompareIt}));

		int       index              =0                     ;
		var       ret                =new List<SelectionListItem<T>>();
		foreach(GiantSelectionListItemCacheItem item in data_cache)
		{
			T Value=(T)item.Tag;
			if(lannevik.Types.StringExtensions.Compare((string)Fields.GetFieldValue(Value,FieldName),CompareIt)==0)
			{
				ret.Add(new SelectionListItem<T>(index,item.ListViewItem,Value));
			}
			index++;
		}
		return(ret);
	}

	public override void Remove()
	{
		// With no selection the index is -1, which RemoveAt skips as out of range, so nothing is
		// removed.
		Remove(new int[]{Selected});
	}

	public override void Remove(ListViewItem Item)
	{
		if(this.InvokeRequired)
		{
			this.Invoke(new Action<ListViewItem>(this.Remove),new object[]{Item});
			return;
		}

		int index=Find(Item);
		// Find returns -1 for an item outside data_cache, and the method then leaves everything as
		// it was.
		if(index<0) return;

		RemoveCacheItemAt(index);
		if(data_cache.Count==0) selected=-1;

		VirtualListSize=data_cache.Count;
		Invalidate();
		SelectionRefresh(index);
	}

	public override void Remove<T>(T Tag)
	{
		// A tag that is not found gives -1, which is skipped. OnSelectedChanged is raised either
		// way.
		Remove(new int[]{Find<T>(Tag)});

		OnSelectedChanged(new EventArgs());
	}
	
	public override int Remove(params int[] Index)
	{
		return(RemoveAt(TransformCollection.CollectionToList<int>(Index)));
	}

	/// <summary>
	/// Indices are sorted in descending order so that removing one entry never shifts the entries
	/// still to be removed. For example, {2,5} removes 5 and then 2, and both indices still point
	/// at the entries they named. The return value counts removed indices below the selection read
	/// at the start: with the selection at 4, removing {1,2,6} returns 2.
	/// </summary>
	public override int RemoveAt(List<int> Index)
	{
		if (InvokeRequired) return((int)Invoke(new Func<List<int>,int>(RemoveAt),new object[]{Index}));

		QuickSort.SortTyped<int>(Index,BasicComparers.IntDescending,false);
		int                 sel             =Selected             ;
		int                 back            =0                    ;

		try
		{
			sema.WaitOne();
			foreach(int Item in Index)
			{
				// Out-of-range and duplicate-after-removal indices are skipped here.
				if(Item>=0 && Item<data_cache.Count)
				{
					if(Item<sel) back++;
					RemoveCacheItemAt(Item);

					VirtualListSize=data_cache.Count;
					if(data_cache.Count!=0)
					{
						int index=Item;
						// When the removed index was the last one, it is pulled back inside the list
						// before the selection is refreshed.
						if(index>=data_cache.Count)
						{
							index=data_cache.Count-1;
						}
						SelectionRefresh(index);
					}
				}
			}
			Items.Clear();
			Invalidate();
		}
		catch(Exception)
		{
		}
		finally
		{
			sema.Release();
		}
		// An emptied list has no selection.
		if(data_cache.Count==0)
		{
			selected=-1;
		}
		return(back);
	}

	/// <summary>
	/// Clearing filter_cache as well means the next filter takes its copy from the entries added
	/// after this call.
	/// </summary>
	public void Clear()
	{
		if(this.InvokeRequired)
		{
			this.Invoke(new Action(this.Clear));
			return;
		}

		selected=-1;
		data_cache.Clear();
		filter_cache.Clear();
		VirtualListSize=0;
	}

	/// <summary>
	/// Writes the new tag into the entry and, when the row has been built, into its ListViewItem.
	/// Values and ColumnTagItems are indexed by column, but only visible columns have subitems, so
	/// sI advances only for those. For columns A (visible), B (hidden) and C (visible), Values[0]
	/// goes to SubItems[0] and Values[2] to SubItems[1]. An unbuilt row gets only the tag.
	/// </summary>
	private void Update(int Index,string[] Values,object[] ColumnTagItems,object TagItem)
	{
		sema.WaitOne();
		try
		{
			data_cache[Index].Tag=TagItem;
			ListViewItem LVI=data_cache[Index].ListViewItem;
			if(LVI!=null)
			{
				LVI.Tag=TagItem;

				LVI.SubItems[0].Tag=ColumnTagItems[0];

				int sI=0;
				for(int i=0;i<Values.Length;i++)
				{
					if (column_items[i].Visible)
					{
						LVI.SubItems[sI].Text=Values[i];
						LVI.SubItems[sI].Tag=ColumnTagItems[i];
						sI++;
					}
				}
			}
		}
		catch(Exception)
		{
		}
		sema.Release();
	}

	public override void Update(int Index)
	{
		object T=data_cache[Index].Tag;
		// dynamic binds Update<T> to the runtime type of the stored tag.
		Update(Index,(dynamic)T);
	}

	public override void Update<T>(int Index,T Item)
	{
		int i;

		string[] Values=new string[column_items.Count];
		object[] TagItems=new object[column_items.Count];

		// A column whose field value is null keeps empty text and a null tag. Any other value is
		// passed to Translate with both arrays and i.
		for (i=0;i<Values.Length;i++)
		{
			Values[i]     =""   ;
			object val=lannevik.Generics.Fields.GetFieldValue(Item,column_items[i].Name);
			if (val!=null)
			{
				Translate(TagItems,Values,i,val);
			}
		}

		Update(Index,Values,TagItems,Item);
	}

	/// <summary>
	/// Called after the entry at Index has been removed. A removal before the selection moves the
	/// selection back by one so it stays on the same entry: with 5 selected, removing 2 gives 4.
	/// The result is then passed through Numeric.Interval with bounds 0 and Items.Count-1.
	/// </summary>
	internal override void SelectionRefresh(int Index)
	{
		if(data_cache.Count==0)
		{
			selected=-1;
			return;
		}
		if(Index<selected)
		{
			selected--;
		}

		// While eve is nonzero the Add methods skip Invalidate.
		eve++;
		selected=Numeric.Interval<int>(selected,0,Items.Count-1);
		try
		{
			GiantSelectionListItemCacheItem LVI=data_cache[selected];
			if (LVI.ListViewItem!=null) LVI.ListViewItem.Selected=true;
		}
		catch(Exception)
		{
		}
		eve--;
	}

	private void SetSelected(int Index)
	{
		if(this.InvokeRequired)
		{
			this.Invoke(new Action<int>(this.SetSelected),new object[]{Index});
			return;
		}

		// Out-of-range values are pulled into the list: on ten rows 12 becomes 9 and -3 becomes 0.
		// An empty list keeps its state.
		if(data_cache.Count==0) return;
		if(Index>=data_cache.Count) Index=data_cache.Count-1;
		if(Index<0) Index=0;

		try
		{
			SelectedIndices.Clear();
			SelectedIndices.Add(Index);
			FocusedItem=data_cache[Index].ListViewItem;
		}
		catch(Exception)
		{
		}
		try
		{
			GiantSelectionListItemCacheItem LVI=data_cache[Index];
			if (LVI.ListViewItem!=null) LVI.ListViewItem.Focused=true;
		}
		catch(Exception)
		{
		}
		// Stored even when the control calls above threw.
		selected=Index;
	}

	private int GetSelected()
	{
		if (InvokeRequired) return((int)Invoke(new Func<int>(GetSelected)));
		return(selected);
	}

	public override int Selected
	{
		get
		{
			return(GetSelected());
		}
		set
		{
			try
			{
				// -1 is ignored, so the selection cannot be cleared through this setter.
				if(value==-1)
				{
					return;
				}
				SetSelected(value);
			}
			catch(Exception)
			{
			}
		}
	}

	public override void OnSelectedChanged(EventArgs e)
	{
		if (Items.Count==0)
		{
			return;
		}
		// With rows but no selection, the first row is selected and the event is not raised.
		if (Selected==-1)
		{
			Selected=0;
			return;
		}
		OnSelectedIndexChanged(e);
	}

	public override T SelectedItem<T>()
	{
		int index=Selected;
		// default(T) stands for no selection.
		if (index==-1) return(default(T));
		return((T)data_cache[index].Tag);
	}

	/// <summary>
	/// Restores data_cache from the snapshot, then clears filter_cache so the next filter rebuilds
	/// it from the full list, and the forced flag stops the no-change early return.
	/// </summary>
	public override void ForceUpdate()
	{
		// Without a snapshot, data_cache already holds every entry and is kept.
		if(filter_cache.Count!=0)
		{
			data_cache.Clear();
			foreach(FilterCacheItem fci in filter_cache)
			{
				data_cache.Add(fci.giant_cache_item);
			}
			VirtualListSize=data_cache.Count;
		}
		filter_cache.Clear();
		FilterUpdate(last_values,last_field_identifiers,true);
	}

	public override void FilterUpdate(List<Text> Values,FieldIdentifiers FieldIdentifiers)
	{
		FilterUpdate(Values,FieldIdentifiers,false);
	}

	/// <summary>
	/// Each string in Values is one condition, and a row is shown only if all of them hold. A
	/// string with '=' after its first character tests one field, and a '!' directly before the '='
	/// inverts that test. Any other string must appear, lowercased, in the lowercased text of some
	/// subitem. update is true when the call is not forced, the list of values has not shrunk and
	/// every earlier value is unchanged.
	/// </summary>
	public override void FilterUpdate(List<Text> Values,FieldIdentifiers FieldIdentifiers,bool Forced)
	{
		int            i              ;
		FilterValue[]  filter_values  =new FilterValue[Values.Count];

		bool           update         =!Forced && !(Values.Count<last_values.Count);
		for(i=0;i<Values.Count;i++)
		{
			if(i<last_values.Count)
			{
				update=update && Values[i]==last_values[i];
			}
			filter_values[i].type=FilterValueType.Contains;

			int pn=Values[i].LastIndex("=");
			// pn>0 also rejects '=' as the first character, so "=x" becomes a Contains test.
			if(pn>0)
			{
				filter_values[i].type=FilterValueType.Match;
				filter_values[i].fieldname=Values[i].Lefttext(Values[i].Subtext(pn-1,1)=="!" ? pn-1 : pn);
				filter_values[i].value=Values[i].Subtext(pn+1);
				filter_values[i].invert=Values[i].Subtext(pn-1,1)=="!";
				// An empty field name or value returns at once, leaving the rows and last_values
				// untouched.
				if(filter_values[i].fieldname.Length==0) return;
				if(filter_values[i].value.Length==0) return;
				filter_values[i].value.ToLower();
				if(FieldIdentifiers!=null)
				{
					filter_values[i].identifier=FieldIdentifiers[filter_values[i].fieldname];
				}
			}
			else
			{
				filter_values[i].value=Values[i].ToLower();
			}
		}
		// Identical values mean there is nothing to recompute.
		if(update && Values.Count==last_values.Count) return;

		last_values=ListClone.Clone(Values);

		// The first filter copies every entry and builds every row, because the Contains test
		// reads subitem text. With no values the copy is all that happens.
		if(filter_cache.Count==0)
		{
			foreach(GiantSelectionListItemCacheItem gslc in data_cache)
			{
				if(gslc.ListViewItem==null)
				{
					gslc.ListViewItem=CreateListViewItem(gslc);
				}
				filter_cache.Add(new FilterCacheItem(true,gslc));
			}
			if(Values.Count==0) return;
		}

		Feedback.WaitCursor(true);

		BeginUpdate();

		bool[] showtests=new bool[Values.Count];
		foreach(FilterCacheItem fci in filter_cache)
		{
			try
			{
				// When values were only added, a row hidden before stays hidden and only the rows
				// still shown are tested again.
				if(!update || fci.show)
				{
					fci.show=true;
					for(i=0;i<Values.Count;i++)
					{
						switch(filter_values[i].type)
						{
							case(FilterValueType.Match):
								{
									// Starting from invert means that with no identifier, or an
									// empty field, "a=b" hides the row and "a!=b" shows it.
									showtests[i]=filter_values[i].invert;
									if(!filter_values[i].IsEmpty() && filter_values[i].identifier!=null)
									{
										object FieldValue=Fields.GetFieldValue(fci.list_view_item.Tag,filter_values[i].identifier.ToString());
										if(FieldValue!=null)
										{
											Text tmp=new Text(FieldValue);
											if(tmp.Length!=0)
											{
												showtests[i]=tmp.MatchesPlaceholder(filter_values[i].value,false);
												if(filter_values[i].invert)
												{
													// XOR with true flips the result: on a row whose
													// state is "open", "state!=open" matches, and the
													// row is then hidden.
													showtests[i]=showtests[i]^filter_values[i].invert;
												}
											}
										}
									}
								}
								break;
							case(FilterValueType.Contains):
								{
									showtests[i]=false;
									for(int ii=0;ii<fci.list_view_item.SubItems.Count;ii++)
									{
										showtests[i]=showtests[i] || (fci.list_view_item.SubItems[ii].Text.ToLower().Contains(filter_values[i].value));
									}
								}
								break;
							case(FilterValueType.RegularExpression):
								{

								}
								break;
						}
						fci.show=fci.show && showtests[i];
					}
				}
				// Pending window messages are processed after each row.
				Application.DoEvents();
			}
			catch(Exception)
			{
			}
		}
		// Rows are rebuilt in the order of the copy, so sorting done on data_cache after the copy
		// was taken does not carry over.
		data_cache.Clear();
		VirtualListSize=0;
		foreach(FilterCacheItem fci in filter_cache)
		{
			if(fci.show)
			{
				data_cache.Add(fci.giant_cache_item);
			}
		}

		VirtualListSize=data_cache.Count;
		EndUpdate();
		Feedback.WaitCursor(false);
	}

	private ListViewItem CreateListViewItem(int Index)
	{
		GiantSelectionListItemCacheItem item=data_cache[Index];
		return(CreateListViewItem(item.Tag,item.ForeColor,item.BackColor,item.FontStyle));
	}

	private ListViewItem CreateListViewItem(GiantSelectionListItemCacheItem Item)
	{
		return(CreateListViewItem(Item.Tag,Item.ForeColor,Item.BackColor,Item.FontStyle));
	}

	/// <summary>
	/// Adds an entry to data_cache and, once a filter has taken its snapshot of the full list, to
	/// that snapshot too, so the next filter or ForceUpdate keeps it.
	/// </summary>
	private void AddCacheItem(GiantSelectionListItemCacheItem Item)
	{
		data_cache.Add(Item);
		if(filter_cache.Count!=0)
		{
			if(Item.ListViewItem==null) Item.ListViewItem=CreateListViewItem(Item);
			filter_cache.Add(new FilterCacheItem(true,Item));
		}
	}

	/// <summary>
	/// Removes the entry at Index from data_cache and from the filter snapshot.
	/// </summary>
	private void RemoveCacheItemAt(int Index)
	{
		GiantSelectionListItemCacheItem removed=data_cache[Index];
		data_cache.RemoveAt(Index);
		for(int f=filter_cache.Count-1;f>=0;f--)
		{
			// Entries are matched by reference, scanning backwards so that RemoveAt does not skip
			// the next entry.
			if(filter_cache[f].giant_cache_item==removed) filter_cache.RemoveAt(f);
		}
	}

	/// <summary>
	/// On an empty cache the handler returns a row built from a null tag. Otherwise a row is built
	/// once and stored in its entry. update_count counts rows that CacheVirtualItems announced as
	/// unbuilt: the first build while it is positive raises Updating(true), reaching zero raises
	/// Updating(false), and the count never drops below zero.
	/// </summary>
	private void RetrieveVirtualItemEventHandler(object sender,RetrieveVirtualItemEventArgs e)
	{
		if(data_cache==null || data_cache.Count==0)
		{
			e.Item=CreateListViewItem(null,Color.Empty,Color.Empty,FontStyle.Regular);
			return;
		}

		lock(this)
		{
			ListViewItem         item  =data_cache[e.ItemIndex].ListViewItem;
			if(item==null)
			{
				if(!updating && update_count>0)
				{
					OnUpdating(true);
				}

				item=CreateListViewItem(e.ItemIndex);
				data_cache[e.ItemIndex].ListViewItem=item;
				update_count--;
				if(update_count==0)
				{
					OnUpdating(false);
				}
				if(update_count<0)
				{
					update_count=0;
				}
			}
			e.Item=item;
		}
	}

	/// <summary>
	/// Records the range the control is about to show and adds one to update_count for each entry
	/// in it that has no ListViewItem yet.
	/// </summary>
	private void CacheVirtualItemsEventHandler(object sender,CacheVirtualItemsEventArgs e)
	{
		top_item=e.StartIndex;
		bottom_item=e.EndIndex;

		lock(this)
		{
			for(int i=top_item;i<bottom_item;i++)
			{
				if(data_cache[i].ListViewItem==null)
				{
					update_count++;
				}
			}
		}
	}

	private void SearchForVirtualItemEventHandler(object sender,SearchForVirtualItemEventArgs e)
	{
	}
	private bool updating;
	private int update_count;

	public event EventHandler<bool> Updating;
	protected virtual void OnUpdating(bool e)
	{
		updating=e;
		Updating?.Invoke(this,e);
	}

	/// <summary>
	/// Virtual mode makes the control ask for each row through RetrieveVirtualItem instead of
	/// holding the rows itself.
	/// </summary>
	public GiantSelectionList():base()
	{
		VirtualMode=true;
		VirtualListSize=0;

		RetrieveVirtualItem+=RetrieveVirtualItemEventHandler;
		CacheVirtualItems+=CacheVirtualItemsEventHandler;
		SearchForVirtualItem+=SearchForVirtualItemEventHandler;
	}

	/// <summary>
	/// Counts only the rows currently shown, so after filtering it is the number that passed.
	/// </summary>
	public int Count
	{
		get
		{
			return(VirtualListSize);
		}
	}

	public void Add(List<GiantSelectionListItemCacheItem> ValueList)
	{
		if(ValueList==null) return;

		if(InvokeRequired)
		{
			Invoke(new Action<List<GiantSelectionListItemCacheItem>>(Add),new object[]{ValueList});
			return;
		}

		foreach(GiantSelectionListItemCacheItem item in ValueList)
		{
			AddCacheItem(item);
		}
		// Set from data_cache.Count instead of incremented, so it matches the cache however many
		// entries were added.
		VirtualListSize=data_cache.Count;
		if(eve==0 && Enabled)
		{
			Invalidate();
		}
	}

	public override int Add<T>(T Item)
	{
		return(Add(Item,Color.Empty,Color.Empty,FontStyle.Regular));
	}

	public override int Add<T>(T Item,Color ForeColor,Color BackColor,FontStyle FontStyle)
	{
		if (InvokeRequired) return((int)Invoke(new Func<T,Color,Color,FontStyle,int>(Add<T>),new object[]{Item,ForeColor,BackColor,FontStyle}));

		AddCacheItem(new GiantSelectionListItemCacheItem(Item,ForeColor,BackColor,FontStyle));
		VirtualListSize++;
		if(eve==0 && Enabled)
		{
			Invalidate();
		}
		// The new entry is the last one in data_cache.
		return(data_cache.Count-1);
	}

	public override void Add<T>(List<T> ValueList)
	{
		if (ValueList==null) return;

		if (InvokeRequired)
		{
			Invoke(new Action<List<T>>(Add<T>),new object[]{ValueList});
			return;
		}

		foreach (T item in ValueList)
		{
			AddCacheItem(new GiantSelectionListItemCacheItem(item,Color.Empty,Color.Empty,FontStyle.Regular));
		}
		// Increased by the number of items in the list.
		VirtualListSize+=ValueList.Count;
		if (eve==0 && Enabled)
		{
			Invalidate();
		}
	}

	public override void Add<T>(List<T> ValueList,Color ForeColor,Color BackColor,FontStyle FontStyle)
	{
		if(ValueList==null) return;

		if(InvokeRequired)
		{
			Invoke(new Action<List<T>,Color,Color,FontStyle>(Add<T>),new object[]{ValueList,ForeColor,BackColor,FontStyle});
			return;
		}

		foreach(T item in ValueList)
		{
			AddCacheItem(new GiantSelectionListItemCacheItem(item,ForeColor,BackColor,FontStyle));
		}
		VirtualListSize+=ValueList.Count;
		if(eve==0 && Enabled)
		{
			Invalidate();
		}
	}
}
}
