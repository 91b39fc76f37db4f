using lannevik.Basic.Colors;
using lannevik.Generics;
using lannevik.Threads;
using lannevik.Types;
using System;
using System.Windows.Forms;
using Color = System.Drawing.Color;

using lannevik.Dialog;
using lannevik.Interface;

using lannevik.Framework;


namespace lannevik.Actuator
{
    /// <summary>
    /// <para>This component display a textbox and a picture, with the given format.</para>
    /// <para>It also display a popup form, with a calendar where you can select a day.</para>
    /// <para>You can open the popup with Alt and the arrow keys.</para>
    /// </summary>
    public partial class DatePicker : UserControl, ValueInterface
    {
        private int active_event;
        private int position;
        private CalenderPopupControl popup;
        private bool event_handled;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DatePicker()
        {
            InitializeComponent();
            // At design time no popup is created, which is why SetVisibility checks design time
            // too.
            if (Setting.Designtime)
                return;


            // This replaces the designer's text with today's date.
            Value = Date.Now;

            position = 0;
            popup = new CalenderPopupControl();
            popup.Init(this, CallbackDateChanged);

            AcceptReturn = false;
            event_handled = false;
        }

        #region OnLoad

        private void DatePicker_Load(object sender, EventArgs e)
        {

            if (Setting.Designtime)
                return;

            try
            {
                // KeyPreview lets the form see Alt+Up and Alt+Down before child controls. When the
                // control is not on a form, ParentForm is null and the catch leaves the control
                // without that hook.
                ParentForm.KeyDown += TextBox_KeyDown;
                ParentForm.KeyPreview = true;

                maskedTextBoxDate.Select(0, 0);
            }
            catch (Exception) { }
        }
        #endregion


        /// <summary>
        /// Clears the textbox.
        /// </summary>
        public void Clear()
        {
            Value = "";
        }

        /// <summary>
        /// Get or set the date as a string.
        /// </summary>
        public override string Text
        {
            get
            {
                try
                {
                    // When the text does not parse (an empty date too), Value is null, the cast or
                    // ToString fails and the text is empty: a window text is never null (Mono's
                    // CreateWindow throws on null).
                    return ((Date)Value).ToString(default(Date.Formats));
                }
                catch (Exception ex)
                {
                    return "";
                }
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// Get or set the position of the caret in the textbox.
        /// </summary>
        public int Position
        {
            get
            {
                try
                {
                    return maskedTextBoxDate.SelectionStart;
                }
                catch (Exception ex)
                {
                    return 0;
                }
            }

            set
            {
                // This compares with the stored position, not the live caret.
                if (position == value)
                    return;

                try
                {
                    position = value;
                    if (InvokeRequired)
                        Invoke(new MethodInvoker(() => maskedTextBoxDate.Select(position, 0)));
                    else
                        maskedTextBoxDate.Select(position, 0);
                }
                catch (Exception ex) { }
            }
        }


        #region GUI event handler

        private void MaskedTextBox_Enter(object sender, EventArgs e)
        {
            // A remembered caret beyond the current text, for example after Clear, falls back to
            // the start.
            if (position > maskedTextBoxDate.Text.Length)
                position = 0;

            // The select is deferred because the box sets its own caret while a click or focus
            // change is still being processed. Selecting at once would be overridden.
            BeginInvoke((MethodInvoker)(() =>
            {
                maskedTextBoxDate.Select(position, 0);
            }));
        }



        private void MaskedTextBox_Leave(object sender, EventArgs e)
        {
            // The caret is remembered so that Enter and Click can restore it.
            position = maskedTextBoxDate.SelectionStart;
        }



        private void PictureBox_Click(object sender, EventArgs e)
        {
            active_event++;
            SetVisibility(true);
            active_event--;
        }


        private void SetVisibility(bool OnOff)
        {
            if (Setting.Designtime)
                return;


            // The popup starts on the current date, or null when the text does not parse.
            if (OnOff)
                popup.Value = Value;


            popup.SetVisibility(OnOff);
        }


        /// <summary>
        /// Only the start date is used.
        /// </summary>
        private void CallbackDateChanged(Date StartDate, Date EndDate)
        {
            Value = StartDate;
        }


        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {

            if (!Enabled)
                return;

            if (!maskedTextBoxDate.Focused)
                return;


            // Both Alt+Up and Alt+Down only open the popup.
            if (e.Alt && !e.Control && !e.Shift)
                if (e.KeyCode == Keys.Up)
                {
                    active_event++;
                    SetVisibility(true);
                    active_event--;
                }


            if (e.Alt && !e.Control && !e.Shift)
                if (e.KeyCode == Keys.Down)
                {
                    active_event++;
                    SetVisibility(true);
                    active_event--;
                }
        }


        /// <summary>
        /// Check if the Date is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                Date d;
                try
                {
                    d = new Date(maskedTextBoxDate.Text);
                }
                catch (Exception ex)
                {
                    return false;
                }

                if (ObjectTypes.IsNull(d))
                    return false;

                return d.IsValid;
            }
        }


