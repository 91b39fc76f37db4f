/*
 * Edits a logo, made of a picture plus a rotation angle, inside a user control. The picture comes
 * from a file dialog or the clipboard, can be cleared with the Remove button, and is held in
 * imageResizeLogo; the angle lives in numericUpDown_Angle. Value reads both into a new Logo and
 * writes both back, and LogoActuator_SizeChanged keeps the picture filling the control's height.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Generic;
using static lannevik.IO.File;
using lannevik.Keyboard;
using lannevik.Media;
using lannevik.Structure;
using lannevik.Universal;
using Documenter.Structure;

namespace Documenter.Actuator
{
    // ReSharper disable LocalizableElement
    // ReSharper disable ConvertPropertyToExpressionBody
    public class LogoActuator : UserControl
    {
        #region Design Code

        private IContainer components;

        private Label label_Turn;

        private Label label_Logo;

        private NumericUpDown numericUpDown_Angle;

        private IconButton iconButton_Paste;

        private lannevik.Actuator.Dialog.ResizeablePicture imageResizeLogo;

        private IconButton iconButton_Remove;

        private IconButton iconButton_Open;

        /// <summary>
        /// InitializeComponent must run first so the buttons exist before their shortcuts are set.
        /// </summary>
        public LogoActuator()
        {
            this.InitializeComponent();

            // In the designer the shortcuts and tooltips are skipped, so only the layout from
            // InitializeComponent is built.
            if (Setting.Designtime)
            {
                return;
            }

            // The same shortcut values are passed to the tooltips below, so button keys and
            // tooltips stay alike.
            iconButton_Open.Shortcut   = xKeys.InsertOrEdit;
            iconButton_Paste.Shortcut  = xKeys.InsertOrAdditional;
            iconButton_Remove.Shortcut = xKeys.Delete;

            new ToolTipData(null, null, null, iconButton_Open.Shortcut).Compound(iconButton_Open);
            new ToolTipData(null, null, null, iconButton_Paste.Shortcut).Compound(iconButton_Paste);
            new ToolTipData(null, null, null, iconButton_Remove.Shortcut).Compound(iconButton_Remove);
        }

        private void LogoActuator_SizeChanged(object sender, EventArgs e)
        {
            // Stretches the picture down to the control's bottom edge, whatever its top offset.
            this.imageResizeLogo.Height = this.Height - this.imageResizeLogo.Top;
        }

        /// <summary>
        /// Each get builds a new Logo from the current state of the controls.
        /// </summary>
        public Logo Value
        {
            get
            {
                // No copy is made in this getter; Image is whatever imageResizeLogo.Value returns.
                return new Logo
                {
                    Angle = this.numericUpDown_Angle.Value,
                    Image = this.imageResizeLogo.Value
                };
            }

            set
            {
                // A missing logo, or one without an image, clears the picture and resets the angle
                // to 0.
                if (value == null || value.Image == null)
                {
                    this.imageResizeLogo.Value = null;
                    this.numericUpDown_Angle.Value = 0;
                }
                else
                {
                    this.imageResizeLogo.Value = value.Image;
                    // The angle must lie within -180 to 180, the range set on numericUpDown_Angle,
                    // or NumericUpDown throws.
                    this.numericUpDown_Angle.Value = value.Angle;
                }
            }
        }

        /// <summary>
        /// Attached to the Paste button in InitializeComponent despite its generic name.
        /// </summary>
        private void iconButton_Click(object sender, EventArgs e)
        {
            // Without an image on the clipboard the current picture is kept.
            if (!Clipboard.ContainsImage())
            {
                return;
            }

            // Fit runs before the new image is assigned, the same order the Open handler uses.
            this.imageResizeLogo.Fit();
            this.imageResizeLogo.Image = Clipboard.GetImage();
        }

        private void iconButton_Remove_Click(object sender, EventArgs e)
        {
            // Only the picture is cleared; the angle keeps its value.
            this.imageResizeLogo.Image = null;
        }

        private void iconButton_Open_Click(object sender, EventArgs e)
        {
            var selectionDialog = new lannevik.Dialog.FileSelectionDialog();

            var lastUsed = Persistence.GetLastUsed(true, default(lannevik.IO.File.FileTypes));

            // The dialog starts at the last used path only when one is recorded.
            if (lastUsed.PathFilename.Length > 0)
            {
                selectionDialog.Value = lastUsed.DrivePath;
            }

            if (selectionDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Fit is called only after OK, so cancelling the dialog leaves the picture untouched.
            this.imageResizeLogo.Fit();

            // A file that cannot be read as a picture is ignored without a message.
            try
            {
                this.imageResizeLogo.Value = Picture.GetFromFile(selectionDialog.Value);
            }
            catch (Exception)
            {
                // Fit has already run here, but the previous Value stays because the assignment
                // never happened.
                return;
            }
        }

        /// <summary>
        /// Only the designer container is disposed here; base.Dispose then disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The angle box steps by 5 between -180 and 180. The three buttons are anchored top-right,
        /// and the picture is anchored on all sides with a 200 by 200 minimum. The Click and
        /// SizeChanged handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            lannevik.Structure.ScaledImage scaledImage1 = new lannevik.Structure.ScaledImage();
            this.label_Turn = new System.Windows.Forms.Label();
            this.label_Logo = new System.Windows.Forms.Label();
            this.numericUpDown_Angle = new System.Windows.Forms.NumericUpDown();
            this.iconButton_Open = new lannevik.Actuator.IconButton();
            this.iconButton_Remove = new lannevik.Actuator.IconButton();
            this.imageResizeLogo = new lannevik.Actuator.Dialog.ResizeablePicture();
            this.iconButton_Paste = new lannevik.Actuator.IconButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Angle)).BeginInit();
            this.SuspendLayout();
            // 
            // label_Turn
            // 
            this.label_Turn.AutoSize = true;
            this.label_Turn.Location = new System.Drawing.Point(150, 3);
            this.label_Turn.Name = "label_Turn";
            this.label_Turn.Size = new System.Drawing.Size(51, 13);
            this.label_Turn.TabIndex = 1;
            this.label_Turn.Text = "&Drehung:";
            // 
            // label_Logo
            // 
            this.label_Logo.AutoSize = true;
            this.label_Logo.Location = new System.Drawing.Point(3, 3);
            this.label_Logo.Name = "label_Logo";
            this.label_Logo.Size = new System.Drawing.Size(34, 13);
            this.label_Logo.TabIndex = 0;
            this.label_Logo.Text = "&Logo:";
            // 
            // numericUpDown_Angle
            // 
            this.numericUpDown_Angle.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDown_Angle.Location = new System.Drawing.Point(218, 1);
            this.numericUpDown_Angle.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numericUpDown_Angle.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            System.Int32.MinValue});
            this.numericUpDown_Angle.Name = "numericUpDown_Angle";
            this.numericUpDown_Angle.Size = new System.Drawing.Size(45, 20);
            this.numericUpDown_Angle.TabIndex = 2;
            // 
            // iconButton_Open
            // 
            this.iconButton_Open.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton_Open.FlatAppearance.BorderSize = 0;
            this.iconButton_Open.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Open.Image = global::Documenter.Properties.Resources.folder_magnify;
            this.iconButton_Open.Location = new System.Drawing.Point(358, 1);
            this.iconButton_Open.Name = "iconButton_Open";
            this.iconButton_Open.Size = new System.Drawing.Size(18, 20);
            this.iconButton_Open.TabIndex = 3;
            this.iconButton_Open.UseVisualStyleBackColor = true;
            this.iconButton_Open.Click += new System.EventHandler(this.iconButton_Open_Click);
            // 
            // iconButton_Remove
            // 
            this.iconButton_Remove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton_Remove.FlatAppearance.BorderSize = 0;
            this.iconButton_Remove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Remove.Image = global::Documenter.Properties.Resources.cross;
            this.iconButton_Remove.Location = new System.Drawing.Point(407, 1);
            this.iconButton_Remove.Name = "iconButton_Remove";
            this.iconButton_Remove.Size = new System.Drawing.Size(18, 20);
            this.iconButton_Remove.TabIndex = 5;
            this.iconButton_Remove.UseVisualStyleBackColor = true;
            this.iconButton_Remove.Click += new System.EventHandler(this.iconButton_Remove_Click);
            // 
            // imageResizeLogo
            // 
            this.imageResizeLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imageResizeLogo.Image = null;
            this.imageResizeLogo.Location = new System.Drawing.Point(5, 27);
            this.imageResizeLogo.MinimumSize = new System.Drawing.Size(200, 200);
            this.imageResizeLogo.Name = "imageResizeLogo";
            this.imageResizeLogo.Size = new System.Drawing.Size(420, 212);
            this.imageResizeLogo.TabIndex = 6;
            scaledImage1.Image = null;
            this.imageResizeLogo.Value = scaledImage1;
            // 
            // iconButton_Paste
            // 
            this.iconButton_Paste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton_Paste.FlatAppearance.BorderSize = 0;
            this.iconButton_Paste.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Paste.Image = global::Documenter.Properties.Resources.paste_plain;
            this.iconButton_Paste.Location = new System.Drawing.Point(383, 1);
            this.iconButton_Paste.Name = "iconButton_Paste";
            this.iconButton_Paste.Size = new System.Drawing.Size(18, 20);
            this.iconButton_Paste.TabIndex = 4;
            this.iconButton_Paste.Text = "iconButton";
            this.iconButton_Paste.UseVisualStyleBackColor = true;
            this.iconButton_Paste.Click += new System.EventHandler(this.iconButton_Click);
            // 
            // LogoActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.iconButton_Open);
            this.Controls.Add(this.iconButton_Remove);
            this.Controls.Add(this.imageResizeLogo);
            this.Controls.Add(this.numericUpDown_Angle);
            this.Controls.Add(this.iconButton_Paste);
            this.Controls.Add(this.label_Turn);
            this.Controls.Add(this.label_Logo);
            this.Name = "LogoActuator";
            this.Size = new System.Drawing.Size(428, 242);
            this.SizeChanged += new System.EventHandler(this.LogoActuator_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Angle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
