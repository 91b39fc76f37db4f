/*
 * Designer half of MaskedTextLine: builds one MaskedTextBox that shows '*' for each character, is
 * anchored left, right and top so it stretches with the control, and sends every TextChanged to
 * textBox_TextChanged for revalidation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	   #region CLASS MaskedTextLine

	   partial class MaskedTextLine
	   {
		      /// <summary> 
		      /// Erforderliche Designervariable.
		      /// </summary>
		      private System.ComponentModel.IContainer components = null;
		
		      /// <summary> 
		      /// Verwendete Ressourcen bereinigen.
		      /// </summary>
		      /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		      protected override void Dispose( bool disposing )
		      {
			         // InitializeComponent never creates components, so in practice only the base
			         // disposal runs.
			         if ( disposing && ( components != null ) )
			         {
				            components.Dispose();
				         }
			         base.Dispose( disposing );
			      }

		      #region Vom Komponenten-Designer generierter Code
		
		      /// <summary> 
		      /// Erforderliche Methode für die Designerunterstützung.
		      /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		      /// </summary>
		      private void InitializeComponent()
		      {
			         this.maskedTextBox = new System.Windows.Forms.MaskedTextBox();
			         this.SuspendLayout();
			         // 
			         // maskedTextBox
			         // 
			         this.maskedTextBox.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				            | System.Windows.Forms.AnchorStyles.Right );
			         this.maskedTextBox.Location = new System.Drawing.Point( 0, 0 );
			         this.maskedTextBox.Name = "maskedTextBox";
			         this.maskedTextBox.PasswordChar = '*';
			         this.maskedTextBox.Size = new System.Drawing.Size( 100, 20 );
			         this.maskedTextBox.TabIndex = 0;
			         this.maskedTextBox.TextChanged += new System.EventHandler( this.textBox_TextChanged );
			         // 
			         // MaskedTextLine
			         // 
			         this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			         this.Controls.Add( this.maskedTextBox );
			         this.Name = "MaskedTextLine";
			         this.Size = new System.Drawing.Size( 101, 22 );
			         this.ResumeLayout( false );
			         this.PerformLayout();

		      }
		
		      #endregion

		      private System.Windows.Forms.MaskedTextBox maskedTextBox;
	   }

	   #endregion
}
