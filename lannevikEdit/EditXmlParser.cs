/*
 * Turns rich text into a list of content nodes. ParseRichText loads the text into a reused
 * rich-text box and passes the box's XML to ParseXaml. ParseXaml reads the default font and walks
 * the Section children: each paragraph becomes one node, and each list becomes one node whose
 * children are list items. Text runs become snippets whose font family and size fall back to the
 * paragraph's, then to the default font. Results go into one shared list that is cleared on every
 * call, so a returned list is overwritten by the next parse.
 */
#define TRACE

using System;
using System.Collections.Generic;
using lannevik.Text;
using lannevik.Framework;
using lannevik.Xml;
using lannevik.Edit;
using lannevik.Edit.Actuator;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using lannevik.IO;
using lannevik.Transform;
using System.Drawing;

namespace lannevik.Edit
{
    public class EditXmlParser
    {
        /// <summary>
        /// The content type given here reaches every plain paragraph node; list containers and list
        /// items get their own fixed types.
        /// </summary>
        public List<ContentNode> ParseRichText(string RichText, ContentNode ParentNode, ContentType contentType = ContentType.Paragraph)
        {
            rich_text_box.Clear();
            rich_text_box.Value = RichText;
            
            return ParseXaml(rich_text_box.Xml, ParentNode, contentType);
        }

        /// <summary>
        /// The XML must hold a Defaults node with a Font child and a Section node. default_font is
        /// set here before any paragraph is parsed, because paragraph parsing falls back to it.
        /// </summary>
        public List<ContentNode> ParseXaml(XmlNode Xml, ContentNode ParentNode, ContentType contentType)
        {
            content_nodes.Clear();
            default_font = Transform.XmlToValue.ToFont(Xml.FindSubNode("Defaults").FindSubNode("Font"));

            LoopSubItemsDipatcher(ParentNode, content_nodes, Xml.FindSubNode("Section").SubNodes, contentType);

            return content_nodes;
        }

        /// <summary>
        /// Element names are matched case-insensitively, and any element other than paragraph or
        /// list is skipped. A paragraph is added here directly, while ParseList adds its own node
        /// to the same list.
        /// </summary>
        private void LoopSubItemsDipatcher(ContentNode ParentNode, List<ContentNode> ContentNodes, List<XmlNode> SubItems, ContentType contentType)
        {
            foreach (XmlNode Node in SubItems)
            {
                switch (Node.Name.ToLower())
                {
                    case "paragraph":
                        ContentNodes.Add(ParseParagraph(ParentNode, Node, contentType));
                        break;
                    case "list":
                        ParseList(ParentNode, ContentNodes, Node, contentType);
                        break;
                }
            }
        }

