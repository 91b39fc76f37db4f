/*
 * Treats the drop-down items of a ToolStripMenuItem as a radio group for an enum type. Each child
 * item's name, with the parent's name removed from its front, is parsed as an enum member.
 * SetChecked checks the item equal to a given value and unchecks the others that parse. GetChecked
 * returns the member of the first checked item, or the first value from Enum.GetValues when none
 * is checked or it can't be parsed. Non-menu items such as separators are passed over.
 */
using System;
using lannevik.Actuator;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using lannevik.Framework;

using lannevik.Types;

namespace lannevik.Generics.Actuator
{
    using Enum = System.Enum;

    //
    //  Checked Radio Menu items
    //

    public class MenuRadioItems<EnumerationType>
    {
        /// <summary>
        /// When the name holds an underscore after its first character, the text after that
        /// underscore is returned, e.g. "mnu_Large" gives "Large".
        /// </summary>
        public static String ParseControlName(String Name)
        {
            Int32 pos = Name.IndexOf('_');

            if (pos > 0)
            {

                return Name.Subtext(pos + 1, 128);
            }

            // The pattern wants a lowercase/digit run, an uppercase run and another
            // lowercase/digit run, then captures the rest as GET. For example, "cbxAbcRest" gives
            // "Rest".
            Regex dp = new Regex("^([a-z0-9]+)([A-Z]+)([a-z0-9]+)(?<GET>[a-zA-Z0-9_]+)$"); // text control in control

            Match ma = dp.Match(Name);

            if (ma.Success)
            {
                return ma.Groups["GET"].Value;
            }

            // When the match fails, the GET group's Value is the empty string.
            return ma.Groups["GET"].Value;
        }

        /// <summary>
        /// Subtext starts at the length of the parent's name, so the child's name is expected to
        /// begin with the parent's name, e.g. "mnuSpeedFast" under "mnuSpeed".
        /// </summary>
        public static String ParseControlName(ToolStripMenuItem RootForm, String Name)
        {
            return Name.Subtext(RootForm.Name.Length, 32000);
        }

        public static void SetChecked(ToolStripMenuItem RootForm, EnumerationType Value)
        {
            String ActuatorName;
            EnumerationType ATV;
            ToolStripMenuItem atms;

            foreach (ToolStripItem ctrl in RootForm.DropDownItems)
            {
                try
                {
                    if (ctrl.GetType() == typeof(ToolStripMenuItem))
                    {
                        atms = (ToolStripMenuItem)ctrl;

                        ActuatorName = ParseControlName(RootForm, atms.Name);
                        ATV = (EnumerationType)Enum.Parse(typeof(EnumerationType), ActuatorName, true);

                        // An item whose name fails to parse throws before this assignment and
                        // keeps its current checked state.
                        atms.Checked = ATV.Equals(Value);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Value is a full item name, so the parent prefix is stripped as for child names. This
        /// Enum.Parse is outside any try, so a name that is not a member throws to the caller.
        /// </summary>
        public static void SetChecked(ToolStripMenuItem RootForm, String Value)
        {
            EnumerationType ATV;
            String sv = ParseControlName(RootForm, Value);

            ATV = (EnumerationType)Enum.Parse(typeof(EnumerationType), sv, true);

            SetChecked(RootForm, ATV);
        }


        public static EnumerationType GetChecked(ToolStripMenuItem RootForm)
        {
            String ActuatorName;
            // Returned unchanged when no item is checked.
            EnumerationType ATV = (EnumerationType)(Enum.GetValues(typeof(EnumerationType)).GetValue(0));
            ToolStripMenuItem atms;

            foreach (ToolStripItem ctrl in RootForm.DropDownItems)
            {
                try
                {
                    if (ctrl.GetType() == typeof(ToolStripMenuItem))
                    {
                        atms = (ToolStripMenuItem)ctrl;

                        if (atms.Checked)
                        {
                            ActuatorName = ParseControlName(RootForm, atms.Name);
                            ATV = (EnumerationType)Enum.Parse(typeof(EnumerationType), ActuatorName, true);
                            // Stops at the first checked item, so later checked items are ignored.
                            break;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return ATV;
        }
    }
}
