/*
 * Designer half of Pop3Account: InitializeComponent creates the labels, the server, account,
 * password and port boxes and the SSL check box, places them at fixed pixel positions with scaling
 * off, and adds them to Controls. The other half's constructor calls it first and only then sets
 * the port rule, so these fields are null before that call. Tab order runs server, account,
 * password, port, then SSL on odd indexes, with the labels on the even ones.
 */
using System.ComponentModel;

using lannevik.Basic.Colors;

namespace lannevik.Actuator
{
	   partial class Pop3Account
	   {
		      /// <summary> 
		      /// Required designer variable.
		      /// </summary>
		      private System.ComponentModel.IContainer components = null;

		      /// <summary> 
		      /// Clean up any resources being used.
		      /// </summary>
		      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		      protected override void Dispose( bool disposing )
		      {
			         // components is never assigned in this file. The child controls are released
			         // by base.Dispose.
			         if ( disposing && ( components != null ) )
			         {
				            components.Dispose();
				         }
			         // Runs outside the check, so it also runs when disposing is false.
			         base.Dispose( disposing );
			      }

		      #region Windows Form Designer generated code

		      /// <summary>
		      /// Required method for Designer support - do not modify
		      /// the contents of this method with the code editor.
		      /// </summary>
		      private void InitializeComponent()
		      {
            this.label_Server = new System.Windows.Forms.Label();
            this.label_Account = new System.Windows.Forms.Label();
            this.label_Password = new System.Windows.Forms.Label();
            this.label_Port = new System.Windows.Forms.Label();
            this.label_Standard = new System.Windows.Forms.Label();
            this.maskedTextLine_Password = new lannevik.Actuator.MaskedTextLine();
            this.textBox_Port = new MatchTextBox();
            this.textBox_ServerAddress = new lannevik.Actuator.ServerAddress();
            this.textBox_Account = new MatchTextBox();
            this.checkBox_UseSSL = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label_Server
            // 
            this.label_Server.AutoSize = true;
            this.label_Server.Location = new System.Drawing.Point(4, 5);
            this.label_Server.Name = "label_Server";
            this.label_Server.Size = new System.Drawing.Size(41, 13);
            this.label_Server.TabIndex = 0;
            this.label_Server.Text = "Server:";
            // 
            // label_Account
            // 
            this.label_Account.AutoSize = true;
            this.label_Account.Location = new System.Drawing.Point(4, 30);
            this.label_Account.Name = "label_Account";
            this.label_Account.Size = new System.Drawing.Size(63, 13);
            this.label_Account.TabIndex = 2;
            this.label_Account.Text = "Anmeldung:";
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Location = new System.Drawing.Point(4, 55);
            this.label_Password.Name = "label_Password";
            this.label_Password.Size = new System.Drawing.Size(53, 13);
            this.label_Password.TabIndex = 4;
            this.label_Password.Text = "Passwort:";
            // 
            // label_Port
            // 
            this.label_Port.AutoSize = true;
            this.label_Port.Location = new System.Drawing.Point(4, 80);
            this.label_Port.Name = "label_Port";
            this.label_Port.Size = new System.Drawing.Size(29, 13);
            this.label_Port.TabIndex = 6;
            this.label_Port.Text = "Port:";
            // 
            // label_Standard
            // 
            this.label_Standard.AutoSize = true;
            this.label_Standard.Location = new System.Drawing.Point(138, 80);
            this.label_Standard.Name = "label_Standard";
            this.label_Standard.Size = new System.Drawing.Size(59, 13);
            this.label_Standard.TabIndex = 8;
            this.label_Standard.Text = "POP3: 110";
            // 
            // maskedTextLine_Password
            // 
            this.maskedTextLine_Password.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maskedTextLine_Password.Location = new System.Drawing.Point(67, 51);
            this.maskedTextLine_Password.Name = "maskedTextLine_Password";
            this.maskedTextLine_Password.Size = new System.Drawing.Size(255, 18);
            this.maskedTextLine_Password.TabIndex = 5;
            // 
            // textBox_Port
            // 
            this.textBox_Port.Location = new System.Drawing.Point(67, 75);
            this.textBox_Port.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_Port.Name = "textBox_Port";
            this.textBox_Port.PasswordChar = '\0';
            this.textBox_Port.Size = new System.Drawing.Size(67, 18);
            this.textBox_Port.TabIndex = 7;
            // 
            // textBox_ServerAddress
            // 
            this.textBox_ServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_ServerAddress.Location = new System.Drawing.Point(67, 0);
            this.textBox_ServerAddress.Name = "textBox_ServerAddress";
            this.textBox_ServerAddress.Size = new System.Drawing.Size(253, 18);
            this.textBox_ServerAddress.TabIndex = 1;
            // 
            // textBox_Account
            // 
            this.textBox_Account.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Account.Location = new System.Drawing.Point(67, 25);
            this.textBox_Account.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_Account.Name = "textBox_Account";
            this.textBox_Account.PasswordChar = '\0';
            this.textBox_Account.Size = new System.Drawing.Size(253, 18);
            this.textBox_Account.TabIndex = 3;
            // 
            // checkBox_UseSSL
            // 
            this.checkBox_UseSSL.AutoSize = true;
            this.checkBox_UseSSL.Location = new System.Drawing.Point(210, 79);
            this.checkBox_UseSSL.Name = "checkBox_UseSSL";
            this.checkBox_UseSSL.Size = new System.Drawing.Size(95, 17);
            this.checkBox_UseSSL.TabIndex = 9;
            this.checkBox_UseSSL.Text = "TLS/SSL: 995";
            this.checkBox_UseSSL.UseVisualStyleBackColor = true;
            // 
            // Pop3Account
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.checkBox_UseSSL);
            this.Controls.Add(this.maskedTextLine_Password);
            this.Controls.Add(this.label_Standard);
            this.Controls.Add(this.textBox_Port);
            this.Controls.Add(this.label_Port);
            this.Controls.Add(this.textBox_ServerAddress);
            this.Controls.Add(this.label_Password);
            this.Controls.Add(this.label_Account);
            this.Controls.Add(this.textBox_Account);
            this.Controls.Add(this.label_Server);
            this.Name = "Pop3Account";
            this.Size = new System.Drawing.Size(320, 101);
            this.ResumeLayout(false);
            this.PerformLayout();

		      }

		      #endregion

		      private System.Windows.Forms.Label label_Server;
		      /// <summary>
		      /// Gets no Init call in the constructor, so it keeps the MatchTextBox defaults.
		      /// </summary>
		      private MatchTextBox textBox_Account;
		      private System.Windows.Forms.Label label_Account;
		      private System.Windows.Forms.Label label_Password;
		      private ServerAddress textBox_ServerAddress;
		      private System.Windows.Forms.Label label_Port;
		      /// <summary>
		      /// Gets its 2 to 5 digit rule in the Pop3Account constructor. Until then it has only
		      /// the defaults of its own type.
		      /// </summary>
		      private MatchTextBox textBox_Port;
		      private System.Windows.Forms.Label label_Standard;
		      /// <summary>
		      /// Keeps MaskedTextLine's defaults of 4 to 32 characters with no pattern, so a
		      /// shorter password is shown in the failure colour.
		      /// </summary>
		      private MaskedTextLine maskedTextLine_Password;
		      private System.Windows.Forms.CheckBox checkBox_UseSSL;
	   }
}
