/*
 * Wraps a MaskedTextBox with an "00:00" mask so it can be read and written as a Time, and marks
 * text that the Time constructor rejects with the failure color. Every text change, and every
 * Enabled change, raises ValueChanged. The caret position is cached on Leave and restored on
 * Enter. Unmodified Up, Down and Enter keys are caught in PreviewKeyDown and passed to KeyHandler,
 * and a flag then swallows the KeyPress that follows. Value marshals cross-thread access through
 * GenericInvoker.
 */
using lannevik.Basic.Colors;
using lannevik.Dialog;
using lannevik.Interface;
using lannevik.Threads;
using lannevik.Types;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    public class TimePicker : UserControl, ValueInterface
    {
        int position;
        /// <summary>
        /// Both flags are fixed when the control is constructed, from the license manager's usage
        /// mode.
        /// </summary>
        private bool Designtime = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
        private bool Runtime = !(LicenseManager.UsageMode == LicenseUsageMode.Designtime);
        bool event_handled;
        private IContainer components;
        private MaskedTextBox maskedTextBoxTime;

        public TimePicker() {
            InitializeComponent();
            maskedTextBoxTime.InsertKeyMode = InsertKeyMode.Overwrite;
            position = 0;
            AcceptReturn = false;
            event_handled = false;
        }

        void TimePicker_Load(object sender, EventArgs e) {

            if (Designtime) return;
                // At run time, KeyPreview lets the containing form see key events before this
                // control does.
                ParentForm.KeyPreview = true;
        }

        public override string Text {
            get {
                return maskedTextBoxTime.Text;
            }
            set {
                try
                {
                    // Empty input is ignored, and text that fails to parse is silently dropped, so
                    // the box keeps its old content.
                    if (value.IsEmpty()) return;
                    var time = new Time(value);
                    Value = time;
                }
                catch (Exception) {
                }
            }
        }
        /// <summary>
        /// The getter reads the live caret, but the setter compares against the cached field. A
        /// value equal to the last stored or left position is therefore skipped even if the caret
        /// has since moved.
        /// </summary>
        public int Position {
            get {
                return maskedTextBoxTime.SelectionStart;
            }
            set {
                if (position == value) return;
                try {
                    position = value;
                    this.Invoke(new MethodInvoker(() => maskedTextBoxTime.Select(position, 0)));
                }
                catch (Exception) {
                }
            }
        }
        public void SetTime(Time Time) {
            string str = Time.ToString(Time.Formats.HourMinute);
            maskedTextBoxTime.Text = str;
        }
        /// <summary>
        /// Falls back to a default-constructed Time when the text does not parse, whereas Value
        /// returns null in that case.
        /// </summary>
        public Time GetTime() {
            var time = new Time();
            try {
                time = new Time(maskedTextBoxTime.Text);
            }
            catch (Exception) {
            }
            return time;
        }
        /// <summary>
        /// The text is valid exactly when the Time constructor accepts it without throwing.
        /// </summary>
        public bool IsValid
        {
            get {
                try
                {
                    var time = new Time(maskedTextBoxTime.Text);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Only the setter is overridden, so reading BackColor still returns the base control's
        /// color, not the inner box's.
        /// </summary>
        public override Color BackColor
        {
            set {
               maskedTextBoxTime.BackColor = value;
            }
        }
        public event EventHandler ValueChanged;

        void MaskedTextBoxTime_Leave(object sender, EventArgs e) {
            position = maskedTextBoxTime.SelectionStart;
        }

        void MaskedTextBoxTime_Enter(object sender, EventArgs e) {
            // Queued with BeginInvoke so the selection is applied after the Enter event has
            // finished.
            this.BeginInvoke(new MethodInvoker(() => maskedTextBoxTime.Select(position, 0)));
        }

        void MaskedTextBoxTime_TextChanged(object sender, EventArgs e) {
            // A disabled picker is never shown in the failure color.
            if (IsValid || !Enabled) {
                maskedTextBoxTime.BackColor = ColorsConst.RegularBackColor;
            }
            else {
                maskedTextBoxTime.BackColor = ColorsConst.FailureColor;
            }

            ValueChanged?.Invoke(sender, e);
        }

        void TimePicker_EnabledChanged(object sender, EventArgs e) {
            MaskedTextBoxTime_TextChanged(sender, e);
        }

        /// <summary>
        /// Consumes the flag set in PreviewKeyDown, so exactly one KeyPress after a handled key is
        /// suppressed.
        /// </summary>
        private void MaskedTextBoxTime_KeyPress(object sender, KeyPressEventArgs e) {
            e.Handled = event_handled;
            event_handled = false;
        }
        void TimePicker_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if (!maskedTextBoxTime.Focused) return;
            if (!Enabled) return;

            // Cleared first so a key that is not intercepted below reaches the box normally.
            event_handled = false;
            if (!e.Alt && !e.Control && !e.Shift) {

                switch (e.KeyData) {
                    case Keys.Up:
                        // With up/down keys not accepted, return leaves the flag false and the key
                        // behaves as usual.
                        if (!AcceptUpDownKeys) return;
                        KeyHandler.HandleUp();
                        event_handled = true;
                        return;
                    case Keys.Down:
                        if (!AcceptUpDownKeys) return;
                        KeyHandler.HandleDown();
                        event_handled = true;
                        return;
                    case Keys.Enter:
                        if (!AcceptReturn) return;
                        // Enter triggers the same KeyHandler action as Down.
                        KeyHandler.HandleDown();
                        event_handled = true;
                        return;
                }
            }
        }

        public object Value   
        {
            get {
                if (InvokeRequired) {
                    // Off the UI thread, the read is routed by property name through
                    // GenericInvoker.
                    return GenericInvoker.GetInvoke(this, nameof(Value));
                }

                Time time = null;
                try
                {
                    time = new Time(maskedTextBoxTime.Text);
                }
                catch (Exception )
                {
                    time = null;
                }

                return time;
            } 
            set {
                if (InvokeRequired) {
                    GenericInvoker.SetInvoke(this, nameof(Value), value);
                    return;
                }
                try {
                    // A null value throws in ToString, and that exception is swallowed with the
                    // text unchanged. On success the caret and its cache both return to 0, so the
                    // next Enter also starts at the beginning.
                    maskedTextBoxTime.Text = value.ToString();
                    position = 0;
                    maskedTextBoxTime.SelectionStart = 0;
                    maskedTextBoxTime.SelectionLength = 0;
                }
                catch (Exception )
                {
                }
            }

        }
        /// <summary>
        /// The attribute only informs the designer; the constructor also sets false.
        /// </summary>
        [DefaultValue(false)]
        public bool AcceptReturn
        {
            get;
            set;
        }
        public bool AcceptUpDownKeys
        {
            get;
            set;
        }

        public Type ValueType => typeof(Time);

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The mask only accepts digits, so the initial "0000" shows as "00:00". PreviewKeyDown is
        /// hooked on the inner box, not on the user control.
        /// </summary>
        private void InitializeComponent() {
            maskedTextBoxTime = new MaskedTextBox();
            SuspendLayout();
            maskedTextBoxTime.InsertKeyMode = InsertKeyMode.Overwrite;
            maskedTextBoxTime.Location = new Point(0, 0);
            maskedTextBoxTime.Margin = new Padding(0);
            maskedTextBoxTime.Mask = "00:00";
            maskedTextBoxTime.Name = "maskedTextBoxTime";
            maskedTextBoxTime.Size = new Size(37, 20);
            maskedTextBoxTime.TabIndex = 0;
            maskedTextBoxTime.Text = "0000";
            maskedTextBoxTime.TextAlign = HorizontalAlignment.Center;
            maskedTextBoxTime.TextChanged += new EventHandler(MaskedTextBoxTime_TextChanged);
            maskedTextBoxTime.Enter += new EventHandler(MaskedTextBoxTime_Enter);
            maskedTextBoxTime.KeyPress += new KeyPressEventHandler(MaskedTextBoxTime_KeyPress);
            maskedTextBoxTime.Leave += new EventHandler(MaskedTextBoxTime_Leave);
            maskedTextBoxTime.PreviewKeyDown += new PreviewKeyDownEventHandler(TimePicker_PreviewKeyDown);
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(maskedTextBoxTime);
            Name = "TimePicker";
            Size = new Size(40, 18);
            Load += new EventHandler(TimePicker_Load);
            EnabledChanged += new EventHandler(TimePicker_EnabledChanged);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
