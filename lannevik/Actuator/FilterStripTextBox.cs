/*
 * A toolbar text box that turns typed text into lowercase filter terms and passes them to
 * FilterUpdate subscribers about once per second from a background thread. Arrow and page keys
 * hand navigation to another control. Entering the box starts a ticker thread that records the
 * current value of the go counter and runs until go changes. Leaving the box, disabling it or
 * closing the owning form each bump go, so a running ticker ends within about a second.
 * TextChanged copies Text into a shared field under a semaphore, and the ticker reads that field
 * instead of the control.
 */
using System;
using System.Windows.Forms;
using lannevik.Interface;
using lannevik.Dialog;
using System.Threading;
using System.ComponentModel;
using lannevik.Text;

namespace lannevik.Actuator
{
    /// <summary>
    /// V1.5.09 : something is wrong with ToolStripTextBox/Toolstrip(or parenttoolstrip)
    /// Hiding/Showing the TextBox isn't working
    /// 
    /// V1.5.03 : making more things generic
    /// V1.5.02 : handling focusing to a little more general way
    /// V1.5.01 : re-organisation
    /// V1.3.03 : Giving up, moving this to lannevikDEPRECATED. New Control ValueTextBox
    ///           is implemented instead
    /// V1.3.02 : (Maybe) implemented activeThis for handling 2-Level-Selector-Focus.
    /// V1.3.01 : Reorganized
    /// V1.2.08 : not handled KeyDown to the rigth way. Reorganized and got working.
    /// </summary>
    public class FilterStripTextBox : ToolStripTextBox
    {
        private bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private bool Runtime = LicenseManager.UsageMode == LicenseUsageMode.Runtime;

        public delegate void ValueChangedDelegate(Object sender, EventArgs e);
        public event ValueChangedDelegate ValueChanged;
        public delegate void FilterUpdateDelegate(string[] Values);
        public event FilterUpdateDelegate FilterUpdate;

        /// <summary>
        /// Set by KeyDown and read by the KeyPress that follows, so navigation keys produce no
        /// character input.
        /// </summary>
        private bool event_handled = false;
        private Keys key;

        private int active_event = 0;
        private Thread ticker;

        /// <summary>
        /// Generation counter: a ticker keeps running only while go equals the value it captured
        /// when it started.
        /// </summary>
        private int go = 0;
        private string text;

        private Form form;

        /// <summary>
        /// semaphore guards the text field shared with tickers; ticking makes FilterUpdate calls
        /// from an older and a newer ticker run one at a time.
        /// </summary>
        private Semaphore semaphore = new Semaphore(1, 1);
        private Semaphore ticking = new Semaphore(1, 1);

        public FilterStripTextBox()
        {
            KeyPress += new KeyPressEventHandler(SmartTextFilter_KeyPress);
            TextChanged += new EventHandler(textBox_TextChanged);
            Enter += new EventHandler(FilterTextBox_Enter);
            Leave += new EventHandler(FilterTextBox_Leave);
            EnabledChanged += new EventHandler(FilterTextBox_EnabledChanged);
            KeyDown += new KeyEventHandler(FilterTextBox_KeyDown);
        }

        private void ParentForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            go += 1;
        }

        public Control ActivateThis { get; set; }

        public void FilterTextBox_KeyDown(Object sender, KeyEventArgs e)
        {
            key = e.KeyData;
            event_handled = false;
            // Keys.Next and Keys.Prior are Page Down and Page Up; every one of these keys except
            // Down goes to KeyHandler.HandleUp.
            if (key == Keys.Down || key == Keys.Up || key == Keys.Next || key == Keys.Prior)
            {
                // Disabling raises EnabledChanged, which bumps go and stops the current ticker;
                // re-enabling below starts a new one if the box still has focus.
                Enabled = false;
                if (ActivateThis != null)
                {
                    Interaction.SetFocusedControl(ActivateThis);
                }
                else
                {
                    active_event += 1;
                    if (key == Keys.Down) KeyHandler.HandleDown();
                    else KeyHandler.HandleUp();
                    active_event -= 1;
                }
                Enabled = true;
                event_handled = true;
            }
        }

        private void SmartTextFilter_KeyPress(Object sender, KeyPressEventArgs e)
        {
            e.Handled = event_handled;
        }

        private void textBox_TextChanged(Object sender, EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(sender, e);

            semaphore.WaitOne();
            text = Text;
            semaphore.Release();
        }

        private void FilterTextBox_Enter(Object sender, EventArgs e)
        {
            if (Designtime)
                return;

            // The form is looked up only on first entry, taking whichever form is focused then, so
            // FormClosing is subscribed once.
            if (form == null)
            {
                form = Interaction.GetFocusedForm();
                form.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
            }

            // Each entry starts a new thread; older tickers stop only after go has changed since
            // they started.
            ticker = new Thread(Ticker);
            ticker.Start();
        }

        private void FilterTextBox_Leave(Object sender, EventArgs e)
        {
            go += 1;
        }

        private void FilterTextBox_EnabledChanged(Object sender, EventArgs e)
        {
            if (Enabled == true)
            {
                if (Focused == true)
                    FilterTextBox_Enter(sender, e);
            }
            else
            {
                go += 1;
            }
        }

        private void Ticker()
        {
            int i;

            int go_local = go;
            string text_local;
            string text_cache = "";

            while (go == go_local)
            {
                Thread.Sleep(1000);

                semaphore.WaitOne();
                text_local = text;
                semaphore.Release();

                // text starts null, which differs from the empty cache, so the first tick sends an
                // empty array even before any typing.
                if (text_local != text_cache)
                {
                    if (FilterUpdate != null)
                    {
                        ticking.WaitOne();

                        // Example: if the delimiters include a comma, "Foo,,Bar" gives
                        // {"foo","bar"}, since empty pieces are dropped.
                        string[] a = (text_local ?? "").Split(TextConstant.DelimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        for (i = 0; i < a.Length; i++)
                            a[i] = a[i].ToLower();

                        try
                        {
                            // Invoke runs the subscribers on the form's UI thread and waits;
                            // text_cache advances only on success, so a failed call is retried on
                            // the next tick.
                            form.Invoke(FilterUpdate, new object[] { a });
                            text_cache = text_local;
                        }
                        catch (Exception)
                        {

                        }
                        ticking.Release();
                    }
                }
            }
        }
    }
}
