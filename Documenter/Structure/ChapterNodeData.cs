/*
 * Turns a chapter node of the text tree into a header ContentNode for export. AsIntermediate
 * returns an empty list when Export is not checked. Otherwise it builds one header node with the
 * title, the topic id and a bold text snippet holding the title.
 */
using lannevik.Edit;
using lannevik.Edit.Structure;
using System.Collections.Generic;
using System.Drawing;

namespace Documenter.Structure
{
	/// <summary>
	/// Noten des Typs Kapitel.
	/// </summary>
	public class ChapterNodeData : TextNodeData, TextTreeItemInterface
	{
		public ChapterNodeData()
			:base()
		{
			TextNodeType = TextNodeTypes.Chapter;
		}

		/// <summary>
		/// Das Kapitel ist eine Überschrift.
		/// </summary>
		public TextNodeTypes ItemType
		{
			get
			{
				return TextNodeTypes.Chapter;
			}
		}

		/// <summary>
		/// Erzeugt eine ContentNode.
		/// </summary>
		/// <param name="ParentNode"></param>
		/// <param name="SubItems"></param>
		/// <returns></returns>
		public override List<ContentNode> AsIntermediate(ContentNode ParentNode, List<TextTreeItem> SubItems)
		{
			ContentNode node;
			List<ContentNode> dest = new List<ContentNode>();
			if (Export != lannevik.Actuator.TickStates.Checked)
				return dest;
			node = new ContentNode(ParentNode, ContentType.Header);
			node.Title = Title;
			node.TopicId = TopicId;
			Snippet snippet = new Snippet(SnippetTypes.Text, FontStyle.Bold, "", 0);
			snippet.Value = Title;
			node.Snippets.Add(snippet);

			dest.Add(node);
			// Sub items are added as SubContentNodes of the header, not to dest, so the returned
			// list holds just the one header node.
			foreach (TextTreeItem item in SubItems)
				node.SubContentNodes.AddRange(item.AsIntermediate(node));

			return dest;
		}
	}
}
