/*
 * Copies values between a data object and a Windows Forms control tree, matching each control to a
 * field by name. Push writes an object's public fields or properties into the controls, and Pop
 * builds or fills an object from them. Both walk the tree recursively. For each control they take
 * a field path from ParseControlName and choose the handling from the type ParseControlType
 * returns. Reading and writing go through the Fields reflection helpers, so dotted paths reach
 * nested members. Exceptions are caught per control, so one failing control does not stop the rest
 * of the walk.
 */
using System;

using System.Windows.Forms;

using lannevik.IO;

using lannevik.Types;

using lannevik.Actuator;
using lannevik.Interface;

using lannevik.Actuator.Dialog;
using lannevik.Dispatcher;
using lannevik.Framework;
using System.Text.RegularExpressions;

namespace lannevik.Generics.Actuator
{
    public static class UniControls
    {
        /// <summary>
        /// Maps text-like controls, ComboBox included, to TextBox so Push and Pop treat them as
        /// plain text.
        /// </summary>
        public static Type ParseControlType(Control Ctrl)
        {
            // The comparison is on the exact runtime type, so a subclass not listed here keeps its
            // own type and matches no branch in Push or Pop unless it implements ValueInterface.
            Type Type = Ctrl.GetType();

            Type NewType = typeof(TextBox);

            if (Type == typeof(TextBox))
                return NewType;

            if (Type == typeof(MatchTextBox))
                return NewType;

            if (Type == typeof(ServerAddress))
                return NewType;

            if (Type == typeof(EmailAddressActuator))
                return NewType;

            if (Type == typeof(MaskedTextLine))
                return NewType;

            if (Type == typeof(FileFolderSelectionBox))
                return NewType;

            if (Type == typeof(FileFolderSelectionBox))
                return NewType;

            if (Type == typeof(ComboBox))
                return NewType;

            return Type;
        }

        /// <summary>
        /// After the last underscore, then after the last dot; for example txt_Address.City gives
        /// City. With no underscore the regex group is used, or empty.
        /// </summary>
        public static String ParseControlName(String Name)
        {
            String ret;

            // The test is pos > 0 rather than >= 0, so a name beginning with an underscore, such
            // as "_City", skips this branch and goes to the regex. Worked example:
            // "txt_Address.City" gives pos 3, then "Address.City", whose last dot is at 7, leaving
            // "City".
            Int32 pos = Name.LastIndexOf('_');
            if (pos > 0)
            {
                ret= Name.Subtext(pos + 1);
                pos = ret.LastIndexOf('.');

                if (pos > 0)
                {
                    ret = ret.Subtext(pos + 1);
                }

                return ret;
            }


            // The pattern is a lower-case or digit run, an upper-case run and another lower-case
            // or digit run, and GET captures the rest. For example, "tbxNameFirst" matches "tbx",
            // "N" and "ame", and GET is "First".
            Regex dp = new Regex("^([a-z0-9]+)([A-Z]+)([a-z0-9]+)(?<GET>[a-zA-Z0-9_]+)$"); // text control in control

            Match ma = dp.Match(Name);

            if (ma.Success)
            {
                ret = ma.Groups["GET"].Value;
            }
            else
            {
                // A failed Match has groups whose Value is the empty string, so a name that fits
                // neither rule yields "".
                ret = ma.Groups["GET"].Value;
            }

            return ret;
        }

        /// <summary>
        /// Copies field values from DataObj into controls whose parsed names match fields,
        /// recursing into every child container.
        /// </summary>
        public static void Push(this Control Root, object DataObj)
        {
            // This overload only swaps the argument order so Push can be called as an extension on
            // the root control.
            Push(DataObj, Root);
        }

