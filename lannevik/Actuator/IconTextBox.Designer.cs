namespace lannevik.Actuator
{
    partial class IconTextbox
    {
        private System.ComponentModel.IContainer components;

        protected EditBox editBox;
        public IconButton iconButton;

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
            this.iconButton = new IconButton();
            this.editBox = new EditBox();
            this.SuspendLayout();
            // 
            // iconButton
            // 
            this.iconButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton.FlatAppearance.BorderSize = 0;
            this.iconButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton.Image = lannevik.Properties.Resources.folder_explore;
            this.iconButton.Location = new System.Drawing.Point(438, 1);
            this.iconButton.Margin = new System.Windows.Forms.Padding(0);
            this.iconButton.Name = "iconButton";
            this.iconButton.Size = new System.Drawing.Size(16, 16);
            this.iconButton.TabIndex = 2;
            this.iconButton.UseVisualStyleBackColor = true;
            this.iconButton.Click += new System.EventHandler(this.iconButton_Click);
            // 
            // editBox
            // 
            this.editBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editBox.Location = new System.Drawing.Point(1, 1);
            this.editBox.MinimumSize = new System.Drawing.Size(10, 10);
            this.editBox.Name = "editBox";
            this.editBox.Size = new System.Drawing.Size(435, 15);
            this.editBox.TabIndex = 1;
            this.editBox.Value = "";
            this.editBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.editBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
            // 
            // IconTextbox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.iconButton);
            this.Controls.Add(this.editBox);
            this.Name = "IconTextbox";
            this.Size = new System.Drawing.Size(454, 18);
            this.Load += new System.EventHandler(this.TextboxIconActuator_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
