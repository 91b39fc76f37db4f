/*
 * Provides a text box that exposes its text both as Text and as an untyped string Value, and
 * raises ValueChanged only for edits that did not come through its own setters. Both setters skip
 * unchanged text and send calls made off the control's thread to that thread through
 * GenericInvoker. They then bump eve before writing base.Text, so the OnTextChanged call that
 * follows swallows that single notification. Getting focus selects the control unless its parent
 * is an EnhancedTextBox.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Interface;
using System.Drawing;
using lannevik.Basic.Colors;
using lannevik.Threads;

namespace lannevik.Actuator
{
	[Translation(false)]
	public class EditBox : System.Windows.Forms.TextBox, ValueInterface
	{
        private TextBox textBox;
        private int eve;

		public EditBox()
		{
            this.MinimumSize = new Size(10, 10);
            // ValueChanged is driven by TextChanged, so whenever OnTextChanged skips the base
            // call, ValueChanged stays silent too.
            this.TextChanged += new System.EventHandler(this.This_ValueChanged);
            this.GotFocus += new EventHandler(EditBox_GotFocus);
            this.BackColor = ColorsConst.RegularBackColor;
            this.TextChanged += EditBox_TextChanged;
        }

        private void EditBox_TextChanged(object sender, EventArgs e)
        {
        }

        private void EditBox_GotFocus(object sender, EventArgs e)
        {
            // This is an exact type comparison, so a parent whose type derives from
            // EnhancedTextBox still gets Select called.
            if ((sender as TextBox).Parent.GetType() != typeof(Actuator.EnhancedTextBox))
            {
                this.Select();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // A non-zero eve means the change came from the Text or Value setter; skipping
            // base.OnTextChanged hides it from TextChanged and ValueChanged subscribers.
            if (eve == 0)
            {
                base.OnTextChanged(e);
            }
            // The counter is reset after every change, so only the one write that bumped it is
            // hidden and the next user edit is reported again.
            eve = 0;
        }
        public int Length
        {
            get
            {
                return this.Text.Length;
            }
        }
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set 
            {
                if (this.Text == value)
                    return;

                if (this.InvokeRequired)
                {
                    // The call is marshalled by the property name "Value", so a cross-thread Text
                    // assignment lands in the Value setter on the UI thread, which repeats the
                    // equality check and the eve bump.
                    GenericInvoker.SetInvoke<object>(this, "Value", value);
                    return;
                }
                eve++;
                base.Text = value;
            }
        }

        [Category("Action")]
		public virtual event EventHandler ValueChanged;

        void This_ValueChanged(object sender, System.EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
		}

		public virtual object Value
		{
			get
			{
				return this.Text;
			}
			set
            {
                // Value must be a string or null; any other type fails this cast with
                // InvalidCastException.
                if (this.Text == (string)value)
                    return;

                if (this.InvokeRequired)
                {
                    GenericInvoker.SetInvoke(this, "Value", value);
                    return;
                }
                eve++;
                base.Text = (string)value;
            } //set
        } //public virtual object Value

		public virtual Type ValueType
		{
            get
            {
                return typeof(string);
            }
		}

        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(0)]
        public int CursorPosition
        {
            get
            {
                return this.SelectionStart;
            }
            set
            {
                // Clearing the length first collapses any selection, so setting 5 leaves a bare
                // caret after the fifth character instead of a selection starting there.
                this.SelectionLength = 0;
                this.SelectionStart = value;
            }
        }

    } //public class EditBox : System.Windows.Forms.TextBox, ValueInterface
} //namespace lannevik.Actuator