        public static void Push(object DataObj, Control Root)
        {
            String fldval, ctrlname;

            Type FieldType, CtrlType;

            Object Field;

            foreach (Control Ctrl in Root.Controls)
            {
                try
                {
                    CtrlType = ParseControlType(Ctrl);
                    ctrlname = ParseControlName(Ctrl.Name);

                    // ValueInterface controls are tested first, so they take precedence over the
                    // type mapping below.
                    if (Ctrl is ValueInterface)
                    {
                        ValueInterface value_ctrl = Ctrl as ValueInterface;

                        // GetFieldValue returns null for a missing path or a null value, so such
                        // controls keep their current contents.
                        Field = Fields.GetFieldValue(DataObj, ctrlname);

                        if (Field != null)
                        {
                            FieldType = Field.GetType();
                            // The value is assigned only on an exact type match or a match on the
                            // direct base type.
                            if (value_ctrl.ValueType == FieldType || value_ctrl.ValueType == FieldType.BaseType)
                            {
                                try
                                {
                                    value_ctrl.Value = Field;
                                }
                                catch (Exception)
                                { }
                            }
                        }
                    }
                    else
                    if (CtrlType == typeof(TextBox))
                    {
                        // The string comes from the value's ToString, so numbers and dates take
                        // the current culture's format. When the lookup fails, the control text is
                        // left unchanged.
                        if (Fields.GetFieldValueAsString(DataObj, ctrlname, out fldval))
                        {
                            Ctrl.Text = fldval;
                        }
                    }
                    else
                    if (CtrlType == typeof(NumericUpDown))
                    {
                        // Convert.ToDecimal on a value it cannot convert throws, and so does
                        // NumericUpDown.Value outside Minimum..Maximum. The outer catch then also
                        // skips recursion into this control's children.
                        Field = Fields.GetFieldValue(DataObj, ctrlname);

                        if (Field != null)
                        {
                            (Ctrl as NumericUpDown).Value = Convert.ToDecimal(Field);
                        }
                    }
                    else
                    if (CtrlType == typeof(RichTextBox))
                    {
                        if (Fields.GetFieldValueAsString(DataObj, ctrlname, out fldval))
                        {
                            (Ctrl as RichTextBox).Rtf= fldval;
                        }
                    }
                    else
                    if (CtrlType == typeof(CheckBox))
                    {
                        Field=Fields.GetFieldValue(DataObj, ctrlname);

                        if (Field != null)
                        {
                            // Any value that is not a bool must be a boxed CheckState, because
                            // unboxing to another type throws and the outer catch takes over.
                            if (Field is bool)
                                (Ctrl as CheckBox).Checked = (bool)Field;
                            else
                                (Ctrl as CheckBox).CheckState = (CheckState)Field;
                        }
                    }
                    else
                    if (CtrlType == typeof(MaskedTextBox))
                    {
                        if (Fields.GetFieldValueAsString(DataObj, ctrlname, out fldval))
                        {
                            Ctrl.Text = fldval;
                        }
                    }
                    else
                    if (
                                   (CtrlType == typeof(HScrollBar))
                        || (CtrlType == typeof(VScrollBar)))
                    {
                        Field = Fields.GetFieldValue(DataObj, ctrlname);

                        if (Field != null)
                        {
                            // Only an exact Int32 is assigned. ScrollBar.Value throws outside
                            // Minimum..Maximum, which also ends this control's visit before its
                            // children.
                            if (Field is Int32)
                            {
                                (Ctrl as ScrollBar).Value = (int)Field;
                            }
                        }
                    }
                    else
                    if (CtrlType == typeof(Label))
                    {
                        // ignore
                    }



                    // Children of every control are visited, leaf controls included.
                    try
                    {
                        // This inner catch lets a failure deep in a child subtree leave the
                        // remaining siblings at this level unaffected.
                        Push(DataObj, Ctrl);
                    }
                    catch (Exception)
                    { }
                    
                }
                catch (Exception)
                { }                
            }
        }

        public static T Pop<T>(this Control RootForm) 
        {
            // Creates a fresh T through Creator, then fills it from the controls.
            T Ret = Creator.Create<T>(true);  

            // Pop fills the new instance in place. Its reference fields may already hold instances
            // created by Creator, and nested paths such as Address.City are written into them.
            Pop(Ret, RootForm);

            return Ret;
        }

        public static void Pop(this Control RootForm, object DataObj)
        {
            Pop(DataObj, RootForm);
        }

        /// <summary>
        /// Public fields are reset to their defaults first, so fields with no matching control do
        /// not keep old values.
        /// </summary>
        public static void Pop(object DataObj, Control RootForm)
        {
            // In the default InitDefaultMode, SetPublicDefaults fills only string, list and class
            // fields that hold null. Fields that already hold values keep them until a matching
            // control overwrites them.
            Fields.SetPublicDefaults(DataObj);
            PopControls(DataObj, RootForm);
        }

        private static void PopControls(object DataObj, Control RootForm)
        {

            Object oval;
            String cname;

            Type t;

            foreach (Control c in RootForm.Controls)
            {
                try
                {
                    t = ParseControlType(c);
                    cname = ParseControlName(c.Name);

                    // Controls whose names give no field name are skipped, but their children are
                    // still visited.
                    if (!cname.IsEmpty())
                    {
                        // Here the type branches are tested before ValueInterface, the reverse of
                        // Push. A ValueInterface control whose mapped type is TextBox, for
                        // example, is read through its Text.
                        if (t == typeof(TextBox))
                        {
                            // SetFieldValueFromString converts the text to the field's type and
                            // swallows any failure, so text that cannot be parsed leaves the field
                            // as it was.
                            Fields.SetFieldValueFromString(DataObj, cname, c.Text);
                        }
                        else
                        if (t == typeof(NumericUpDown))
                        {
                            // The decimal is assigned directly, and SetFieldValue retries through
                            // the field type's TypeConverter when the field is another type. If
                            // that retry throws, the outer catch skips this control's children
                            // too.
                            Fields.SetFieldValue(DataObj, cname, (c as NumericUpDown).Value);
                        }
                        else
                        if (t == typeof(RichTextBox))
                        {
                            Fields.SetFieldValueFromString(DataObj, cname, (c as RichTextBox).Rtf);
                        }
                        else
                        if (t == typeof(CheckBox))
                        {
                            Fields.SetFieldValue(DataObj, cname, (c as CheckBox).Checked);
                        }
                        else
                        if (
                               (t == typeof(HScrollBar))
                            || (t == typeof(VScrollBar))
                            )
                        {
                            Fields.SetFieldValue(DataObj, cname, (c as ScrollBar).Value);
                        }
                        else 
                        if (c is ValueInterface)
                        {
                            oval = (c as ValueInterface).Value;
                            // This inner try keeps a failed assignment from skipping the recursion
                            // into this control's children below.
                            try
                            {
                                Fields.SetFieldValue(DataObj, cname, oval);
                            }
                            catch (Exception)
                            { }
                        }
                        else
                        if (t == typeof(Label))
                        {
                            // ignore
                        }
                    }

                    try
                    {
                     // Recursion runs even for controls with an empty field name, so containers
                     // such as panels named without a field still have their children read.
                     PopControls(DataObj, c);
                    }
                    catch (Exception)
                    { }
                }
                catch (Exception)
                { }
            }
        }
    }
}
