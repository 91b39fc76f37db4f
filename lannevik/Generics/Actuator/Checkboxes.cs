/*
 * Reads and sets the checked state of the CheckBox controls directly inside a container as values
 * of an enum type. Each box is matched to an enum member through the name that
 * UniControls.ParseControlName takes from the control's name. GetChecked tests one member,
 * GetAllChecked ORs the values of all checked boxes into one long mask, and SetChecked checks
 * every box whose member shares a bit with a mask. Only direct children are scanned, not nested
 * panels. A box whose parsed name is not a member is skipped, because the parse exception is
 * caught inside the loop.
 */
using System;
using lannevik.Actuator;
using System.Windows.Forms;
using lannevik.Framework;

namespace lannevik.Generics.Actuator
{
    using Enum = System.Enum;

    public class CheckBoxes<EnumerationType>
    {
        /// <summary>
        /// Both sides are compared as Int64, so enums with any underlying integer type work. The
        /// method returns true at the first checked box whose member has the same numeric value as
        /// Value, and false when no checked box matches.
        /// </summary>
        public static bool GetChecked(Control RootForm, EnumerationType Value)
        {
            foreach (Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(CheckBox))
                    {

                        if (((CheckBox)ctrl).Checked)
                        {
                            String item = UniControls.ParseControlName(ctrl.Name);

                            // The parse ignores case, so a control named for "large" matches the
                            // member Large.
                            if (Convert.ToInt64(Enum.Parse(typeof(EnumerationType), item, true)) ==
                                 Convert.ToInt64((object)Value))
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return false;
        }

        public static long GetAllChecked(Control RootForm)
        {
            long Retval;
            String item;

            // This start value is only a placeholder; each checked box overwrites it before it is
            // used.
            EnumerationType ET = (EnumerationType)(Enum.GetValues(typeof(EnumerationType)).GetValue(0));

            Retval = 0;

            foreach (Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(CheckBox))
                    {

                        if (((CheckBox)ctrl).Checked)
                        {
                            item = UniControls.ParseControlName(ctrl.Name);

                            ET = (EnumerationType)Enum.Parse(typeof(EnumerationType), item, true);

                            // Example: if the boxes for members with values 1 and 4 are checked,
                            // Retval goes 0 → 1 → 5. Unchecked boxes add nothing, so no checked
                            // boxes gives 0.
                            Retval = Retval | Convert.ToInt64((object)ET);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return Retval;
        }

        public static void SetChecked(Control RootForm, long Value)
        {
            string CtrlName;
            long RequestedValue;

            foreach (Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(CheckBox))
                    {
                        CtrlName = UniControls.ParseControlName(ctrl.Name);
                        // A box is checked when the mask shares any bit with its member and
                        // unchecked otherwise. Example: Value 5 checks the boxes for 1 and 4 and
                        // unchecks the one for 2. A member whose value is 0 is never checked.
                        RequestedValue = Convert.ToInt64(Enum.Parse(typeof(EnumerationType), CtrlName, true));

                        ((CheckBox)ctrl).Checked = ((Value & RequestedValue) > 0);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// The enum value is converted to its Int64 form and handed to the mask overload, so a
        /// flags value combined with | checks one box for each of its bits.
        /// </summary>
        public static void SetChecked(Control RootForm, EnumerationType Value)
        {
            SetChecked(RootForm, Convert.ToInt64((object)Value));
        }
    }
}
