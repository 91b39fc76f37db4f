/*
 * Copies data between an object's fields and a tree of WinForms controls, pairing each control
 * with the field named by its parsed control name. Push writes field values into controls, and Pop
 * reads control values back into fields. Both classify each control with ParseControlType, handle
 * it by kind, skip labels, and recurse into any other control as a container. Field access goes by
 * name through Fields, and each control sits in its own try block, so one failing control does not
 * stop the rest.
 */
using System;
using System.Text.RegularExpressions;

using lannevik.Generic.Structure;
using lannevik.Interface;
using System.Windows.Forms;

namespace lannevik.Generic.Actuator
{
    public static class UniControls
    {
        /// <summary>
        /// Reports text-like controls, including the lannevik text actuators and ComboBox, as
        /// TextBox so that Push and Pop move them through their Text property. Any other control
        /// keeps its own type.
        /// </summary>
        public static Type ParseControlType(Control Ctrl)
        {
            Type vType;

            Type type = Ctrl.GetType();

            vType = typeof(TextBox);

            if (type == typeof(TextBox)) return vType;
            if (type == typeof(lannevik.Actuator.MatchTextBox)) return vType;
            if (type == typeof(lannevik.Actuator.ServerAddress)) return vType;
            if (type == typeof(lannevik.Actuator.EmailAddressActuator)) return vType;
            if (type == typeof(lannevik.Actuator.MaskedTextLine)) return vType;
            if (type == typeof(lannevik.Actuator.Dialog.FileFolderSelection)) return vType;
            if (type == typeof(lannevik.Actuator.Dialog.FileFolderSelection)) return vType;
            if (type == typeof(ComboBox)) return vType;

            return type;
        }

        /// <summary>
        /// Takes the text after the last underscore, then the text after the last dot within that,
        /// so "txt_Address.City" gives "City". An underscore at position 0, or no underscore, falls
        /// to the regex, which gives "Name" for "txtCustName" and an empty string for a name it
        /// cannot match.
        /// </summary>
        public static string ParseControlName(string Name)
        {
            string name;
            int index  = Name.LastIndexOf('_');
            if (index > 0)
            {
                name = StringExtensions.Edit.Subtext(Name, index + 1);
                index = name.LastIndexOf('.');
                if (index > 0)
                    name = StringExtensions.Edit.Subtext(name, index + 1);
                return name;
            }

            Regex regEx = new Regex("^([a-z0-9]+)([A-Z]+)([a-z0-9]+)(?<GET>[a-zA-Z0-9_]+)$");
            Match sMatch = regEx.Match(Name);
            bool match = sMatch.Success;

            name = sMatch.Groups["GET"].Value;

            return name;
        }

        /// <summary>
        /// Extension form with the arguments in control-first order; it forwards to the
        /// object-first overload.
        /// </summary>
        public static void Push(this Control Root, object DataObj)
        {
            UniControls.Push(DataObj, Root);
        }
        
