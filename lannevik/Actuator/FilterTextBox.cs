/*
 * A text box whose typed filter text is split into search tokens on a background loop, which
 * raises FilterUpdate on the UI thread. Each edit copies the text into a thread-shared buffer and
 * wakes the loop started at Load. Ticker then reads the buffer and tokenizes it. It raises the
 * event only when the text and tokens differ from the previous run. The loop is stopped when the
 * parent form closes. The help icon opens an info dialog describing the filter syntax.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.Generics;

namespace lannevik.Actuator
{
    [Translation(false)]
    public class FilterTextBox : Actuator.IconTextbox
    {
        public FilterTextBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);

            iconButton.Image = Properties.Resources.help;
            iconButton.Click += textBox_Click;

            new Universal.ToolTipData("FilterTextBox", "TitleStandard", "Standard", new Keyboard.xKeys[1])
                .Compound(iconButton);

            Name = "FilterTextBox";

            ValueChanged += iconTextBox_ValueChanged;
            Load += FilterTextBox_Load;

            KeyPress += SmartTextFilter_KeyPress;
            PreviewKeyDown += SmartTextFilter_PreviewKeyDown;

            ResumeLayout(false);
            PerformLayout();
        }    

        int thread_id;

        /// <summary>
        /// At design time no parent form or loop exists, so setup is skipped.
        /// </summary>
        private void FilterTextBox_Load(object sender, EventArgs e)
        {
            if (Framework.Setting.Designtime)
                return;

            // Ties the loop's lifetime to the form, so the loop never outlives its window.
            ParentForm.FormClosing += ParentForm_FormClosing;
            thread_id = Threads.ThreadLoop.Loop(Ticker, null, "FilterTextBox");
        }

        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Threads.ThreadLoop.Stop(thread_id);
        }

        bool event_handled;
        Keys key;

        /// <summary>
        /// Up and Down both move focus to NextControl, if one is set. The flag set here is read by
        /// the KeyPress that follows, which then marks the key as handled. Every other key clears
        /// the flag.
        /// </summary>
        private void SmartTextFilter_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            key = e.KeyData;

            event_handled = false;

            if (key == Keys.Down)
            {
                active_event++;
                NextControl?.Focus();
                active_event--;
                event_handled = true;
            }

            if (key == Keys.Up)
            {
                active_event++;
                NextControl?.Focus();
                active_event--;
                event_handled = true;
            }
        }

        private void SmartTextFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = event_handled;
        }

        [Category("_lannevik")]
        public event FilterUpdateDelegate FilterUpdate;

        /// <summary>
        /// Value is copied into the buffer because Ticker runs off the UI thread and reads only the
        /// buffer.
        /// </summary>
        private void iconTextBox_ValueChanged(object sender, EventArgs e)
        {
            buffer.Value = Value;

            Threads.ThreadLoop.Wakeup(thread_id);
        }

        /// <summary>
        /// Sets the buffer and wakes the loop without a ValueChanged event. Ticker still skips the
        /// run if the text equals last_text.
        /// </summary>
        public void ForceChangeEvent()
        {
            buffer.Value = Value;
            Threads.ThreadLoop.Wakeup(thread_id);
        }

        Threads.ThreadSaveValue buffer = new Threads.ThreadSaveValue();

        Types.Text last_text = new Types.Text();

        List<lannevik.Types.Text> last_tokens = new List<lannevik.Types.Text>();

        int active_event;

        /// <summary>
        /// One loop pass, which sleeps before reading the buffer.
        /// </summary>
        private void Ticker()
        {
            Threads.ThreadHandling.Sleep(1000);

            List<Types.Text> tokens = new List<lannevik.Types.Text>();
            var filter = new Types.Text();
            Types.Text value = new Types.Text();

            value.Clear();
            value.Append(buffer);

            // An unchanged text, or a form with no subscriber, ends the pass before tokenizing.
            if (value == last_text)
                return;

            if (FilterUpdate == null)
                return;

            last_text = value.Clone();

            tokens.Clear();
            filter.Clear();

            // True while inside quotes, where spaces stay part of the token.
            bool inhibitSpace = false;

            for (int i = 0; i < value.Length; i++)
            {
                var ch = value[i];

                switch (ch)
                {
                    // Outside quotes, runs of spaces separate tokens and never produce empty ones.
                    case ' ':
                        {
                            if (inhibitSpace)
                            {
                                filter.Append(ch);
                                continue;
                            }

                            if (filter.Length > 0)
                            {
                                tokens.Add(filter); 
                                filter = new Types.Text();
                            }

                            continue;
                        }
                    // Either quote character toggles the same flag and is itself dropped. So `a "b
                    // c'd` gives the tokens a and "b cd", since the apostrophe closes the quote
                    // opened by the double quote.
                    case '"':
                            inhibitSpace = !inhibitSpace;
                            continue;
                    case '\'':
                            inhibitSpace = !inhibitSpace;
                            continue;
                }

                filter.Append(ch);
            }

            if (filter.Length > 0)
                tokens.Add(filter); 

            // With equal, non-zero counts, the event fires only if some token differs. After the
            // first difference, last_tokens refers to tokens, so later comparisons match and the
            // event fires at most once.
            if (tokens.Count > 0 && last_tokens.Count == tokens.Count)
            {
                for (int i = last_tokens.Count - 1; i >= 0; i--)
                {
                    if (tokens[i] != last_tokens[i])
                    {
                        last_tokens.Clear();
                        last_tokens = tokens;

                        try
                        {
                            // Invoke runs the handlers on the UI thread, passing the token list
                            // and the current FieldIdentifiers.
                            Invoke(FilterUpdate, tokens, FieldIdentifiers);

                            last_text.Clear();
                            last_text.Append(value);
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
                return;
            }

            // A changed token count, or an empty token list, always raises the event.
            last_tokens = tokens;

            try
            {
                Invoke(FilterUpdate, tokens, FieldIdentifiers);

                last_text.Clear();
                last_text.Append(value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Text reads and writes Value, so both names refer to one content.
        /// </summary>
        public override string Text
        {
          get
          {
              return (string)Value;
          }
          set
          {
              Value = value;
          }
        }

        public FieldIdentifiers FieldIdentifiers { get; set; }

        [DefaultValue(null)]
        public Control NextControl { get; set; }

        /// <summary>
        /// An existing, undisposed dialog is reused rather than opened again. The dialog is brought
        /// to the front either way. Its text describes field identifiers when FieldIdentifiers is
        /// set.
        /// </summary>
        private void textBox_Click(object sender, EventArgs e)
        {
            if (info_dlg == null || info_dlg.Disposing || info_dlg.IsDisposed)
            {
                info_dlg = new InfoDialog();
                if (FieldIdentifiers == null)
                {
                    info_dlg.Init("FilterTextBox", "TitleStandard", "Standard", null, null);
                }
                else
                {
                    info_dlg.Init("FilterTextBox", "TitleIdentifiers", "FieldIdentifiers", FieldIdentifiers.ToString(), null);
                }
                info_dlg.Show();
            }
            Interaction.ForceForeground(info_dlg);
        }

        InfoDialog info_dlg;

        public delegate void FilterUpdateDelegate(List<Types.Text> Values, FieldIdentifiers FieldIdentifiers);

        public delegate void ValueChangedDelegate(object sender, EventArgs e);
    }

}
