/*
 * Represents one entry of the directory or list tree, with four data fields of which TreeItemType
 * selects one. The typed constructors set the type and create only the matching data object.
 * TopicId and Title switch on the type and return an empty string whenever the selected object is
 * missing, because the exception is swallowed. ToHook creates a missing data object, picks an icon
 * per type and gives the tree view a hook that carries the title and the item itself.
 */
using lannevik.Actuator;
using System;
using System.Collections.Generic;
using Images = Documenter.Properties.Resources;

namespace Documenter.Structure
{
	/// <summary>
	/// Definition eines einzelnen Eintrag im Verzeichnis oder der Liste.
	/// </summary>
	public class TreeItem : lannevikTreeViewItemInterface<TreeItem>
	{
		/// <summary>
		/// Art der internen Speicherung.
		/// </summary>
		public TreeItemTypes TreeItemType;

		/// <summary>
		/// Untereinträge
		/// </summary>
		public List<TreeItem> SubItems;

		/// <summary>
		/// Mögliche Elementtypen
		/// </summary>
		public ChapterData ChapterData;
		public ArticleData ArticleData;
		public TableData TableData;
		public FigureData FigureData;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TreeItem()
		{
			// The type is Article but ArticleData stays null, so TopicId and Title return an empty
			// string until ToHook creates the object.
			TreeItemType = TreeItemTypes.Article;
			ChapterData = null;
			ArticleData = null;
			TableData = null;
			FigureData = null;
		}

		/// <summary>
		/// Explizites TreeItemType
		/// </summary>
		/// <param name="ItemType"></param>
		public TreeItem(TreeItemTypes ItemType)
		{
			TreeItemType = ItemType;
			// A type outside the four handled cases leaves all data fields null.
			switch (ItemType)
			{
				case TreeItemTypes.Chapter:
					ChapterData = new ChapterData();
					break;
				case TreeItemTypes.Article:
					ArticleData = new ArticleData();
					break;
				case TreeItemTypes.Table:
					TableData = new TableData();
					break;
				case TreeItemTypes.Figure:
					FigureData = new FigureData();
					break;
			}
		}

		/// <summary>
		/// Explizites TreeItemType und Titel
		/// </summary>
		/// <param name="ItemType"></param>
		public TreeItem(TreeItemTypes ItemType, string Title)
		{
			TreeItemType = ItemType;
			switch (ItemType)
			{
				case TreeItemTypes.Chapter:
					ChapterData = new ChapterData();
					ChapterData.Title = Title;
					break;
				case TreeItemTypes.Article:
					ArticleData = new ArticleData();
					ArticleData.Title = Title;
					break;
				case TreeItemTypes.Table:
					TableData = new TableData();
					TableData.Title = Title;
					break;
				case TreeItemTypes.Figure:
					FigureData = new FigureData();
					FigureData.Title = Title;
					break;
			}
		}

		/// <summary>
		/// Konvertiert die Daten in einen lesbaren Text.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "[" + TopicId + "] " + Title;
		}

		/// <summary>
		/// Liest die Topic-Id.
		/// </summary>
		public string TopicId
		{
			get
			{
				// A null data object for the current type throws NullReferenceException here, and
				// the empty catch turns it into an empty result.
				try
				{
					switch (TreeItemType)
					{
						case TreeItemTypes.Chapter:
							ChapterData.FixTopicId();
							return ChapterData.TopicId;
						case TreeItemTypes.Article:
							ArticleData.FixTopicId();
							return ArticleData.TopicId;
						case TreeItemTypes.Table:
							TableData.FixTopicId();
							return TableData.TopicId;
						case TreeItemTypes.Figure:
							FigureData.FixTopicId();
							return FigureData.TopicId;
					}
				}
				catch (Exception)
				{
				}
				// Reached for an unhandled type or after a swallowed exception.
				return "";
			}
		}

		/// <summary>
		/// Liest den Titel.
		/// </summary>
		public string Title
		{
			get
			{
				try
				{
					// Same pattern as TopicId: a missing data object yields an empty title instead
					// of an exception.
					switch (TreeItemType)
					{
						case TreeItemTypes.Chapter:
							return ChapterData.Title;
						case TreeItemTypes.Article:
							return ArticleData.Title;
						case TreeItemTypes.Table:
							return TableData.Title;
						case TreeItemTypes.Figure:
							return FigureData.Title;
					}
				}
				catch (Exception)
				{
				}
				return "";
			}
		}

		/// <summary>
		/// Mehtoden der Baumansicht.
		/// </summary>
		public List<TreeItem> Items
		{
			get
			{
				return SubItems;
			}
			set
			{
				SubItems = value;
			}
		}

		/// <summary>
		/// Bestückt den Tree.
		/// </summary>
		/// <returns></returns>
		public lannevikTreeViewHook<TreeItem> ToHook()
		{
			lannevikTreeViewHook<TreeItem> hook = new lannevikTreeViewHook<TreeItem>();
			switch (TreeItemType)
			{
				case TreeItemTypes.Chapter:
					// Creating the data object here lets later Title and TopicId reads succeed for
					// items built by the parameterless constructor.
					if (ChapterData == null)
						ChapterData = new ChapterData();
					hook.Image = Images.textfield;
					break;
				case TreeItemTypes.Article:
					if (ArticleData == null)
						ArticleData = new ArticleData();
					hook.Image = Images.page;
					break;
				case TreeItemTypes.Table:
					if (TableData == null)
						TableData = new TableData();
					hook.Image = Images.table;
					break;
				case TreeItemTypes.Figure:
					if (FigureData == null)
						FigureData = new FigureData();
					hook.Image = Images.picture;
					break;
			}
			// Title is read after the switch, so it already sees any data object created above.
			hook.Text = Title;
			hook.HookTag = this;
			return hook;
		}
	}
}
