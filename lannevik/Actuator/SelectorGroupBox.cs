/*
 * Groups SelectorButton children and maps their selection to enum values. Each button's name,
 * after UniControls.ParseControlName, must match an enum member, compared case-insensitively.
 * SetChecked selects the button matching a value and deselects the rest. GetChecked returns the
 * member of the first selected button, and SelectorGroupBox_ValueChanged deselects every button
 * except the sender. The generic subclass exposes this as a Value of type T through
 * ValueInterface.
 */
using System;
using System.ComponentModel;

using lannevik.Framework;
using lannevik.Generics;
using lannevik.Generics.Actuator;
using lannevik.Interface;
using lannevik.Types;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	using Enum = System.Enum;
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    [Serializable]
    public class SelectorGroupBox : GroupBox, LanguageInterface
    {
        private IContainer components = null;

        public SelectorGroupBox()
        {
            InitializeComponent();

            if(DesignMode) return;

            ControlAdded += new ControlEventHandler(SelectorGroupBox_ControlAdded);
            ControlRemoved += new ControlEventHandler(SelectorGroupBox_ControlRemoved);
        }

        private void SelectorGroupBox_ControlAdded(object sender, ControlEventArgs e)
        {   
        }
        private void SelectorGroupBox_ControlRemoved(object sender, ControlEventArgs e)
        {
        }

        /// <summary>
        /// Called with the button that became selected; every other selected SelectorButton is
        /// cleared, so the group keeps one selection.
        /// </summary>
        public void SelectorGroupBox_ValueChanged(object sender)
        {
            foreach (Control ctrl in Controls)
            {
                if (ctrl is SelectorButton && ctrl != sender && (ctrl as SelectorButton).Selected)
                    (ctrl as SelectorButton).Selected = false;
            }
        }

        public void SetChecked<EnumerationType>(EnumerationType Value)
        {
            string control_name;
            object enum_value;
            //---
            foreach (Control ctrl in Controls)
            {
                // Parse failures, such as a name that is no member of the enum, are caught per
                // button, so that button keeps its state and the loop goes on.
                try
                {
                    if (ctrl is SelectorButton)
                    {
                        control_name = UniControls.ParseControlName(ctrl.Name); // Control raus schneiden aus Name
                        // A button whose parsed name is empty ends the whole loop, and later
                        // buttons stay untouched.
                        if (control_name.IsEmpty()) return;

                        // A button parsing to "red" matches a member Red because case is ignored;
                        // it becomes Selected only if that member equals Value.
                        enum_value = (EnumerationType)Enum.Parse(Value.GetType(), control_name, true);
                        (ctrl as SelectorButton).Selected = (Boolean)(enum_value.Equals(Value));
                    }
                }
                catch (Exception ex) { ;}
            }
        }
        public EnumerationType GetChecked<EnumerationType>()
        {
            string control_name;
            object enum_value;
            //---
            foreach (Control ctrl in Controls)
            {
                if (ctrl is SelectorButton)
                {
                    SelectorButton selector = ctrl as SelectorButton;
                    // The first selected button in Controls order decides the result, and
                    // Enum.Parse throws if its name is no member.
                    if (selector.Selected)
                    {
                        control_name = UniControls.ParseControlName(selector.Name);
                        enum_value = (EnumerationType)Enum.Parse(typeof(EnumerationType), control_name, true);
                        return (EnumerationType)enum_value;
                    }
                }
            }
            // This is reached only when no SelectorButton is selected.
            throw (new Exception("No SelectorButton is aktive!"));
        }
        public void LanguagePaint(string Handle)
        {
            Text = Handle;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectorGroupBox
            // 
            this.Name = "SelectorGroupBox";
            this.Size = new System.Drawing.Size(348, 111);
            this.ResumeLayout(false);
        }
    }

    public class SelectorGroupBox<T> : SelectorGroupBox, ValueInterface
    {
        private int eve = 0;

        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event EventHandler ValueChanged;
        /// <summary>
        /// The event is suppressed at design time or while eve is above zero.
        /// </summary>
        public void OnValueChanged(EventArgs e)
        {
            if (Setting.Designtime || eve > 0) return;
            //---
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        public object Value
        {
            get
            {
                try
                {
                    // If GetChecked throws, including when a name fails to parse, the getter
                    // returns default(T), which for an enum is the value 0.
                    return GetChecked<T>();
                }
                catch (Exception Exp)
                {
                    return default(T);      // Wenn kein "SelectorButton" aktiv ist, gebe Default zurück.
                }
            }
            // The dynamic argument is bound at run time, converting the boxed value to T; setting
            // the value does not raise ValueChanged.
            set
            {
                //--- (1) Wert setzen -- 
                SetChecked<T>((dynamic)value);
            }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), ReadOnly(true)]
        public Type ValueType
        {
            get
            {
                return typeof(T);
            }
        }
    }
}
