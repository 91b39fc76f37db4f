/*
 * Extension methods that read and set which RadioButton in a control tree stands for which member
 * of an enum. The member comes from UniControls.ParseControlName applied to the button's name. The
 * generic GetChecked and SetChecked recurse into every child that is not a RadioButton, so buttons
 * in nested panels and group boxes are reached. The Type-based GetChecked looks only at direct
 * children. A button whose name doesn't parse is skipped, because the exception is caught per
 * control.
 */
using System;
using lannevik.Actuator;
using System.Windows.Forms;
using lannevik.Framework;
using lannevik.Types;
using lannevik.Dispatcher;

namespace lannevik.Generics.Actuator
{
    using Enum = System.Enum;

    // 
    // Enumerates and sets the checked state of a set of radio buttons 
    //
    // WARNING !!! Only a single radio button in a group can be the checked state at any time !
    // 

    public static class RadioButtons
    {
        /// <summary>
        /// The bool from the out overload is dropped, so "nothing checked" and "first member
        /// checked" both come back as the first value from Enum.GetValues.
        /// </summary>
        public static EnumerationType GetChecked<EnumerationType>(this Control RootForm)
        {
            EnumerationType ATV;

            RootForm.GetChecked<EnumerationType>(out ATV);

            return ATV;
        }

        /// <summary>
        /// Searches depth first in Controls order and returns true at the first checked button
        /// found. It returns false, with Value left as the first enum value, when none is found.
        /// </summary>
        public static bool GetChecked<EnumerationType>(this Control RootForm, out EnumerationType Value)
        {
            String ActuatorName;
            EnumerationType ATV = (EnumerationType)(Enum.GetValues(typeof(EnumerationType)).GetValue(0));

            Value = ATV;

            foreach (Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(RadioButton))
                    {
                        if (((RadioButton)ctrl).Checked)
                        {
                            ActuatorName = UniControls.ParseControlName(ctrl.Name);
                            // If this parse throws, the catch moves the search on to the next
                            // control, so a wrongly named checked button is passed over.
                            ATV = (EnumerationType)Enum.Parse(typeof(EnumerationType), ActuatorName, true);

                            Value = ATV;

                            return true;
                        }
                    }
                    else
                    {
                        // The recursive search writes into Value directly, and a hit in any nested
                        // container ends the whole search.
                        if (ctrl.GetChecked<EnumerationType>(out Value))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return false;

        }

        /// <summary>
        /// For when the enum type is known only at run time. It returns the boxed member of the
        /// first checked direct child, or null if none is checked or parses.
        /// </summary>
        public static Object GetChecked(this Control RootForm, Type EnumerationType)
        {
            String ActuatorName;

           foreach (Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(RadioButton))
                    {
                        if (((RadioButton)ctrl).Checked)
                        {
                            ActuatorName = UniControls.ParseControlName(ctrl.Name);
                            return Enum.Parse(EnumerationType, ActuatorName, true);                            
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return null;

        }

        /// <summary>
        /// Each button is checked only when its member equals Value, so one call also unchecks the
        /// other buttons for that enum in the whole tree.
        /// </summary>
        public static void SetChecked<EnumerationType>(this Control RootForm, EnumerationType Value)
        {
            String ActuatorName;
            EnumerationType EnumValue;

            foreach (Control ctrl in RootForm.Controls)
            {
                try
                {
                    if (ctrl.GetType() == typeof(RadioButton))
                    {
                        ActuatorName = UniControls.ParseControlName(ctrl.Name);
                        // The runtime type of Value picks the enum to parse against.
                        EnumValue = (EnumerationType)Enum.Parse(Value.GetType(), ActuatorName, true);

                        ((RadioButton)ctrl).Checked = EnumValue.Equals(Value);
                    }
                    else
                    {
                        // Containers are descended into so that nested buttons are set too.
                        ctrl.SetChecked<EnumerationType>(Value);
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
