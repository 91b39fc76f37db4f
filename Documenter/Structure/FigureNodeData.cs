/*
 * Turns a figure node into a single figure ContentNode for export. AsIntermediate returns an empty
 * list when Export is unchecked. Otherwise it copies the title and topic id, puts the image data
 * of ScaledImage into an image snippet, and appends two size entries to the node's Width list.
 */
using lannevik.Edit;
using lannevik.Edit.Structure;
using lannevik.Structure;
using System.Collections.Generic;
using System.Drawing;

namespace Documenter.Structure
{
	/// <summary>
	/// Noten des Typs Figure.
	/// </summary>
	public class FigureNodeData : TextNodeData, TextTreeItemInterface
	{
		/// <summary>
		/// Holds the image of the most recent AsIntermediate call, used there for the size
		/// calculation.
		/// </summary>
		System.Drawing.Image image;
		public ScaledImage ScaledImage;

		public FigureNodeData()
			: base()
		{
			TextNodeType = TextNodeTypes.Figure;
		}

		/// <summary>
		/// Die Grafik ist eine Figure.
		/// </summary>
		public TextNodeTypes ItemType
		{
			get
			{
				return TextNodeTypes.Figure;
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
			Snippet snippet = null;

			node = new ContentNode(ParentNode, ContentType.Figure);
			node.Title = Title;
			node.TopicId = TopicId;

			snippet = new Snippet(SnippetTypes.Image, FontStyle.Regular, "", 0);
			// ScaledImage is read without a null check, so it must be set before export.
			snippet.Value = ScaledImage.ImageData;
			image = ScaledImage.Image;
			// Width gets two entries, first from the width and then from the height, each
			// multiplied by ScaleWidth and truncated to int. For example, 800 by 600 at 0.5 gives
			// 400 and 300.
			node.Width.Add((int)(image.Width * ScaledImage.ScaleWidth));
			node.Width.Add((int)(image.Height * ScaledImage.ScaleWidth));
			node.Snippets.Add(snippet);
			dest.Add(node);
			return dest;

		}
	}
}
