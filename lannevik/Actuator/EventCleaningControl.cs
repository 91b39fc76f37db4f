/*
 * Wraps one child control so that value-changed notifications are raised only after a user action.
 * Keyboard commands pass through ProcessCmdKey, which first offers them to CmdKeyPressed
 * subscribers. A mouse click raises the notification directly. A private flag is armed when a key
 * reaches base processing or on a click, and Control_ValueChanged consumes it, so a change
 * reported through that method is forwarded only after such an action. Key events of the child are
 * re-raised as this control's own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Framework;
using lannevik.Generics;
using lannevik.Keyboard;

namespace lannevik.Actuator
{
    public class EventCleaningControl : UserControl
    {
        public class CmdKeyEventArgs
        {
            public bool Handled;
            public CmdKeyMessage CmdKeyMessages;
            public xKeys KeyData;
        }
        public enum CmdKeyMessage
        {
            WM_KEYDOWN = 0x100,
            WM_KEYUP = 0x101,
            WM_CHAR = 0x102,
            WM_DEADCHAR = 0x103,
            WM_SYSKEYDOWN = 0x104,
            WM_SYSKEYUP = 0x105,
            WM_SYSCHAR = 0x106
        }
        public event EventHandler<CmdKeyEventArgs> CmdKeyPressed;

        private bool value_changed_event_enabled = false;
        private IContainer components = null;

        public EventCleaningControl()
        {
            AutoScaleMode = AutoScaleMode.None;

            InitializeComponent();

            // InitializeComponent sets AutoScaleMode to Font, and this line puts it back to None
            // afterwards.
            AutoScaleMode = AutoScaleMode.None;
        }

        private void EventClearingControl_ControlAdded(object sender, ControlEventArgs e)
        {
            Control ctrl = e.Control;
            // Whatever control was added, the first child in Controls is the one that gets docked
            // and wired.
            ctrl = Controls[0];

            ctrl.Dock = DockStyle.Fill;

            // At design time the child is docked, but its key events are not forwarded.
            if(Setting.Designtime) return;

            ctrl.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            ctrl.KeyUp += new KeyEventHandler(Ctrl_KeyUp);
            ctrl.KeyPress += new KeyPressEventHandler(Ctrl_KeyPress);
        }

        private void Ctrl_KeyPress(object sender, KeyPressEventArgs e)
        {
            
            OnKeyPress(e);
        }

        private void Ctrl_KeyUp(object sender, KeyEventArgs e)
        {
            
            OnKeyUp(e);
        }

        private void Ctrl_KeyDown(object sender, KeyEventArgs e)
        {
            
            OnKeyDown(e);
        }

        protected void Control_MouseClick(object sender, MouseEventArgs e)
        {
            value_changed_event_enabled = true;
            Control_ValueChanged(this, e);
        }
        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {
            value_changed_event_enabled = false;

            // The upper 16 bits hold the modifiers and the lower 16 the key code; for Keys.Alt |
            // Keys.Left (0x40025) this gives 0x40000 and 0x25.
            xKeys enumModifierKey = (xKeys)((int)keyData & 0xffff0000);
            xKeys enumKey = (xKeys)((int)keyData & 0XFFFF);

            if (CmdKeyPressed != null)
            {
                CmdKeyEventArgs args = new CmdKeyEventArgs();

                args.KeyData = (xKeys)keyData;
                args.CmdKeyMessages = (CmdKeyMessage)msg.Msg;
                CmdKeyPressed(this, args);

                // A subscriber that sets Handled swallows the key, and the flag stays cleared.
                if (args.Handled)
                    return true;
            }

            if ((enumModifierKey & xKeys.Alt) != 0)
            {
                // Alt with an arrow key, like the key ranges below, returns false without base
                // processing, leaving the flag cleared so no ValueChanged follows.
                if (enumKey >= xKeys.Left && enumKey <= xKeys.Down)
                {
                    return false;
                }
            }

            if (enumKey < xKeys.Back)
            {
                return false;
            }
            if (enumKey > xKeys.Return && enumKey < xKeys.Pause)
            {
                return false;
            }
            if (enumKey > xKeys.F24)
            {
                return false;
            }

            Boolean plugin = base.ProcessCmdKey(ref msg, keyData);

            // Only keys that reached base processing arm the flag for the next
            // Control_ValueChanged call.
            value_changed_event_enabled = true;

            return plugin;
        }

        [Category("Action")]
        public event EventHandler ValueChanged;
        protected void Control_ValueChanged(object sender, EventArgs e)
        {
            // The flag is cleared on every call, so one key or click lets at most one ValueChanged
            // through.
            if (Setting.Designtime || !value_changed_event_enabled)
            {
                value_changed_event_enabled = false;
                return;
            }

            value_changed_event_enabled = false;
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EventCleaningControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EventCleaningControl";
            this.Size = new System.Drawing.Size(81, 22);
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.EventClearingControl_ControlAdded);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
