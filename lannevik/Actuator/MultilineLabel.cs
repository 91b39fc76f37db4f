/*
 * A panel that shows text in a docked, borderless, read-only multiline TextBox, so long text wraps
 * and can be selected but not edited. The text lives in the private text field. The Text property,
 * the Value property and LanguagePaint all funnel into the Text setter, which copies the text into
 * the inner box and raises ValueChanged outside design mode. When the inner box's font changes,
 * the panel height is recomputed from the measured wrapped text.
 */
using lannevik.Generics;
using lannevik.Interface;

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    /// <summary>
    /// Multiline label with get and set text.
    /// </summary>

    [Serializable]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class MultilineLabel : Panel, ValueInterface, LanguageInterface
    {
        private IContainer components;
        private TextBox labelText;

        /// <summary>
        /// Backing store for Text and Value. It stays null until Text is set, even though the inner
        /// box starts with a placeholder string.
        /// </summary>
        private String text;

        /// <summary>
        /// Multiline label with get and set text.
        /// </summary>
        public MultilineLabel()
        {
            InitializeComponent();
            TabStop = false;
            // The inner box takes the panel's background colour once, at construction.
            labelText.BackColor = BackColor;
            labelText.Text = "MultilineLabel";
            labelText.TabStop = false;
            MinimumSize = new Size(100, 20);
        }

        private void labelText_FontChanged(object sender, EventArgs e)
        {
            // Measures the stored text in the new font, using the inner box width as the wrap
            // limit. Height is then set from GenericMajorMinor.Major of the current height and the
            // measured height plus 10 pixels.
            var strSize = this.CreateGraphics().MeasureString(text, labelText.Font, labelText.Width);
            Height = GenericMajorMinor.Major(Height, (int)strSize.Height + 10);
        }

        /// <summary>
        /// ValueInterface inpementation. Value.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public new string Text
        {
            get
            {
                return this.text;
            }

            // Because `new` hides the inherited Control.Text, code that reads this panel through a
            // Control reference gets the base text, which this setter never writes.
            set
            {
                this.text = value;
                labelText.Text = this.text;
                // In the designer the inner box is updated, but no event is raised.
                if (DesignMode)
                {
                    return;
                }
                ValueChanged?.Invoke(this, new EventArgs());
            }
        }

        #region ValueInterface

        /// <summary>
        /// ValueInterface inpementation. Value.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public object Value
        {
            get
            {
                return text;
            }
            set
            {
                // The dynamic assignment converts at run time, so a value with no conversion to
                // string, such as an int, throws RuntimeBinderException.
                Text = (dynamic)value;
            }
        }

        #region ValueType
        /// <summary>
        /// ValueInterface inpementation. ValueType.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        public System.Type ValueType
        {
            get
            {
                return typeof(string);
            }
        }
        #endregion ValueType

        /// <summary>
        /// ValueInterface inpementation. ValueChanged.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public event EventHandler ValueChanged;

        #endregion ValueInterface

        #region LanguagepPaint

        /// <summary>
        /// LanguageInterface implementation
        /// </summary>
        public void LanguagePaint(string Text)
        {
            // Goes through Value and so through the Text setter, which means a language change
            // also raises ValueChanged.
            Value = Text;
        }

        #endregion LanguagepPaint

        /// <summary>
        /// Disposing
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
#pragma warning disable CS1591
        /// <summary>
        /// The inner box fills the panel and has its border and shortcuts turned off, and its tab
        /// stop is cleared in the constructor, so it behaves like a label.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.AcceptsReturn = true;
            this.labelText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelText.Location = new System.Drawing.Point(0, 0);
            this.labelText.Multiline = true;
            this.labelText.Name = "labelText";
            this.labelText.ReadOnly = true;
            this.labelText.ShortcutsEnabled = false;
            this.labelText.Size = new System.Drawing.Size(214, 41);
            this.labelText.TabIndex = 0;
            this.labelText.FontChanged += new System.EventHandler(this.labelText_FontChanged);
            // 
            // MultilineLabel
            // 
            this.Controls.Add(this.labelText);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MultilineLabel";
            this.Size = new System.Drawing.Size(214, 41);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
#pragma warning restore CS1591
    }
}
