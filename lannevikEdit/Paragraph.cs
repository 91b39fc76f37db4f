/*
 * A paragraph with a frame style, a border value starting at 1, a horizontal alignment and an
 * initially empty list of snippets.
 */
using System.Collections.Generic;
using System.Windows;

namespace lannevik.Edit
{
    public class Paragraph
    {
        public FrameStyles FrameStyle;
        public int Border = 1;
        public HorizontalAlignment HorizontalAlignment;
        public List<Snippet> Snippets = new List<Snippet>();

        public Paragraph() { }
    }
}
