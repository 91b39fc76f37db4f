/*
 * Holds a document's font table and its list of top-level content nodes, both created empty by the
 * constructor.
 */
using System.Collections.Generic;
using System.Windows;

namespace lannevik.Edit
{
    public class Document
    {
        public Dictionary<string, string> Fonts;
        public List<ContentNode> Paragraphs;
        public List<Attributes> Metas;
        public Document() 
        {
            Fonts = new Dictionary<string, string>();
            Paragraphs = new List<ContentNode>();
        }

        /// <summary>
        /// Gives the first content node, or null when the document has no paragraphs yet.
        /// </summary>
        public ContentNode Paragraph
        {
            get
            {
                if(Paragraphs.Count==0) return null;
                return Paragraphs[0];
            }
        }
    }
}
