/*
 * Keeps the parent form and global state in static fields set by Init, shared by every instance,
 * and splits a column part into name and width.
 */
using System.Collections.Generic;

namespace CSVEditor
{
    public class FormsCSV
    {
        static GlobalVars global;

        static System.Windows.Forms.Form parent_form;

        public void Init(System.Windows.Forms.Form ParentForm, GlobalVars Global)
        {
            parent_form = ParentForm;

            global = Global;
        }

        public List<string> DissectPart(string Part)
        {
            List<string> result = new List<string>();

            // Takes the text inside a trailing pair of brackets as the width, as in "Price[80]".
            string size_str = lannevik.Text.Matches.MatchPattern(Part, @".*\[(.*)\]$");

            if(size_str == null)
            {
                // Without a bracket suffix the whole part is the name and the width defaults to
                // "100".
                result.Add(Part);

                result.Add("100");  // Width
            }
            else
            {
                // Drops the width and its two brackets: for "Price[80]", 9 - 2 - 2 leaves 5
                // characters, "Price".
                result.Add( lannevik.Text.Edit.Lefttext(Part, Part.Length - size_str.Length - 2) );

                result.Add(size_str);
            }

            return result;
        }
    }
}
