/*
 * Extends a paragraph into a node of a content tree, with a parent link, child nodes, title, topic
 * id, indent level, widths and content type. Each constructor records the parent but does not add
 * the node to the parent's SubContentNodes, so callers must do that. Most constructors generate a
 * topic id, one takes a given id, and the document-root type replaces the generated id with a
 * fixed one.
 */
using System;
using System.Collections.Generic;
using lannevik.Basic;
using lannevik.Edit.Structure;
using System.Windows;

namespace lannevik.Edit
{
   public class ContentNode : Paragraph
    {
        public ContentNode Parent;
        public String Title;
        public String TopicId;
        public int IndentLevel;
        public List<int> Width = new List<int>();
        public ContentType ContentType;
        public List<ContentNode> SubContentNodes = new List<ContentNode>();

        public ContentNode(ContentNode ParentParagraph) 
        {
            this.Parent = ParentParagraph;

            this.TopicId = ContentUID.CreateTopicId();
        }

        /// <summary>
        /// Uses the given id instead of generating one; the cast turns the text value into a
        /// string.
        /// </summary>
        public ContentNode(ContentNode ParentParagraph, lannevik.Types.Text TopicId)
        {
            this.Parent = ParentParagraph;
            this.TopicId = (string)TopicId;            
        }

        public ContentNode(ContentNode ParentParagraph, ContentType ParagraphType)
            : this(ParentParagraph)
        {
            this.ContentType = ParagraphType;

            if (ParagraphType == ContentType.DocumentRoot)
            {
                // Overrides the id made by the chained constructor, so every root node carries
                // this same fixed id.
                this.TopicId = "documentroot";
            }
        }

        /// <summary>
        /// HorizontalAlignment is inherited from Paragraph; this constructor leaves the content
        /// type at its default.
        /// </summary>
        public ContentNode(ContentNode ParentParagraph, HorizontalAlignment HorizontalAlignment, int IndentLevel)
            : this(ParentParagraph)
        {
            this.HorizontalAlignment = HorizontalAlignment;
            this.IndentLevel = IndentLevel;
        }

    }
}