        /// <summary>
        /// For each direct child, fills the control from the field of the same name. When the field
        /// lookup fails, the control keeps its current value.
        /// </summary>
        public static void Push(this object DataObj, Control Root)
        {
            object Value;
            string Name, Text;
            Type CtrlType;
            foreach (Control ctrl in Root.Controls)
            {
                try
                {
                    CtrlType = ParseControlType(ctrl);
                    Name = ParseControlName(ctrl.Name);
                    if (CtrlType == typeof(TextBox))
                    {
                        if (Fields.GetFieldValueAsString(DataObj, Name, out Text))
                            ctrl.Text = Text;
                        continue;
                    }
                    if (CtrlType == typeof(NumericUpDown))
                    {
                        // Convert.ToDecimal accepts any numeric field. A value outside the
                        // control's Minimum..Maximum range throws on assignment and is swallowed.
                        Value = Fields.GetFieldValue(DataObj, Name);
                        if (Value != null)
                            (ctrl as NumericUpDown).Value = Convert.ToDecimal(Value);
                        continue;
                    }
                    if (CtrlType == typeof(RichTextBox))
                    {
                        if (Fields.GetFieldValueAsString(DataObj, Name, out Text))
                            (ctrl as RichTextBox).Rtf = Text;
                        continue;
                    }
                    if (CtrlType == typeof(CheckBox))
                    {
                        Value = Fields.GetFieldValue(DataObj, Name);
                        if (Value != null)
                        {
                            // A bool sets Checked. Any other value is unboxed as CheckState, which
                            // succeeds only for a boxed CheckState; otherwise it throws and the
                            // box is left unchanged.
                            if (Value is bool)
                                (ctrl as CheckBox).Checked = (bool)Value;
                            else
                                (ctrl as CheckBox).CheckState = (CheckState)Value;
                        }
                        continue;
                    }
                    // ParseControlType does not map MaskedTextBox to TextBox, so it has its own
                    // text branch here.
                    if (CtrlType == typeof(MaskedTextBox))
                    {
                        if (Fields.GetFieldValueAsString(DataObj, Name, out Text))
                            ctrl.Text = Text;
                        continue;
                    }
                    if (CtrlType == typeof(HScrollBar) || CtrlType == typeof(VScrollBar))
                    {
                        Value = Fields.GetFieldValue(DataObj, Name);
                        // Only a field holding an int is applied to a scroll bar.
                        if (Value != null && Value is int)
                            (ctrl as ScrollBar).Value = (int)Value;
                        continue;
                    }
                    // Controls implementing ValueInterface receive the raw field value. This check
                    // comes after the built-in kinds, so such a control whose type maps to one of
                    // them is handled by that branch instead.
                    if (ctrl is ValueInterface)
                    {
                        Value = Fields.GetFieldValue(DataObj, Name);
                        if (Value != null)
                        {
                            try
                            {
                                (ctrl as ValueInterface).Value = Value;
                            }
                            catch (System.Exception ex) { }
                        }
                        continue;
                    }
                    if (CtrlType == typeof(Label))
                        continue;
                    try
                    {
                        // Any remaining control, such as a Panel or GroupBox, is searched for
                        // nested controls using the same object.
                        UniControls.Push(DataObj, ctrl);
                        continue;
                    }
                    catch (Exception ex) { }
                }
                catch (System.Exception ex) { }
            }
            return;
        }

        /// <summary>
        /// Creates a new T through Creator.Create and fills it from the controls.
        /// </summary>
        public static T Pop<T>(this Control RootForm)
        {
            T ob = Creator.Create<T>(true);

            Pop(ob, RootForm);

            return ob;
        }

        public static void Pop(this Control RootForm, object DataObj)
        {
            UniControls.Pop(DataObj, RootForm);
        }

        /// <summary>
        /// Fields.SetPublicDefaults runs on DataObj first, and the control values are then written
        /// over it. Fields with no matching control therefore keep whatever that call leaves in
        /// them.
        /// </summary>
        public static void Pop(this object DataObj, Control RootForm)
        {
            Fields.SetPublicDefaults(DataObj);
            PopControls(DataObj, RootForm);
        }

        /// <summary>
        /// Mirror of Push: NumericUpDown stores a decimal, CheckBox stores Checked as a bool (never
        /// a CheckState), and scroll bars store an int. The target fields receive exactly those
        /// types.
        /// </summary>
        private static void PopControls(object DataObj, Control RootForm)
        {
            object Value;
            string Name;
            Type CtrlType;
            foreach (Control ctrl in RootForm.Controls)
            {
                try
                {
                    CtrlType = ParseControlType(ctrl);
                    Name = ParseControlName(ctrl.Name);
                    if (CtrlType == typeof(TextBox))
                    {
                        Fields.SetFieldValueFromString(DataObj, Name, ctrl.Text);
                        continue;
                    }
                    if (CtrlType == typeof(NumericUpDown))
                    {
                        Fields.SetFieldValue(DataObj, Name, ((ctrl as NumericUpDown).Value));
                        continue;
                    }
                    if (CtrlType == typeof(RichTextBox))
                    {
                        Fields.SetFieldValueFromString(DataObj, Name, (ctrl as RichTextBox).Rtf);
                        continue;
                    }
                    if (CtrlType == typeof(CheckBox))
                    {
                        Fields.SetFieldValue(DataObj, Name, (ctrl as CheckBox).Checked);
                        continue;
                    }
                    if (CtrlType == typeof(HScrollBar) || CtrlType == typeof(VScrollBar))
                    {
                        Fields.SetFieldValue(DataObj, Name, (ctrl as ScrollBar).Value);
                        continue;
                    }
                    if (ctrl is ValueInterface)
                    {
                        Value = (ctrl as ValueInterface).Value;
                        try
                        {
                            Fields.SetFieldValue(DataObj, Name, Value);
                        }
                        catch (System.Exception ex) { }
                        continue;
                    }
                    if (CtrlType == typeof(Label))
                        continue;
                    // Any other control is walked as a container for nested controls.
                    PopControls(DataObj, ctrl);
                }
                catch (System.Exception ex) { }
            }
        }
    }
}
