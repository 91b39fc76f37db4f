/*
 * A TextBox that holds a decimal in the private item field and shows it with a fixed number of
 * decimal places. Writing Value converts the input, stores it and rewrites Text through
 * FormatText. The TextChanged handler then parses Text back into item, so item ends up as the
 * parsed form of what is displayed. ValueChanged is raised only for text changes made while the
 * box has focus, so writes to Value from code are silent unless the box is focused. Setting
 * IsProperly to false disables the box and fills it with a dash pattern while keeping the stored
 * number.
 */
using lannevik.Interface;
using lannevik.Transform;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    /// <summary>
    /// TextBox for decimal values.
    /// Designer Serialization Visible
    /// </summary>
    public class DecimalBox : TextBox, ValueInterface, StyleInterface
    {
        /// <summary>
        /// Both flags are read once, when the instance is created. In the designer, the
        /// constructor, the text handler and the Value getter all stop early.
        /// </summary>
        private bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private bool Runtime = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

        /// <summary>
        /// Set by IsProperly and put back to true by every successful Value write.
        /// </summary>
        private bool properly = true;
        /// <summary>
        /// Current number, kept in step with Text by the TextChanged handler.
        /// </summary>
        private decimal item;
        private IContainer components;

        /// <summary>
        /// Number of decimalplaces. Default 2
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Int32), "2")]
        public Int32 DecimalPlaces { get; set; } = 2;

        /// <summary>
        /// TextBox for decimal values.
        /// Designer Serialization Visible
        /// </summary>
        public DecimalBox()
        {
            InitializeComponent();
            if (Designtime)
            {
                return;
            }
            // Value is assigned before the handler is attached, so the first formatting does not
            // pass through the parse step and item stays exactly 0.
            Value = 0.0M;
            TextChanged += DecimalBox_TextChanged;
        }

        /// <summary>
        /// Format de Text output
        /// </summary>
        private void FormatText()
        {
            // Builds a pattern of DecimalPlaces zeros after "0.": 2 gives "0.00", 3 gives "0.000",
            // and 0 or a negative count gives "0.".
            var i = 0;
            var format = "";
            for (i = 0; i < DecimalPlaces; i++)
            {
                format += "0";
            }
            format = "0." + format;
            Text = TransformDecicmal.DecimalToText(item, format);
        }

        private void DecimalBox_TextChanged(object sender, EventArgs e)
        {
            if (Designtime)
            {
                return;
            }
            // Runs for every text change, whether typed or set from code, so item always follows
            // the displayed text.
            item = TransformString.StringToDecimal(Text);
            if (ValueChanged is null)
            {
                return;
            }
            // Changes made while the control is not focused, such as a Value write from code,
            // update item but raise no event.
            if (Focused)
            {
                ValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Item type
        /// </summary>
        public Type ValueType
        {
            get
            {
                return typeof(decimal);
            }
        }

        /// <summary>
        /// Designer Serialization Visible. In Runtime - Decimal, In Design Time - 0
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(decimal), "0")]
        public object Value
        {
            get
            {
                if (Designtime)
                {
                    // In the designer this returns an int zero, not a decimal.
                    return 0;
                }
                // Reads from Text rather than from item, so the result is whatever the displayed
                // text parses to.
                return TransformString.StringToDecimal(Text);
            }
            set
            {
                try
                {
                    // The dynamic cast lets boxed ints, doubles and other numeric types convert. A
                    // value that cannot convert, or that is too large for decimal, throws, and the
                    // empty catch leaves item, properly and Text as they were.
                    item = (decimal)(dynamic)value;
                    properly = true;
                    FormatText();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Desing time property for the IDE
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(decimal), "0")]
        public bool IsProperly
        {
            set
            {
                // Enabled follows the flag, so a box marked not proper cannot be edited.
                properly = value;
                Enabled = properly;
                if (properly)
                {
                    FormatText();
                }
                else
                {
                    // Same loop as FormatText but with dashes, so 2 places gives "-.--".
                    var i = 0;
                    var format = "";
                    for (i = 0; i < DecimalPlaces; i++)
                    {
                        format += "-";
                    }
                    format = "-." + format;
                    // Setting Text fires the TextChanged handler, which would overwrite item with
                    // the parse of the dash text. The stored copy puts the number back.
                    var stored = item;
                    Text = TransformDecicmal.DecimalToText(item, format);
                    item = stored;
                }
            }
        }

        /// <summary>
        /// language system auto scaleFont internal method (placeholder for futureproof)
        /// </summary>
        public void ScaleFont()
        {
        }

        /// <summary>
        /// ValueChanged event for standart properties
        /// </summary>
        [Category("Action")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// disposing
        /// </summary>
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
            SuspendLayout();
            Name = "DecimalBox";
            Size = new System.Drawing.Size(266, 20);
            ResumeLayout(false);
        }

        /// <summary>
        /// The explicit StyleInterface members forward to the inherited TextBox properties.
        /// </summary>
        BorderStyle StyleInterface.BorderStyle
        {
            get
            {
                return BorderStyle;
            }
            set
            {
                BorderStyle = value;
            }
        }

        bool StyleInterface.ReadOnly
        {
            get
            {
                return ReadOnly;
            }
            set
            {
                ReadOnly = value;
            }
        }
    }
}
