/*
 * Wraps a single TextBox and paints its background to show whether the text passes a length range
 * and an optional case-insensitive regular expression. Every text change re-runs the check through
 * FailureSignal, which reads IsValid. The Init overloads only store new rules, so the color is not
 * updated until the next text change.
 */
using lannevik.Basic.Colors;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    public class MatchTextBox : UserControl
    {
        private int min_length;
        private int max_length;
        private string regular_expression;
        private IContainer components;
        private TextBox textBox;

        /// <summary>
        /// The defaults allow 4 to 32 characters with no pattern. Because the box starts empty
        /// (length 0 &lt; 4), FailureSignal paints it in the failure color at once.
        /// </summary>
        public MatchTextBox() {
            InitializeComponent();
            min_length = 4;
            max_length = 32;
            regular_expression = "";
            FailureSignal();
        }

        public void Init(int Minimum, int Maximum) {
            min_length = Minimum;
            max_length = Maximum;
        }

        public void Init(string RegularExpression) {
            regular_expression = RegularExpression;
        }

        private void textBox_TextChanged(object sender, EventArgs e) {
            FailureSignal();
        }

        public override string Text {
            get {
                return textBox.Text;
            }
            set {
                textBox.Text = value;
            }
        }
        private void FailureSignal() {
            if (IsValid) {
                textBox.BackColor = ColorsConst.RegularBackColor;
            }
            else
            {
                textBox.BackColor = ColorsConst.FailureColor;
            }
        }
        /// <summary>
        /// Length bounds are inclusive: with 4..32, a 4-character string passes and a 33-character
        /// one fails before any pattern is tried.
        /// </summary>
        private bool CheckValue(string adr) {
            if (adr.Length < min_length) {
                return false;
            }
            if (adr.Length > max_length) {
                return false;
            }
            // An empty pattern means length alone decides.
            if (regular_expression == "") {
                return true;
            }

            // The Regex is rebuilt on every call. Match succeeds on a hit anywhere unless the
            // pattern is anchored, so pattern "b" accepts "abcd".
            var reg = new Regex(regular_expression, RegexOptions.IgnoreCase);

            return reg.Match(adr).Success;
        }
        public bool IsValid => CheckValue(textBox.Text);

        public char PasswordChar
        {
            get => textBox.PasswordChar;
            set => textBox.PasswordChar = value;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            textBox = new TextBox();
            SuspendLayout();
            textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBox.Location = new System.Drawing.Point(0, 0);
            textBox.Margin = new Padding(0);
            textBox.Name = "textBox";
            textBox.Size = new System.Drawing.Size(100, 20);
            textBox.TabIndex = 0;
            textBox.TextChanged += new EventHandler(textBox_TextChanged);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(textBox);
            Margin = new Padding(0);
            Name = "MatchTextBox";
            Size = new System.Drawing.Size(100, 20);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
