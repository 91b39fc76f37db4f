/*
 * Treats the drop-down items of a menu item as a radio group over an enum, where each child item's
 * name is the parent's name followed by a member name. SetChecked ticks the item whose member
 * equals the value and unticks the others, and GetChecked reports the first ticked item. Only
 * direct ToolStripMenuItem children are considered, so separators and other item types are passed
 * over.
 */
using System.Text.RegularExpressions;

namespace lannevik.Generic.Actuator
{
    public class MenuRadioItems<EnumerationType>
    {
        /// <summary>
        /// Passes the position after the first underscore to Subtext when that underscore is past
        /// position 0. Otherwise the regex takes what follows a lowercase prefix, an uppercase run
        /// and another lowercase run, so "mnuFileOpen" yields "Open". A name that does not match
        /// yields an empty string.
        /// </summary>
        public static string ParseControlName(string Name)
        {
            int index = Name.IndexOf('_');
            if (index > 0)
                return StringExtensions.Edit.Subtext(Name, index + 1, 128);

            Regex regEx = new Regex("^([a-z0-9]+)([A-Z]+)([a-z0-9]+)(?<GET>[a-zA-Z0-9_]+)$");
            Match sMatch = regEx.Match(Name);
            bool match = sMatch.Success;

            return sMatch.Groups["GET"].Value;
        }


        /// <summary>
        /// Cuts the child's name at an offset equal to the length of the parent's name. The child's
        /// leading text itself is not compared with the parent's name.
        /// </summary>
        public static string ParseControlName(System.Windows.Forms.ToolStripMenuItem RootForm, string Name)
        {
            return StringExtensions.Edit.Subtext(Name, RootForm.Name.Length, 32000);
        }

        public static void SetChecked(System.Windows.Forms.ToolStripMenuItem RootForm, EnumerationType Value)
        {
            foreach (System.Windows.Forms.ToolStripItem ctrl in RootForm.DropDownItems)
            {
                try
                {
                    if (ctrl.GetType() == typeof(System.Windows.Forms.ToolStripMenuItem))
                    {
                        System.Windows.Forms.ToolStripMenuItem mnu = ctrl as System.Windows.Forms.ToolStripMenuItem;

                        string name = ParseControlName(RootForm, mnu.Name);
                        // A child whose name is not a member throws here and keeps its checked
                        // state unchanged.
                        EnumerationType EnumName = (EnumerationType)System.Enum.Parse(typeof(EnumerationType), name, true);
                        mnu.Checked = EnumName.Equals(Value);
                    }
                }
                catch (System.Exception ex) { }
            }
        }

        /// <summary>
        /// Value is a full item name, not a member name, and it is cut the same way as the
        /// children's names. A parse failure here is not caught and reaches the caller.
        /// </summary>
        public static void SetChecked(System.Windows.Forms.ToolStripMenuItem RootForm, string Value)
        {
            string name = ParseControlName(RootForm, Value);
            EnumerationType EnumName = (EnumerationType)System.Enum.Parse(typeof(EnumerationType), name, true);

            MenuRadioItems<EnumerationType>.SetChecked(RootForm, EnumName);
        }

        public static EnumerationType GetChecked(System.Windows.Forms.ToolStripMenuItem RootForm)
        {
            // This is the result when no item is ticked or the ticked one does not parse: the
            // first value that Enum.GetValues yields.
            EnumerationType e = (EnumerationType)(System.Enum.GetValues(typeof(EnumerationType)).GetValue(0));

            foreach (System.Windows.Forms.ToolStripItem ctrl in RootForm.DropDownItems)
            {
                try
                {
                    if (ctrl.GetType() == typeof(System.Windows.Forms.ToolStripMenuItem))
                    {
                        System.Windows.Forms.ToolStripMenuItem mnu = ctrl as System.Windows.Forms.ToolStripMenuItem;

                        if (mnu.Checked)
                        {
                            string name = MenuRadioItems<EnumerationType>.ParseControlName(RootForm, mnu.Name);
                            e = (EnumerationType)System.Enum.Parse(typeof(EnumerationType), name, true);
                            // Stops at the first ticked item, so any later ticked items are
                            // ignored.
                            break;
                        }

                    }
                }
                catch (System.Exception ex) { }
            }
            return e;
        }
    }
}
