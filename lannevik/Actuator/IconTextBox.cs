/*
 * Combines a borderless EditBox with a small icon button in one bordered control. The text is
 * exposed as Value, and user edits, button clicks and preview keys are raised again as this
 * control's own events. On Load it attaches once to the CmdKeyPressed event of its hosting xForm,
 * so a key matching ShortCut raises ShortCutPressed. Paint draws the border in the regular border
 * color around the whole control because the inner box has none.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace lannevik.Actuator
{
    public partial class IconTextbox : UserControl
    {
        private bool initialized;
        private Type value_type = typeof(string);

        public IconTextbox()
        {
            InitializeComponent();
            this.editBox.BorderStyle = BorderStyle.None;
            this.BackColor = lannevik.Basic.Colors.ColorsConst.RegularBackColor;
            this.Paint += new PaintEventHandler(this.TextboxIconActuator_Paint);
            
        } // public IconTextbox()

        private void TextboxIconActuator_Load(object sender, EventArgs e)
        {
            // initialized is set only when an xForm host is found, so a Load without one is
            // retried on a later Load and the handler is never attached twice.
            if (!this.initialized)
            {
                var form = FindForm() as lannevik.Dialog.xForm;

                if (form != null)
                {

                    form.CmdKeyPressed += new EventHandler<lannevik.Dialog.xForm.CmdKeyEventArgs>(Form_CmdKeyPressed);

                    initialized = true;
                }
            }
        } // private void TextboxIconActuator_Load(object sender, EventArgs e)

        private void Form_CmdKeyPressed(object sender, lannevik.Dialog.xForm.CmdKeyEventArgs e)
        {
            // When the key matches, the event is raised with the form as sender, and Handled is
            // set so the form does not process the key further.
            if (e.KeyData == ShortCut)
            {
                ShortCutPressed?.Invoke(sender, e);
                e.Handled = true;
            }
        }

        private void TextboxIconActuator_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, DisplayRectangle, lannevik.Basic.Colors.ColorsConst.RegularBorderColor, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// This hides Control.Focus, so focus requests go straight to the inner box; a call made
        /// through a Control reference still focuses the user control itself.
        /// </summary>
        public new void Focus()
        {
            editBox.Focus();
        }

		public void OnValueChanged(EventArgs e)
		{
            // Here the sender is this control, while textBox_TextChanged passes the inner EditBox
            // as sender.
            ValueChanged?.Invoke(this, e);
		}

		public event EventHandler ValueChanged;

        public virtual object Value
        {
            get
            {
                return this.editBox.Text;
            }
            set
            {
                // EditBox suppresses notifications for its own setter, so assigning Value here
                // does not raise ValueChanged; only typing does.
                this.editBox.Text = (string)value;
            } //set
        } //public virtual object Value

        [ReadOnly(true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual Type ValueType
        {
            get
            {
                // Value still reads and writes strings whatever type is stored here.
                return this.value_type;
            }
            set
            {
                this.value_type = value;

            }
        }

		/// <summary>
		/// This hides the inherited Click, so subscribers hear only icon button clicks, and the
		/// sender is the button.
		/// </summary>
		public event EventHandler Click;

		private void iconButton_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
            {
                this.Click(sender, e);
            }
        } //private void iconButton_Click(object sender, EventArgs e)

        private void textBox_TextChanged(object sender, EventArgs e)
        {
			this.ValueChanged?.Invoke(sender, e);
		} //private void textBox_TextChanged(object sender, EventArgs e)

		private void textBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Key previews from the inner box are re-raised as this control's PreviewKeyDown with
			// the same arguments.
			this.OnPreviewKeyDown(e);
		}

        public virtual bool TextBoxReadOnly
        {
            get
            {
                return this.editBox.ReadOnly;
            }
            set
            {
                this.editBox.ReadOnly = value;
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
                return this.editBox.CursorPosition;
            }
            set
            {
                this.editBox.CursorPosition = value;
            }
        }

        public int Length
        {
            get
            {
                return this.editBox.Length;
            }
        }

        public event EventHandler<lannevik.Dialog.xForm.CmdKeyEventArgs> ShortCutPressed;

        [DefaultValue(Keyboard.xKeys.None)]
        public Keyboard.xKeys ShortCut { get; set; }

    } // public partial class IconTextbox : UserControl
} //namespace lannevik.Actuator
