/*
 * Shows one choice out of a list as radio buttons stacked in a group box and reports which one is
 * checked. Init builds the buttons either from caption strings or from an enum's values as
 * "TypeName.Value" keys. It checks the default button and sizes the control to the widest measured
 * caption. The title always passes through Language.Translate, and the captions only while
 * TranslateCaptions is true. Result gives the checked button's position in creation order.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Linq;
using lannevik.Dialog;
using lannevik.Generics.Actuator;
using lannevik.Generics;
using lannevik.Transform;
using lannevik.Framework;


namespace lannevik.Actuator
{
	using Enum = System.Enum;
    [Serializable()]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class RadioButtonBox : UserControl
    {
        #region Vars
        /// <summary>
        /// Buttons in creation order; Result returns a position in this list.
        /// </summary>
        private List<RadioButton> buttons;
        /// <summary>
        /// Supplies the display scale and the text measuring used by the layout in Init.
        /// </summary>
        private FormInfo fi;
        private SizeF size; 
        #endregion

        #region Constructor

        public RadioButtonBox()
        {
            InitializeComponent();
            this.groupBox.Text = "Box";
            buttons = new List<RadioButton>();
            TranslateCaptions = true;
        }

        internal bool TranslateCaptions { get; set; }

        #endregion

        #region Init

        /// <summary>
        /// Builds one caption per enum value, in Enum.GetValues order. The default's numeric value
        /// is used as a button index, so it selects the intended button only when the values run 0,
        /// 1, 2, ... without gaps.
        /// </summary>
        public void Init<EnumerationType>(string Title, EnumerationType DefaultChoice)
        {
            fi = new FormInfo(this);
            var EnumName = typeof(EnumerationType).Name;
            var EnumChoices = (EnumerationType[])Enum.GetValues(typeof(EnumerationType));
            var Choices = new List<string>();
            foreach (var Choice in EnumChoices)
            {
                Choices.Add(EnumName + "." + Choice.ToString());
            }
            Init(Title, Choices, (int)Enumeration<EnumerationType>.ToInt64(DefaultChoice));
        }
        #endregion

        #region Init
        public void Init(string Title, List<string> Captions, int DefaultChoice)
        {
            fi = new FormInfo(this);

            int i;
            int default_button = DefaultChoice;
            int current_width = 200;

            // An index above Captions.Count falls back to the first button. An index equal to
            // Count, or a negative one, matches no button, so none is checked.
            if (default_button > Captions.Count)
            {
                default_button = 0;
            }
            // Room for the radio circle beside the caption, scaled with the display.
            int radiobutton_left = (int)(24 * fi.Scale);
            RadioButton temp = null;
            double radiobutton_height = 0;

            this.groupBox.Text = Language.Translate[Title];

            for (i = 0; i < Captions.Count; i++)
            {
                temp = new RadioButton();
                // Read before AutoSize is set; this height is the row pitch for every button.
                radiobutton_height = temp.Height;
                temp.AutoSize = true;
                temp.Name = "radioButton_" + Captions[i];
                if (TranslateCaptions)
                {
                    temp.Text = Language.Translate[Captions[i]];
                }
                else
                {
                    temp.Text = Captions[i];
                }
                // Rows sit one button height apart, below a 0.9-height top margin for the group
                // box caption. With a height of 24, button 2 sits at 48 + 21.6, cast to 69.
                temp.Top = (int)(radiobutton_height * 1 * i + radiobutton_height * 0.9);
                temp.Left = this.groupBox.Left + 5;
                temp.Checked = (i == default_button);

                if (temp.Checked)
                {
                    temp.Focus();
                }

                this.UpdateBounds();

                size = fi.MeasureString(temp.Text);
                // Keeps the widest measured caption, never less than 200 pixels.
                current_width = GenericMajorMinor.Major(current_width, (int)size.Width);
                this.groupBox.Controls.Add(temp);
                buttons.Add(temp);
            }

            i = Captions.Count;
            // Using Count as the row index gives the top of the row after the last button, which
            // becomes the control height.
            double temp_double = (radiobutton_height * 1 * i + radiobutton_height * 0.9);
            this.Height = (int)temp_double;
            // Captions needs at least one entry, since this uses the last button's Left. The width
            // adds the circle room plus that left margin on both sides.
            this.Width = current_width + radiobutton_left + (2 * temp.Left);
        }
        #endregion
        #region Results
        public EnumerationType Result<EnumerationType>()
        {
            RadioButtons.GetChecked(this, out EnumerationType result);
            return result;
        }

        /// <summary>
        /// Returns the index of the first checked button, or buttons.Count when none is checked.
        /// </summary>
        public int Result()
        {

            int Result = 0;

            for (; Result < buttons.Count; Result++)
            {
                if (buttons[Result].Checked)
                {
                    break;
                }
            }
            return Result;

        }
        #endregion
        #region Designer Generated Code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.groupBox = new GroupBox();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.AutoSize = true;
            this.groupBox.Dock = DockStyle.Fill;
            this.groupBox.Location = new Point(0, 0);
            this.groupBox.Margin = new Padding(0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new Size(264, 112);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "radioButtonBox";
            // 
            // RadioButtonBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoSize = true;
            this.Controls.Add(this.groupBox);
            this.Name = "RadioButtonBox";
            this.Size = new Size(264, 112);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private GroupBox groupBox;
        #endregion
        #endregion
    }
}