        public override Color BackColor
        {
            // Only the inner box is recoloured, and the next text change replaces this colour.
            set => maskedTextBoxDate.BackColor = value;
        }

        /// <summary>
        /// Handle a change of the textbox.
        /// Indicate on the textbox if the value is valid or not.
        /// </summary>
        public event EventHandler ValueChanged;
        private void MaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            // A disabled box never shows the failure colour. EnabledChanged reruns this method so
            // the colour follows the Enabled state.
            if (IsValid || !Enabled)
                maskedTextBoxDate.BackColor = ColorsConst.RegularBackColor;
            else
                maskedTextBoxDate.BackColor = ColorsConst.FailureColor;


            // This fires on every text change, including invalid text, and the sender is the inner
            // box rather than this control.
            if (ValueChanged != null)
                ValueChanged(sender, e);
        }


        private void DatePicker_EnabledChanged(object sender, EventArgs e) => MaskedTextBox_TextChanged(sender, e);


        private void MaskedTextBoxDate_KeyPress(object sender, KeyPressEventArgs e)
        {
            // PreviewKeyDown runs before KeyPress for the same key, so a key it handled is
            // swallowed here. Resetting the flag means only that one keypress is suppressed.
            e.Handled = event_handled;
            event_handled = false;
        }

        private void DatePicker_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (!maskedTextBoxDate.Focused)
                return;

            if (!Enabled)
                return;

            event_handled = false;

            if (!e.Alt && !e.Control && !e.Shift)
            {
                switch (e.KeyData)
                {
                    case System.Windows.Forms.Keys.Up:
                        if (AcceptUpDownKeys)
                        {
                            KeyHandler.HandleUp();
                            event_handled = true;
                        }

                        break;


                    case System.Windows.Forms.Keys.Down:
                        if (AcceptUpDownKeys)
                        {
                            KeyHandler.HandleDown();
                            event_handled = true;
                        }

                        break;


                    case System.Windows.Forms.Keys.Return:
                        if (AcceptReturn)
                        {
                            // Return takes the same path as the Down arrow.
                            KeyHandler.HandleDown();
                            event_handled = true;
                        }

                        break;
                }
            }
        }
        #endregion


        /// <summary>
        /// Gets or sets the data value as an object.
        /// </summary>
        public dynamic Value
        {
            get
            {
                // From another thread, the read and write are marshalled to the UI thread.
                if (InvokeRequired)
                    return GenericInvoker.GetInvoke(this, "Value");

                try
                {
                    Date d = new Date(maskedTextBoxDate.Text);
                    // The result is discarded; this call matters only for whether it throws, which
                    // makes the getter return null.
                    d.ToDateTime();
                    return d;
                }
                catch (Exception ex) { }

                return null;
            }

            set
            {
                if (InvokeRequired)
                {
                    GenericInvoker.SetInvoke<object>(this, "Value", value);
                    return;
                }

                try
                {
                    // A null value throws here and leaves the text unchanged.
                    maskedTextBoxDate.Text = value.ToString();
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Returns the type of the value.
        /// </summary>
        public Type ValueType => typeof(Date);

        /// <summary>
        /// If True, allow to move on the next control by hitting the Return key.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool AcceptReturn { get; set; }

        /// <summary>
        /// If True, allow to increment or decrement the value with the arrow up and down keys.
        /// </summary>
        public bool AcceptUpDownKeys { get; set; }
    }
}
