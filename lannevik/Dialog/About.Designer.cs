using lannevik.Actuator;
namespace lannevik.Dialog {
   partial class About {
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
         this.richTextBox = new System.Windows.Forms.RichTextBox();
         this.okCancel = new OkCancel();
         this.SuspendLayout();
         // 
         // richTextBox
         // 
         this.richTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.richTextBox.DetectUrls = false;
         this.richTextBox.Location = new System.Drawing.Point(13, 13);
         this.richTextBox.Name = "richTextBox";
         this.richTextBox.ReadOnly = true;
         this.richTextBox.ShortcutsEnabled = false;
         this.richTextBox.Size = new System.Drawing.Size(476, 236);
         this.richTextBox.TabIndex = 4;
         this.richTextBox.Text = "";
         // 
         // okCancel
         // 
         this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
         this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
         this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.okCancel.Location = new System.Drawing.Point(0, 272);
         this.okCancel.Name = "okCancel";
         this.okCancel.Size = new System.Drawing.Size(501, 26);
         this.okCancel.Style = lannevik.Actuator.OkClickStyles.Ok;
         this.okCancel.TabIndex = 5;
         // 
         // About
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         this.ClientSize = new System.Drawing.Size(501, 298);
         this.ControlBox = false;
         this.Controls.Add(this.okCancel);
         this.Controls.Add(this.richTextBox);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.Margin = new System.Windows.Forms.Padding(4);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "About";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "About";
         this.Load += new System.EventHandler(this.on_load);
         this.ResumeLayout(false);

      }

      # endregion
      private System.Windows.Forms.RichTextBox richTextBox;
      private OkCancel okCancel;
   }
}
