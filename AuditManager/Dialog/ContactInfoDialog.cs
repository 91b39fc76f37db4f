/*
 * Collects two free-text values in a fixed-size modal dialog: a one-line contact entry and a
 * multi-line note. Callers can preset and read both through ContactInfo and AdditionalInfo, which
 * pass straight through to the text boxes. The closing choice comes from the DialogResult set on
 * the two buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Framework;

namespace AuditManager.Dialog
{
    /// <summary>
    /// Asks for the contact info and a note sent along with an uploaded log file.
    /// </summary>
    public class ContactInfoDialog : Form
    {
        private Label label_ContactInfo = new Label();
        private TextBox textBox_ContactInfo = new TextBox();
        private Label label_AdditionalInfo = new Label();
        private TextBox textBox_AdditionalInfo = new TextBox();
        private Button button_Ok = new Button();
        private Button button_Cancel = new Button();

        /// <summary>
        /// Controls are placed by absolute pixel bounds in a 396 by 201 client area. The fields
        /// start at x 8 and are 380 wide, so they end at 388. Cancel starts at 313 and is 75 wide,
        /// so its right edge lines up with them at 388.
        /// </summary>
        public ContactInfoDialog()
        {
            label_ContactInfo.Name = "label_ContactInfo";
            label_ContactInfo.Text = "Contact info (name, e-mail, phone)";
            label_ContactInfo.SetBounds(8, 8, 380, 16);
            textBox_ContactInfo.Name = "textBox_ContactInfo";
            textBox_ContactInfo.SetBounds(8, 26, 380, 20);
            label_AdditionalInfo.Name = "label_AdditionalInfo";
            label_AdditionalInfo.Text = "Additional info";
            label_AdditionalInfo.SetBounds(8, 54, 380, 16);
            textBox_AdditionalInfo.Name = "textBox_AdditionalInfo";
            textBox_AdditionalInfo.Multiline = true;
            textBox_AdditionalInfo.ScrollBars = ScrollBars.Vertical;
            textBox_AdditionalInfo.SetBounds(8, 72, 380, 90);
            button_Ok.Name = "button_Ok";
            button_Ok.Text = "&OK";
            // Because the button carries a DialogResult, clicking it closes a dialog shown with
            // ShowDialog and returns that result without any Click handler.
            button_Ok.DialogResult = DialogResult.OK;
            button_Ok.SetBounds(232, 170, 75, 23);
            button_Cancel.Name = "button_Cancel";
            button_Cancel.Text = "&Cancel";
            button_Cancel.DialogResult = DialogResult.Cancel;
            button_Cancel.SetBounds(313, 170, 75, 23);

            this.Name = "ContactInfoDialog";
            this.Text = "Contact info";
            this.ClientSize = new Size(396, 201);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            // Enter presses OK and Escape presses Cancel, so the keyboard gives the same two
            // results as the buttons.
            this.AcceptButton = button_Ok;
            this.CancelButton = button_Cancel;
            this.Controls.AddRange(new Control[] { label_ContactInfo, textBox_ContactInfo, label_AdditionalInfo, textBox_AdditionalInfo, button_Ok, button_Cancel });
            // Language.Paint is deferred to Load, when all six controls are already in Controls.
            this.Load += new EventHandler(this.ContactInfoDialog_Load);
        }

        private void ContactInfoDialog_Load(object sender, EventArgs e)
        {
            Language.Paint(this);
        }

        /// <summary>
        /// Both properties read and write the text box directly. A value set before ShowDialog
        /// becomes the starting text, and the edited text can still be read after the dialog
        /// closes.
        /// </summary>
        public string ContactInfo
        {
            get { return textBox_ContactInfo.Text; }
            set { textBox_ContactInfo.Text = value; }
        }

        public string AdditionalInfo
        {
            get { return textBox_AdditionalInfo.Text; }
            set { textBox_AdditionalInfo.Text = value; }
        }
    }
}
