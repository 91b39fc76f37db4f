/*
 * Extension methods that treat the radio buttons under a control as a choice among enum members,
 * with each button's parsed name giving its member. The generic GetChecked and SetChecked walk the
 * whole control tree depth-first, descending into every child that is not a RadioButton. The
 * Type-based GetChecked looks only at direct children. A button whose name is not a member is
 * skipped, because the parse throws into an empty catch.
 */
using System;

namespace lannevik.Generic.Actuator
{
    public static class RadioButtons
    {

        /// <summary>
        /// Discards the found flag, so the caller cannot tell "nothing checked" from a checked
        /// button for the first enum value.
        /// </summary>
        public static EnumerationType GetChecked<EnumerationType>(this System.Windows.Forms.Control RootForm)
        {
            EnumerationType Enum;

           RootForm.GetChecked<EnumerationType>(out Enum);

            return Enum;
        }

        /// <summary>
        /// Sets Value to the first value Enum.GetValues yields before searching. Each nested call
        /// resets it the same way, so on a false return it still holds that value.
        /// </summary>
        public static bool GetChecked<EnumerationType>(this System.Windows.Forms.Control RootForm, out EnumerationType Value)
        {
            EnumerationType Enum = (EnumerationType)(System.Enum.GetValues(typeof(EnumerationType)).GetValue(0));

            Value = Enum;
            foreach (System.Windows.Forms.Control ctrl in RootForm.Controls)
            {
                try
                {
                    // Any other control, container or not, is searched recursively, and the first
                    // checked button found anywhere below it ends the search with true.
                    if (ctrl.GetType() == typeof(System.Windows.Forms.RadioButton))
                    {
                        if ((ctrl as System.Windows.Forms.RadioButton).Checked)
                        {
                            string name = UniControls.ParseControlName(ctrl.Name);
                            Enum = (EnumerationType)System.Enum.Parse(typeof(EnumerationType), name, true);
                            Value = Enum;
                            return true;

                        }
                    }
                    else if (ctrl.GetChecked<EnumerationType>(out Value) == true)
                        return true;
                }
                catch (System.Exception ex) { }
            }
            return false;
        }

        /// <summary>
        /// Returns the parsed member boxed as object, or null when no direct child RadioButton is
        /// both checked and parseable.
        /// </summary>
        public static object GetChecked(this System.Windows.Forms.Control RootForm, Type EnumerationType)
        {
            foreach (System.Windows.Forms.Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(System.Windows.Forms.RadioButton))
                    {
                        if ((ctrl as System.Windows.Forms.RadioButton).Checked)
                        {
                            string name = UniControls.ParseControlName(ctrl.Name);
                            
                            return System.Enum.Parse(EnumerationType, name, true);
                        }
                    }                
                }
                catch (System.Exception ex) { }
            }
            return null;
        }

        /// <summary>
        /// Every RadioButton in the tree is set, so buttons in separate group boxes all follow the
        /// same value: the matching one is checked and all others are cleared.
        /// </summary>
        public static void SetChecked<EnumerationType>(this System.Windows.Forms.Control RootForm, EnumerationType Value)
        {
            foreach (System.Windows.Forms.Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(System.Windows.Forms.RadioButton))
                    {
                        string name = UniControls.ParseControlName(ctrl.Name);
                        // Parses against Value's runtime type. The boxed result is then compared
                        // with Value by Equals, which matches only the same enum type and value.
                        object EnumName = (EnumerationType)System.Enum.Parse(Value.GetType(), name, true);

                        (ctrl as System.Windows.Forms.RadioButton).Checked = EnumName.Equals(Value);
                    }
                    else
                        RadioButtons.SetChecked(ctrl, Value);

                }
                catch (System.Exception ex) { }
            }
        }
    }
}
