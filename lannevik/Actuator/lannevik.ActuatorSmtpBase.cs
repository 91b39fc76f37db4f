/*
 * Designer half of SmtpAccount: InitializeComponent creates seven labels, the name, e-mail,
 * server, account, password and port boxes and the SSL check box, and lays them out at fixed pixel
 * positions in a 316 by 151 area with scaling off. The other half's constructor calls it first, so
 * the port rule and the preset "25" are applied only after this layout exists. Tab order goes
 * name, e-mail, server, account, password, port, then SSL.
 */
using System.ComponentModel;

using System.Windows.Forms;

using lannevik.Basic.Colors;

namespace lannevik.Actuator
{
	   partial class SmtpAccount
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
			         // components stays null here. The child controls are disposed by base.Dispose
			         // through the Controls collection.
			         if ( disposing && ( components != null ) )
			         {
				            components.Dispose();
				         }
			         // Runs outside the check, so it also runs when disposing is false.
			         base.Dispose( disposing );
			      }

		      #region Component Designer generated code

		      /// <summary> 
		      /// Required method for Designer support - do not modify 
		      /// the contents of this method with the code editor.
		      /// </summary>
		      private void InitializeComponent()
		      {
            this.label_Standard = new System.Windows.Forms.Label();
            this.label_Port = new System.Windows.Forms.Label();
            this.label_Password = new System.Windows.Forms.Label();
            this.label_Account = new System.Windows.Forms.Label();
            this.label_Server = new System.Windows.Forms.Label();
            this.label_EmailAddress = new System.Windows.Forms.Label();
            this.label_ClearName = new System.Windows.Forms.Label();
            this.matchTextBox_Password = new MatchTextBox();
            this.textBox_EmailAddress = new lannevik.Actuator.EmailAddressActuator();
            this.textBox_ClearName = new MatchTextBox();
            this.textBox_Port = new MatchTextBox();
            this.textBox_ServerAddress = new lannevik.Actuator.ServerAddress();
            this.textBox_Account = new MatchTextBox();
            this.checkBox_UseSSL = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label_Standard
            // 
            this.label_Standard.AutoSize = true;
            this.label_Standard.Location = new System.Drawing.Point(130, 129);
            this.label_Standard.Margin = new System.Windows.Forms.Padding(0);
            this.label_Standard.Name = "label_Standard";
            this.label_Standard.Size = new System.Drawing.Size(84, 13);
            this.label_Standard.TabIndex = 12;
            this.label_Standard.Text = "SMTP: 25 / 587";
            // 
            // label_Port
            // 
            this.label_Port.AutoSize = true;
            this.label_Port.Location = new System.Drawing.Point(0, 129);
            this.label_Port.Margin = new System.Windows.Forms.Padding(0);
            this.label_Port.Name = "label_Port";
            this.label_Port.Size = new System.Drawing.Size(29, 13);
            this.label_Port.TabIndex = 10;
            this.label_Port.Text = "Port:";
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Location = new System.Drawing.Point(0, 104);
            this.label_Password.Margin = new System.Windows.Forms.Padding(0);
            this.label_Password.Name = "label_Password";
            this.label_Password.Size = new System.Drawing.Size(53, 13);
            this.label_Password.TabIndex = 8;
            this.label_Password.Text = "Passwort:";
            // 
            // label_Account
            // 
            this.label_Account.AutoSize = true;
            this.label_Account.Location = new System.Drawing.Point(0, 79);
            this.label_Account.Margin = new System.Windows.Forms.Padding(0);
            this.label_Account.Name = "label_Account";
            this.label_Account.Size = new System.Drawing.Size(63, 13);
            this.label_Account.TabIndex = 6;
            this.label_Account.Text = "Anmeldung:";
            // 
            // label_Server
            // 
            this.label_Server.AutoSize = true;
            this.label_Server.Location = new System.Drawing.Point(0, 54);
            this.label_Server.Margin = new System.Windows.Forms.Padding(0);
            this.label_Server.Name = "label_Server";
            this.label_Server.Size = new System.Drawing.Size(41, 13);
            this.label_Server.TabIndex = 4;
            this.label_Server.Text = "Server:";
            // 
            // label_EmailAddress
            // 
            this.label_EmailAddress.AutoSize = true;
            this.label_EmailAddress.Location = new System.Drawing.Point(0, 30);
            this.label_EmailAddress.Margin = new System.Windows.Forms.Padding(0);
            this.label_EmailAddress.Name = "label_EmailAddress";
            this.label_EmailAddress.Size = new System.Drawing.Size(57, 13);
            this.label_EmailAddress.TabIndex = 2;
            this.label_EmailAddress.Text = "Email-Adr.:";
            // 
            // label_ClearName
            // 
            this.label_ClearName.AutoSize = true;
            this.label_ClearName.Location = new System.Drawing.Point(0, 5);
            this.label_ClearName.Margin = new System.Windows.Forms.Padding(0);
            this.label_ClearName.Name = "label_ClearName";
            this.label_ClearName.Size = new System.Drawing.Size(59, 13);
            this.label_ClearName.TabIndex = 0;
            this.label_ClearName.Text = "Klar-Name:";
            // 
            // matchTextBox_Password
            // 
            this.matchTextBox_Password.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.matchTextBox_Password.Location = new System.Drawing.Point(63, 100);
            this.matchTextBox_Password.Margin = new System.Windows.Forms.Padding(0);
            this.matchTextBox_Password.Name = "matchTextBox_Password";
            this.matchTextBox_Password.PasswordChar = '*';
            this.matchTextBox_Password.Size = new System.Drawing.Size(254, 18);
            this.matchTextBox_Password.TabIndex = 9;
            // 
            // textBox_EmailAddress
            // 
            this.textBox_EmailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_EmailAddress.Location = new System.Drawing.Point(63, 24);
            this.textBox_EmailAddress.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_EmailAddress.Name = "textBox_EmailAddress";
            this.textBox_EmailAddress.SingleAddress = true;
            this.textBox_EmailAddress.Size = new System.Drawing.Size(253, 21);
            this.textBox_EmailAddress.TabIndex = 3;
            // 
            // textBox_ClearName
            // 
            this.textBox_ClearName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_ClearName.Location = new System.Drawing.Point(63, 0);
            this.textBox_ClearName.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_ClearName.Name = "textBox_ClearName";
            this.textBox_ClearName.PasswordChar = '\0';
            this.textBox_ClearName.Size = new System.Drawing.Size(253, 18);
            this.textBox_ClearName.TabIndex = 1;
            // 
            // textBox_Port
            // 
            this.textBox_Port.Location = new System.Drawing.Point(63, 124);
            this.textBox_Port.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_Port.Name = "textBox_Port";
            this.textBox_Port.PasswordChar = '\0';
            this.textBox_Port.Size = new System.Drawing.Size(67, 18);
            this.textBox_Port.TabIndex = 11;
            // 
            // textBox_ServerAddress
            // 
            this.textBox_ServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_ServerAddress.Location = new System.Drawing.Point(63, 49);
            this.textBox_ServerAddress.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_ServerAddress.Name = "textBox_ServerAddress";
            this.textBox_ServerAddress.Size = new System.Drawing.Size(254, 21);
            this.textBox_ServerAddress.TabIndex = 5;
            // 
            // textBox_Account
            // 
            this.textBox_Account.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Account.Location = new System.Drawing.Point(63, 74);
            this.textBox_Account.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_Account.Name = "textBox_Account";
            this.textBox_Account.PasswordChar = '\0';
            this.textBox_Account.Size = new System.Drawing.Size(254, 18);
            this.textBox_Account.TabIndex = 7;
            // 
            // checkBox_UseSSL
            // 
            this.checkBox_UseSSL.AutoSize = true;
            this.checkBox_UseSSL.Location = new System.Drawing.Point(221, 128);
            this.checkBox_UseSSL.Name = "checkBox_UseSSL";
            this.checkBox_UseSSL.Size = new System.Drawing.Size(95, 17);
            this.checkBox_UseSSL.TabIndex = 13;
            this.checkBox_UseSSL.Text = "TLS/SSL: 465";
            this.checkBox_UseSSL.UseVisualStyleBackColor = true;
            // 
            // SmtpAccount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.checkBox_UseSSL);
            this.Controls.Add(this.matchTextBox_Password);
            this.Controls.Add(this.textBox_EmailAddress);
            this.Controls.Add(this.label_EmailAddress);
            this.Controls.Add(this.label_ClearName);
            this.Controls.Add(this.textBox_ClearName);
            this.Controls.Add(this.label_Standard);
            this.Controls.Add(this.textBox_Port);
            this.Controls.Add(this.label_Port);
            this.Controls.Add(this.textBox_ServerAddress);
            this.Controls.Add(this.label_Password);
            this.Controls.Add(this.label_Account);
            this.Controls.Add(this.textBox_Account);
            this.Controls.Add(this.label_Server);
            this.Name = "SmtpAccount";
            this.Size = new System.Drawing.Size(316, 151);
            this.ResumeLayout(false);
            this.PerformLayout();

		      }

		      #endregion
		      
		      /// <summary>
		      /// label_Standard and checkBox_UseSSL only show the usual port numbers. Ticking SSL
		      /// does not change textBox_Port here.
		      /// </summary>
		      private System.Windows.Forms.Label label_Standard;
		      /// <summary>
		      /// Length and pattern for this box are set in the SmtpAccount constructor, after
		      /// InitializeComponent has created it.
		      /// </summary>
		      private MatchTextBox textBox_Port;
		      private System.Windows.Forms.Label label_Port;
		      private ServerAddress textBox_ServerAddress;
		      private System.Windows.Forms.Label label_Password;
		      private System.Windows.Forms.Label label_Account;
		      /// <summary>
		      /// Like textBox_ClearName, it gets no Init call in the constructor and keeps the
		      /// MatchTextBox defaults.
		      /// </summary>
		      private MatchTextBox textBox_Account;
		      private System.Windows.Forms.Label label_Server;
		      private System.Windows.Forms.Label label_EmailAddress;
		      private System.Windows.Forms.Label label_ClearName;
		      private MatchTextBox textBox_ClearName;
		      /// <summary>
		      /// The only box with SingleAddress set; it and the server box are 21 pixels high,
		      /// while the other boxes are 18.
		      /// </summary>
		      private EmailAddressActuator textBox_EmailAddress;
		      /// <summary>
		      /// The SMTP password is a MatchTextBox masked with '*'. POP3 uses a MaskedTextLine
		      /// instead.
		      /// </summary>
		      private MatchTextBox matchTextBox_Password;
		      private System.Windows.Forms.CheckBox checkBox_UseSSL;
	   }
}
