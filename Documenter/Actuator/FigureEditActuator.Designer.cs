using System;
using System.Windows.Forms;

namespace Documenter.Actuator
{
    partial class FigureEditActuator 
    {
        #region Variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_Figure;
        private lannevik.Actuator.Dialog.ResizeablePicture imageResize;
        private lannevik.Actuator.IconButton iconButton;
        #endregion


        #region Methods
        /// <summary>
        /// Clean up any resources being used.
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
            lannevik.Structure.ScaledImage scaledImage1 = new lannevik.Structure.ScaledImage();
            this.label_Figure = new System.Windows.Forms.Label();
            this.imageResize = new lannevik.Actuator.Dialog.ResizeablePicture();
            this.iconButton = new lannevik.Actuator.IconButton();
            this.SuspendLayout();
            // 
            // label_Figure
            // 
            this.label_Figure.AutoSize = true;
            this.label_Figure.Location = new System.Drawing.Point(3, 39);
            this.label_Figure.Name = "label_Figure";
            this.label_Figure.Size = new System.Drawing.Size(30, 13);
            this.label_Figure.TabIndex = 4;
            this.label_Figure.Text = "&Figur";
            // 
            // imageResize
            // 
            this.imageResize.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            scaledImage1.Image = null;
            this.imageResize.Image = null;
            this.imageResize.Location = new System.Drawing.Point(8, 63);
            this.imageResize.Name = "imageResize";
            this.imageResize.Size = new System.Drawing.Size(484, 143);
            this.imageResize.TabIndex = 5;
            this.imageResize.Value = scaledImage1;
            // 
            // iconButton
            // 
            this.iconButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton.FlatAppearance.BorderSize = 0;
            this.iconButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton.Image = global::Documenter.Properties.Resources.paste_plain;
            this.iconButton.Location = new System.Drawing.Point(474, 39);
            this.iconButton.Name = "iconButton";
            this.iconButton.Size = new System.Drawing.Size(18, 18);
            this.iconButton.TabIndex = 6;
            this.iconButton.Text = "iconButton";
            this.iconButton.UseVisualStyleBackColor = true;
            this.iconButton.Click += new System.EventHandler(this.IconButton_Click);
            // 
            // textBox_TopicId
            // 
            this.textBox_TopicId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_TopicId.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_TopicId.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.textBox_TopicId.Location = new System.Drawing.Point(306, 18);
            this.textBox_TopicId.Name = "textBox_TopicId";
            this.textBox_TopicId.Size = new System.Drawing.Size(100, 20);
            this.textBox_TopicId.TabIndex = 3;
            this.textBox_TopicId.Value = "";
            this.textBox_TopicId.TextChanged += new System.EventHandler(this.TextBox_Titel_ValueChanged);
            // 
            // textBox_Title
            // 
            this.textBox_Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Title.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_Title.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.textBox_Title.Location = new System.Drawing.Point(4, 18);
            this.textBox_Title.Name = "textBox_Title";
            this.textBox_Title.Size = new System.Drawing.Size(296, 20);
            this.textBox_Title.TabIndex = 1;
            this.textBox_Title.Value = "";
            this.textBox_Title.ValueChanged += new System.EventHandler(this.TextBox_Titel_ValueChanged);
            this.textBox_Title.TextChanged += new System.EventHandler(this.TextBox_Titel_ValueChanged);
            // 
            // checkBox_Export
            // 
            this.checkBox_Export.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_Export.Checked = true;
            this.checkBox_Export.Location = new System.Drawing.Point(412, 20);
            this.checkBox_Export.Name = "checkBox_Export";
            this.checkBox_Export.Size = new System.Drawing.Size(80, 17);
            this.checkBox_Export.TabIndex = 8;
            this.checkBox_Export.Text = "Export";
            this.checkBox_Export.TickImages = false;
            this.checkBox_Export.Value = lannevik.Actuator.TickStates.True;
            // 
            // FigureEditActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.iconButton);
            this.Controls.Add(this.imageResize);
            this.Controls.Add(this.label_Figure);
            this.Name = "FigureEditActuator";
            this.Size = new System.Drawing.Size(495, 207);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
