using System.Drawing;
using System.Windows.Forms;

namespace Documenter.Actuator
{
    public partial class Common 
    {
        #region Variables
        private System.ComponentModel.IContainer components = null;
        private lannevik.Actuator.TickBox checkBox_CloseCompileLogOnSuccess;
        private lannevik.Actuator.DialogFontSize dialogFontSize_DialogFontSize;
        private Label label_dialogFontSize;
        private Label label_CloseCompileLogOnSuccess;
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
            this.checkBox_CloseCompileLogOnSuccess = new lannevik.Actuator.TickBox();
            this.dialogFontSize_DialogFontSize = new lannevik.Actuator.DialogFontSize();
            this.label_dialogFontSize = new System.Windows.Forms.Label();
            this.label_CloseCompileLogOnSuccess = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dialogFontSize_DialogFontSize)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox_CloseCompileLogOnSuccess
            // 
            this.checkBox_CloseCompileLogOnSuccess.Location = new System.Drawing.Point(231, 12);
            this.checkBox_CloseCompileLogOnSuccess.Name = "checkBox_CloseCompileLogOnSuccess";
            this.checkBox_CloseCompileLogOnSuccess.Size = new System.Drawing.Size(50, 17);
            this.checkBox_CloseCompileLogOnSuccess.TabIndex = 0;
            this.checkBox_CloseCompileLogOnSuccess.Text = "";
            this.checkBox_CloseCompileLogOnSuccess.TickImages = false;
            this.checkBox_CloseCompileLogOnSuccess.Value = lannevik.Actuator.TickStates.False;
            // 
            // dialogFontSize_DialogFontSize
            // 
            this.dialogFontSize_DialogFontSize.DecimalPlaces = 2;
            this.dialogFontSize_DialogFontSize.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.dialogFontSize_DialogFontSize.Location = new System.Drawing.Point(231, 45);
            this.dialogFontSize_DialogFontSize.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.dialogFontSize_DialogFontSize.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.dialogFontSize_DialogFontSize.Name = "dialogFontSize_DialogFontSize";
            this.dialogFontSize_DialogFontSize.Size = new System.Drawing.Size(50, 20);
            this.dialogFontSize_DialogFontSize.TabIndex = 1;
            this.dialogFontSize_DialogFontSize.Value = ((float)(8f));
            // 
            // label_dialogFontSize
            // 
            this.label_dialogFontSize.AutoSize = true;
            this.label_dialogFontSize.Location = new System.Drawing.Point(15, 46);
            this.label_dialogFontSize.Name = "label_dialogFontSize";
            this.label_dialogFontSize.Size = new System.Drawing.Size(35, 13);
            this.label_dialogFontSize.TabIndex = 2;
            this.label_dialogFontSize.Text = "label1";
            // 
            // label_CloseCompileLogOnSuccess
            // 
            this.label_CloseCompileLogOnSuccess.AutoSize = true;
            this.label_CloseCompileLogOnSuccess.Location = new System.Drawing.Point(15, 16);
            this.label_CloseCompileLogOnSuccess.Name = "label_CloseCompileLogOnSuccess";
            this.label_CloseCompileLogOnSuccess.Size = new System.Drawing.Size(143, 13);
            this.label_CloseCompileLogOnSuccess.TabIndex = 3;
            this.label_CloseCompileLogOnSuccess.Text = "CloseCompileLogOnSuccess";
            // 
            // Common
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_CloseCompileLogOnSuccess);
            this.Controls.Add(this.label_dialogFontSize);
            this.Controls.Add(this.dialogFontSize_DialogFontSize);
            this.Controls.Add(this.checkBox_CloseCompileLogOnSuccess);
            this.Name = "Common";
            this.Size = new System.Drawing.Size(436, 235);
            ((System.ComponentModel.ISupportInitialize)(this.dialogFontSize_DialogFontSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