        private ContentNode ParseParagraph(ContentNode ParentNode, XmlNode ParagraphNode, ContentType contentType)
        {
            // Simple Case
            ContentNode Paragraph = new ContentNode(ParentNode, contentType);
            
            // Missing paragraph attributes fall back to the default font. Sizes are written and
            // parsed with the invariant culture, so a size such as 12.5 round-trips in any locale.
            String LastFontFamily = GetAttributeOrDefault(ParagraphNode, "FontFamily", default_font.Name);
            String LastFontSizeString = GetAttributeOrDefault(ParagraphNode, "FontSize", default_font.Size.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            Double LastFontSize = double.Parse(LastFontSizeString, System.Globalization.NumberFormatInfo.InvariantInfo);

            // Defaults to Left when there is no TextAlignment attribute; the string is converted
            // to HorizontalAlignment by its name.
            String TextAlignmentString = GetAttributeOrDefault(ParagraphNode, "TextAlignment", "Left");

            Paragraph.HorizontalAlignment = TransformString.StringToEnum<HorizontalAlignment>(TextAlignmentString);

            // Each child keeps the paragraph's family and size unless it sets its own. Bold,
            // italic and underline are not inherited; each is off when the child lacks that
            // attribute.
            foreach(XmlNode SubNode in ParagraphNode.SubNodes)
            {
                // Inline images skip the font handling below.
                if (SubNode.Name == "InlineImage") { ParseInlineImage(Paragraph, SubNode); continue; }

                String FontFamily = GetAttributeOrDefault(SubNode, "FontFamily", LastFontFamily);
                Double FontSize = double.Parse(GetAttributeOrDefault(SubNode, "FontSize", LastFontSize.ToString(System.Globalization.NumberFormatInfo.InvariantInfo)), System.Globalization.NumberFormatInfo.InvariantInfo);
                Boolean FontBold = IsAttributeEqual(SubNode, "FontWeight", "bold");
                Boolean FontItalic = IsAttributeEqual(SubNode, "FontStyle", "italic");
                Boolean FontUnderline = IsAttributeEqual(SubNode, "TextDecorations", "underline");
                

                // A child with a run yields a text snippet only if the run has a text node. Either
                // way the child is finished, so a child holding both a run and a line break gives
                // only the text.
                XmlNode TextNode = SubNode.FindSubNode("run");

                if (TextNode != null)
                {
                    TextNode = TextNode.FindSubNode("#text");

                    if (TextNode != null)
                    {
                        Snippet snippet = new Snippet(SnippetTypes.Text, FontFamily, FontSize, FontBold, FontItalic, FontUnderline);
                        snippet.Value = TextNode.Value;
                        Paragraph.Snippets.Add(snippet);
                    }
                    continue;
                }

                // A line break takes the paragraph's font family and size, not the child's own,
                // but keeps the child's bold, italic and underline flags.
                TextNode = SubNode.FindSubNode("LineBreak");

                if (TextNode != null)
                {
                    Snippet snippet = new Snippet(SnippetTypes.Break, LastFontFamily, LastFontSize, FontBold, FontItalic, FontUnderline);
                    Paragraph.Snippets.Add(snippet);
                    continue;
                }
            }

            return Paragraph;
        }


        /// <summary>
        /// Stores the node's value and its Width and Height attributes as parameter strings such as
        /// "Width 100"; the font name is empty and the size is zero.
        /// </summary>
        private void ParseInlineImage(ContentNode ContentNode, XmlNode InlineImageNode)
        {
            Snippet snippet = new Snippet(SnippetTypes.Image, System.Drawing.FontStyle.Regular, "", 0);
            snippet.Value = InlineImageNode.Value;
            snippet.Parameters.Add("Width " + InlineImageNode.Attributes["Width"]);
            snippet.Parameters.Add("Height " + InlineImageNode.Attributes["Height"]);
            ContentNode.Snippets.Add(snippet);
        }

        /// <summary>
        /// Builds one UnsortedList node with one ListItem child per entry. Each paragraph inside an
        /// entry is parsed, and its snippets are merged into the item, with a break snippet between
        /// consecutive paragraphs. The per-paragraph nodes themselves are dropped. For example, an
        /// entry holding paragraphs A and B gives snippets A, Break, B.
        /// </summary>
        private void ParseList(ContentNode ParentNode, List<ContentNode> ContentNodes, XmlNode ListNode, ContentType contentType)
        {
            ContentNode ListParagraph = new ContentNode(ParentNode, ContentType.UnsortedList);
            ContentNode ListItemParagraph;
            ContentNode SubParagraph;

            foreach (XmlNode ListItem in ListNode.SubNodes)
            {
                SubParagraph = null;
                ListItemParagraph = new ContentNode(ListParagraph, ContentType.ListItem);

                foreach (XmlNode ListItemSubNode in ListItem.SubNodes)
                {
                    if (SubParagraph != null) ListItemParagraph.Snippets.Add(new Snippet(SnippetTypes.Break));

                    SubParagraph = ParseParagraph(ListParagraph, ListItemSubNode, contentType);
                    ListItemParagraph.Snippets.AddRange(SubParagraph.Snippets);
                }

                ListParagraph.SubContentNodes.Add(ListItemParagraph);
            }

            ContentNodes.Add(ListParagraph);
        }

        /// <summary>
        /// Returns DefaultResult when the attribute is absent. Otherwise the case-insensitive path
        /// lowercases only the attribute value, so CmpValue must already be lowercase: a FontWeight
        /// of "Bold" matches "bold".
        /// </summary>
        private bool IsAttributeEqual(XmlNode Node, String AttributeName, String CmpValue, bool CaseSensitiveCompare = false, bool DefaultResult = false)
        {
            if (!Node.Attributes.ContainsKey(AttributeName)) return DefaultResult;

            String Value = Node.Attributes[AttributeName];

            if (CaseSensitiveCompare) return Value == CmpValue;
            else return Value.ToLower() == CmpValue;
        }

        /// <summary>
        /// When the attribute is absent, returns DefaultResult, which is null unless a value is
        /// passed; a present attribute is returned unchanged.
        /// </summary>
        private string GetAttributeOrDefault(XmlNode Node, string AttributeName, string DefaultResult = null)
        {
            if (!Node.Attributes.ContainsKey(AttributeName)) return DefaultResult;

            return Node.Attributes[AttributeName];
        }

        /// <summary>
        /// Reused across calls to turn rich text into XML.
        /// </summary>
        private RichTextBoxWPF rich_text_box = new RichTextBoxWPF();

        private List<ContentNode> content_nodes = new List<ContentNode>();

        /// <summary>
        /// Set by ParseXaml and read by ParseParagraph as the last fallback for font family and
        /// size.
        /// </summary>
        private System.Drawing.Font default_font;
    }
}
