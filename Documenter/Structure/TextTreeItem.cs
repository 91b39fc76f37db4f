using lannevik.Actuator;
using lannevik.Edit;
using lannevik.Edit.Structure;
using lannevik.Interface;
using System.Collections.Generic;
using Images = Documenter.Properties.Resources;

namespace Documenter.Structure
{
	/// <summary>
	/// Ein Eintrag im Baum des Textes.
	/// </summary>
	public class TextTreeItem : lannevikTreeViewItemInterface<TextTreeItem>, CountInterface
	{
		/// <summary>
		/// Gespeicherter Inhalt
		/// </summary>
		public TextNodeData ItemData;

		/// <summary>
		/// Untereinträge
		/// </summary>
		public List<TextTreeItem> SubItems;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public TextTreeItem()
		{
			// Ohne Angabe wird das Element ein Artikel.
			ItemData = new ArticleNodeData();
		}

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="ItemType"></param>
		public TextTreeItem(TextNodeTypes ItemType)
		{
			// Bei einem unbekannten Typ bleibt ItemData null.
			switch (ItemType)
			{
				case TextNodeTypes.Chapter:
					ItemData = new ChapterNodeData();
					break;
				case TextNodeTypes.Article:
					ItemData = new ArticleNodeData();
					break;
				case TextNodeTypes.Code:
					ItemData = new CodeNodeData();
					break;
				case TextNodeTypes.Table:
					ItemData = new TableNodeData();
					break;
				case TextNodeTypes.Figure:
					ItemData = new FigureNodeData();
					break;
			}
		}

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="ItemType"></param>
		/// <param name="Title"></param>
		public TextTreeItem(TextNodeTypes ItemType, string Title)
		{
			switch (ItemType)
			{
				case TextNodeTypes.Chapter:
					ItemData = new ChapterNodeData();
					break;
				case TextNodeTypes.Article:
					ItemData = new ArticleNodeData();
					break;
				case TextNodeTypes.Code:
					ItemData = new CodeNodeData();
					break;
				case TextNodeTypes.Figure:
					ItemData = new FigureNodeData();
					break;
				case TextNodeTypes.Table:
					ItemData = new TableNodeData();
					break;
			}
			// Bei einem unbekannten Typ ist ItemData hier null und es kommt zur
			// NullReferenceException.
			ItemData.Title = Title;
		}

		/// <summary>
		/// Erzeugt eine temporäre ContentNode.
		/// </summary>
		/// <param name="ParentNode"></param>
		/// <returns></returns>
		public List<ContentNode> AsIntermediate(ContentNode ParentNode)
		{
			// SubItems wird weitergereicht; nur Kapitel werten es aus.
			return ItemData.AsIntermediate(ParentNode, SubItems);
		}


		/// <summary>
		/// Umwandlung in klartext.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "[" + TopicId + "] " + Title;
		}

		/// <summary>
		/// Verweist auf die Topic-Id im Datenteil.
		/// </summary>
		private string TopicId
		{
			get
			{
				// Das Lesen vergibt eine fehlende Topic-Id und verändert damit ItemData.
				ItemData.FixTopicId();
				return ItemData.TopicId;
			}
		}

		/// <summary>
		/// Verweuist auf den Title im Datenteil.
		/// </summary>
		private string Title
		{
			get
			{
				return ItemData.Title;
			}
		}

		/// <summary>
		/// Eigenschaft für Zugriff auf den Baum.
		/// </summary>
		public List<TextTreeItem> Items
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
		/// Zum Setzen des TreeView's.
		/// </summary>
		/// <returns></returns>
		public lannevikTreeViewHook<TextTreeItem> ToHook()
		{
			lannevikTreeViewHook<TextTreeItem> hook = new lannevikTreeViewHook<TextTreeItem>();
			// Der switch liest ItemData bereits, deshalb greifen die Prüfungen auf null darin nie.
			switch (ItemData.TextNodeType)
			{
				case TextNodeTypes.Chapter:
					if (ItemData == null)
						ItemData = new ChapterNodeData();
					hook.Image = Images.textfield;
					break;
				case TextNodeTypes.Article:
					if (ItemData == null)
						ItemData = new ArticleNodeData();
					hook.Image = Images.page;
					break;
				case TextNodeTypes.Code:
					if (ItemData == null)
						ItemData = new CodeNodeData();
					hook.Image = Images.page_white_code;
					break;
				case TextNodeTypes.Table:
					if (ItemData == null)
						ItemData = new TableNodeData();
					hook.Image = Images.table;
					break;
				case TextNodeTypes.Figure:
					if (ItemData == null)
						ItemData = new FigureNodeData();
					hook.Image = Images.picture;
					break;
			}
			// Der Text des Baumknotens ist der Titel aus ItemData.
			hook.Text = Title;
			hook.HookTag = this;
			return hook;
		}

		/// <summary>
		/// Zählt für die Prozessanzeige.
		/// </summary>
		public int Count
		{
			get
			{
				// Zählt das Element selbst, seine Daten und rekursiv alle Unterelemente; SubItems
				// darf dabei nicht null sein.
				int cnt = 1 + ItemData.Count;
				foreach (TextTreeItem item in SubItems)
					cnt += item.Count;
				return cnt;
			}
		}
	}
}
