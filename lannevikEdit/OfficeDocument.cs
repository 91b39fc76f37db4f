/*
 * Result of reading a Word document: the accepted formatted paragraphs, plus text values that
 * callbacks store by key.
 */
using System.Collections.Generic;
using lannevik.Transform;
using lannevik.Text;
using lannevik.Types;

namespace lannevik.Edit
{
    public class OfficeDocument
    {
        public List<Paragraph> Paragraphs;
        public xDictionary<string, string> PlainTexts = new xDictionary<string, string>();
    }
}
