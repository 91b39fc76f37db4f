using System.Windows.Forms;
using lannevik.Actuator;

namespace lannevik.Dialog
{
   partial class ApplicationFirstRun {
      /// <summary>
      /// Erforderliche Designervariable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Verwendete Ressourcen bereinigen.
      /// </summary>
      /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Vom Windows Form-Designer generierter Code

      /// <summary>
      /// Erforderliche Methode für die Designerunterstützung.
      /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
      /// </summary>
      private void InitializeComponent() {
         this.checkBox_ShowAgain = new System.Windows.Forms.CheckBox();
         this.richTextBoxInfos = new System.Windows.Forms.RichTextBox();
         this.label_Infos = new System.Windows.Forms.Label();
         this.okCancel = new OkCancel();
         this.SuspendLayout();
         // 
         // checkBox_ShowAgain
         // 
         this.checkBox_ShowAgain.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
         this.checkBox_ShowAgain.AutoSize = true;
         this.checkBox_ShowAgain.Checked = true;
         this.checkBox_ShowAgain.CheckState = System.Windows.Forms.CheckState.Checked;
         this.checkBox_ShowAgain.Location = new System.Drawing.Point(12, 377);
         this.checkBox_ShowAgain.Name = "checkBox_ShowAgain";
         this.checkBox_ShowAgain.Size = new System.Drawing.Size(106, 17);
         this.checkBox_ShowAgain.TabIndex = 6;
         this.checkBox_ShowAgain.Text = "Wieder anzeigen";
         this.checkBox_ShowAgain.UseVisualStyleBackColor = true;
         // 
         // richTextBoxInfos
         // 
         this.richTextBoxInfos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.richTextBoxInfos.Location = new System.Drawing.Point(11, 33);
         this.richTextBoxInfos.Name = "richTextBoxInfos";
         this.richTextBoxInfos.ReadOnly = true;
         this.richTextBoxInfos.Size = new System.Drawing.Size(582, 335);
         this.richTextBoxInfos.TabIndex = 5;
         this.richTextBoxInfos.Text = "";
         // 
         // label_Infos
         // 
         this.label_Infos.AutoSize = true;
         this.label_Infos.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.label_Infos.Location = new System.Drawing.Point(12, 10);
         this.label_Infos.Name = "label_Infos";
         this.label_Infos.Size = new System.Drawing.Size(267, 18);
         this.label_Infos.TabIndex = 4;
         this.label_Infos.Text = "Wichtige Informationen / Important";
         // 
         // okCancel
         // 
         this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.None;
         this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
         this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.okCancel.Location = new System.Drawing.Point(0, 393);
         this.okCancel.Name = "okCancel";
         this.okCancel.Size = new System.Drawing.Size(605, 29);
         this.okCancel.Style = lannevik.Actuator.OkClickStyles.Ok;
         this.okCancel.TabIndex = 7;
         this.okCancel.Choosen += new OkCancelChoosen(this.okCancel_Choosen);
         // 
         // ApplicationFirstRun
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(605, 422);
         this.ControlBox = false;
         this.Controls.Add(this.checkBox_ShowAgain);
         this.Controls.Add(this.richTextBoxInfos);
         this.Controls.Add(this.label_Infos);
         this.Controls.Add(this.okCancel);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
         this.KeyPreview = true;
         this.MinimizeBox = false;
         this.MinimumSize = new System.Drawing.Size(200, 200);
         this.Name = "ApplicationFirstRun";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "FirstRun";
         this.TopMost = true;
         this.Load += new System.EventHandler(this.lannevik_dialog_first_run_Load);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.CheckBox checkBox_ShowAgain;
      private System.Windows.Forms.RichTextBox richTextBoxInfos;
      private Label label_Infos;
      private OkCancel okCancel;
   }
}
