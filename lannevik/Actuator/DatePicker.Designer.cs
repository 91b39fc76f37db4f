namespace lannevik.Actuator
{
    partial class DatePicker
    {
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
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.maskedTextBoxDate = new System.Windows.Forms.MaskedTextBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            
            this.SuspendLayout();
            
            this.maskedTextBoxDate.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxDate.Location = new System.Drawing.Point(1, 0);
            this.maskedTextBoxDate.Margin = new System.Windows.Forms.Padding(0);
            // Literal dots (a "/" is the culture's date separator): Value writes and reads D.M.Y.
            this.maskedTextBoxDate.Mask = "00\\.00\\.0000";
            this.maskedTextBoxDate.Name = "maskedTextBoxDate";
            this.maskedTextBoxDate.ResetOnPrompt = false;
            this.maskedTextBoxDate.ResetOnSpace = false;
            this.maskedTextBoxDate.Size = new System.Drawing.Size(65, 20);
            this.maskedTextBoxDate.TabIndex = 0;
            this.maskedTextBoxDate.Text = "01012013";
            this.maskedTextBoxDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.maskedTextBoxDate.ValidatingType = typeof(System.DateTime);
            this.maskedTextBoxDate.Click += new System.EventHandler(this.MaskedTextBox_Enter);
            this.maskedTextBoxDate.TextChanged += new System.EventHandler(this.MaskedTextBox_TextChanged);
            this.maskedTextBoxDate.Enter += new System.EventHandler(this.MaskedTextBox_Enter);
            this.maskedTextBoxDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyDown);
            this.maskedTextBoxDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MaskedTextBoxDate_KeyPress);
            this.maskedTextBoxDate.Leave += new System.EventHandler(this.MaskedTextBox_Leave);
            this.maskedTextBoxDate.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.DatePicker_PreviewKeyDown);
            
            this.pictureBox.BackgroundImage = global::lannevik.Properties.Resources.keyboard;
            this.pictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox.Location = new System.Drawing.Point(65, 0);
            this.pictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(20, 20);
            this.pictureBox.TabIndex = 2;
            this.pictureBox.TabStop = false;
            this.pictureBox.Click += new System.EventHandler(this.PictureBox_Click);
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.maskedTextBoxDate);
            this.Name = "DatePicker";
            this.Size = new System.Drawing.Size(89, 18);
            this.Load += new System.EventHandler(this.DatePicker_Load);
            this.EnabledChanged += new System.EventHandler(this.DatePicker_EnabledChanged);
            
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MaskedTextBox maskedTextBoxDate;
        private System.Windows.Forms.PictureBox pictureBox;
    }
}
