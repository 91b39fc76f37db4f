/*
 * A text box that exposes its text through ValueInterface as a string Value with a ValueChanged
 * event, and its ReadOnly setting through StyleInterface.
 */
using System;
using lannevik.Interface;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    /// <summary>
    /// V1.5.03 : Handling ReadOnly
    /// V1.3.01 : needed to be implemeted differently. So created this one 
    /// </summary>
    public class ValueTextBox : TextBox, ValueInterface, StyleInterface
    {
        public dynamic Value {
            get { return Text; }
            set
            {
                // Null becomes an empty string; a non-string value fails when the dynamic
                // assignment to Text is bound at run time.
                if (value == null) value = "";

                Text = value;
                Refresh();
            }
        }

        public Type ValueType { 
            get { return typeof(string); }
        }

        public event EventHandler ValueChanged;

        public ValueTextBox()
            : base()
        {
            // Height with the default border, restored whenever a border is set again.
            default_height = this.Height;

            TextChanged += new EventHandler(textBox_ValueChanged);
        }

        private void textBox_ValueChanged(Object sender, EventArgs e)
        {
            if (ValueChanged != null)
               ValueChanged(sender, e);
        }

        private int default_height;
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set {
                // Without a border the current height is kept as it is.
                if (value == BorderStyle.None)
                {
                    this.Height = Height;
                }
                else
                {
                    this.Height = default_height;
                }
                base.BorderStyle = value;
            }
        }

        bool StyleInterface.ReadOnly { get => ReadOnly; set => ReadOnly = value; }
    }
}
