/*
 * Holds a code block as RTF and turns it into intermediate content nodes for export. The RTF lives
 * in Data as UTF-8 bytes and is mirrored in a string cache that RichText fills lazily, with a
 * one-paragraph empty RTF document standing in when there is no data. AsIntermediate emits an
 * optional title node and one code node whose snippets come from a shared rich text parser.
 */
using System;
using System.Collections.Generic;
using lannevik.Edit;
using lannevik.Types;
using System.Drawing;
using lannevik.Structure;
using lannevik.Transform;
using lannevik.Generic.Structure;
using lannevik.Actuator;

namespace Documenter.Structure
{
    public class CodeNodeData : TextNodeData, TextTreeItemInterface
    {
        public String Text;
        /// <summary>
        /// UTF-8 bytes of the RTF text; cache only mirrors them as a string.
        /// </summary>
        public Byte[] Data;
        private string cache;
        private String empty_rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\nouicompat\\deflang1031{\\fonttbl{\\f0\\fnil\\fcharset0 Calibri;}}\r\n{\\*\\generator Riched20 10.0.17763}\\viewkind4\\uc1 \r\n\\pard\\sa200\\sl276\\slmult1\\f0\\fs22\\lang7\\par\r\n}\r\n";

        static private EditXmlParser parser; // beim ersten Gebrauch erzeugt: er hält die WPF-Box

        public CodeNodeData()
        {
            TextNodeType = TextNodeTypes.Code;
            Fields.SetPublicDefaults(this, InitDefaultMode.Overwrite_prefilled);
        }

        public String RichText
        {
            get
            {
                // An empty cache counts as unfilled, so it is decoded from Data again, or replaced
                // by empty_rtf when Data is null.
                if (cache.IsEmpty())
                {
                    if (Data != null)
                    {
                        cache = TransformArray.ArrayToString(Data, EncodingTypes.Utf8);
                    }
                    else
                    {
                        cache = empty_rtf;
                    }
                }
                return cache;
            }

            set
            {
                if (value == null)
                {
                    value = empty_rtf;
                }
                // Data and cache are set together so they stay in sync, and Text is cleared once
                // RichText holds the content.
                Data = TransformString.StringToArray(value, EncodingTypes.Utf8);
                cache = value;
                Text = null;
            }
        }

        public TextNodeTypes ItemType
        {
            get
            {
                return TextNodeType;
            }
        }

        public override List<ContentNode> AsIntermediate(ContentNode ParentNode, List<TextTreeItem> SubItems)
        {
            List<ContentNode> r = new List<ContentNode>();
            List<ContentNode> parsedNodes = new List<ContentNode>();
            ContentNode titleNode,codeNode;

            // Nodes not marked for export yield an empty list; otherwise the result holds the code
            // node, preceded by a title node when Title is set, so it has 1 or 2 entries.
            if (Export != TickStates.Yes)
            {
                return r;
            }
            if (Title.IsNotEmpty())
            {
                titleNode = new ContentNode(ParentNode,ContentType.Custom);
                titleNode.Title = Title;
                if (TopicId.IsNotEmpty())
                {
                    titleNode.TopicId = TopicId;
                }
                else
                {
                    // Without a TopicId, the title node gets the current tick count as its id,
                    // which changes on every call.
                    titleNode.TopicId = DateTime.Now.Ticks.ToString();
                }
                r.Add(titleNode);
            }

            codeNode = new ContentNode(ParentNode,ContentType.Code);
            // The foreach below casts each parsed node to Paragraph, so ParseRichText must return
            // Paragraph instances for ContentType.Code.
            parsedNodes.AddRange((parser = parser ?? new EditXmlParser()).ParseRichText(this.RichText, codeNode, ContentType.Code));
            // All parsed paragraphs are merged into the single code node, codeNode. Each one is followed
            // by a code snippet with null text and size 11.
            foreach (Paragraph parsed in parsedNodes)
            {
                codeNode.Snippets.AddRange(parsed.Snippets);
                Snippet s = new Snippet(SnippetTypes.Code, FontStyle.Regular, null, 11);
                codeNode.Snippets.Add(s);
            }
            r.Add(codeNode);

            return r;
        }
    }
}
