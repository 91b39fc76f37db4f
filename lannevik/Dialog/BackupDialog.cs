/*
 * Collects where a backup is written and how: a file path from FileSelection, compression,
 * encryption with a password typed twice, and an allocated-only flag. The caller fills the dialog
 * through Init or the Filename, Extension and option properties, shows it, and after
 * DialogResult.OK reads Value and AllocatedOnly. OK closes the dialog only when the path has a
 * file name and, if encrypting, both password boxes match and are non-empty; it creates the target
 * folder first. Path and name are split at the last '\' or '/', so Value.Path is either empty or
 * ends with its separator.
 */
using System;
using System.Windows.Forms;

using lannevik.Actuator;
using lannevik.Actuator.Dialog;
using lannevik.Basic.Colors;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Keyboard;
using lannevik.Media.Audio;
using lannevik.Structure;

namespace lannevik.Dialog
{
	/// <summary>
	/// Asks where a backup is written and whether it is compressed and encrypted (with the
	/// password typed twice). Counterpart of RestoreDialog.
	/// </summary>
	public class BackupDialog : lannevik.Dialog.xForm
	{
		////////////////////////////////////////////////////////////////////////////////
		//// Objects, variables
		////
		#region Objekte, Variablen
		private string filename = "";
		/// <summary>
		/// Holds the last values given to Filename and Extension; ComposePathFilename joins them
		/// behind the current folder.
		/// </summary>
		private string extension = "";
		/// <summary>
		/// Only carried from Init through to Value.
		/// </summary>
		private lannevik.Database.DatabaseType database_type;
		#endregion

		////////////////////////////////////////////////////////////////////////////////
		//// Initialzation, Default and general form operation
		////
		#region Initialzation, Default and general form operation
		public BackupDialog()
		{
			InitializeComponent();
			// A design-time instance stops here and keeps the empty designer value.
			if (Setting.Designtime)
			{
				return;
			}

			// Default saving path in documents, the same folder RestoreDialog starts in.
			FileSelection.Value = SpecialPathes.DocumentsLannevikAppNamePath + "Backup\\";
		}

		private void Backup_Load(object sender, EventArgs e)
		{
			if (Owner != null)
			{
				Icon = Owner.Icon;
			}

			if (Setting.Designtime)
			{
				return;
			}

			// Alt+Shift+P jumps to the file selection. Language texts are applied before scaling
			// to the configured font size.
			FileSelection.Shortcut = xKeys.Alt | xKeys.Shift | xKeys.P;

			Framework.Language.Paint(this);
			Scale(Setting.FontSize);
		}

		/// <summary>
		/// Fills the dialog from Data: Path and Filename give the file, the flags the options.
		/// </summary>
		public void Init(BackupData Data)
		{
			database_type = Data.database_type;
			// Data.Path is prepended as given, so it must end with a separator, as Value produces.
			// Null parts count as empty.
			PathFilename = (Data.Path ?? "") + (Data.Filename ?? "");
			Compress = Data.IsCompressed;
			Encrypt = Data.IsCrypted;
		}

		private void CheckBox_Crypted_CheckedChanged(object sender, EventArgs e)
		{
			// The password boxes are editable only while encryption is checked.
			textBox_PwdA.Enabled = checkBox_Crypted.Checked;
			textBox_PwdB.Enabled = checkBox_Crypted.Checked;
		}

		private void TextBox_Pwd_TextChanged(object sender, EventArgs e)
		{
			// A change in either box recolours both, so they always show the same state; two empty
			// boxes count as matching.
			if (textBox_PwdA.Text == textBox_PwdB.Text)
			{
				textBox_PwdA.BackColor = ColorsConst.RegularBackColor;
				textBox_PwdB.BackColor = ColorsConst.RegularBackColor;
			}
			else
			{
				textBox_PwdA.BackColor = ColorsConst.FailureColor;
				textBox_PwdB.BackColor = ColorsConst.FailureColor;
			}
		}

		private void OkCancel_Choosen(OkCancelResults Result)
		{
			switch (Result)
			{
				case OkCancelResults.Ok:
					// Each failed check beeps and leaves the dialog open for correction.
					if (SplitName(PathFilename) == "")
					{
						// A path ending in a separator, such as C:\Backup\, has no file name and
						// fails here.
						Sound.Fail();
						return;
					}

					// The password is checked only while encryption is on; for example, "abc"
					// against "abd", or two empty boxes, fails.
					if (checkBox_Crypted.Checked && (textBox_PwdA.Text == "" || textBox_PwdA.Text != textBox_PwdB.Text))
					{
						Sound.Fail();
						return;
					}

					string path = SplitPath(PathFilename);
					if (path != "")
					{
						// The folder is created before closing, so the caller can write the file
						// at once. A bare name with no folder creates nothing.
						lannevik.IO.Directory.CreateFullPath(path);
					}

					// OkCancel has CloseFormOn set to None, so both outcomes close the dialog
					// here.
					DialogResult = DialogResult.OK;
					Close();
					break;

				case OkCancelResults.Cancel:
					DialogResult = DialogResult.Cancel;
					Close();
					break;
			}
		}

		/// <summary>
		/// Folder part of a path, with its trailing separator ('\' or '/'); "" for a bare name.
		/// </summary>
		static string SplitPath(string PathFilename)
		{
			int i = PathFilename.LastIndexOfAny(new[] { '\\', '/' });
			// For example, C:\Data\x.zip gives C:\Data\, and SplitName then gives x.zip.
			return i < 0 ? "" : PathFilename.Substring(0, i + 1);
		}

		static string SplitName(string PathFilename)
		{
			return PathFilename.Substring(SplitPath(PathFilename).Length);
		}

		/// <summary>
		/// Puts Filename and Extension behind the folder of the current path.
		/// </summary>
		private void ComposePathFilename()
		{
			// For example, a current value of C:\B\old.xml with Filename "data" and Extension
			// "zip" gives C:\B\data.zip. An empty extension adds no dot.
			string name = extension == "" ? filename : filename + "." + extension;
			FileSelection.Value = SplitPath(FileSelection.Value ?? "") + name;
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////
		//// Properties, Events, Methodes
		////
		#region Properties, Events, Methodes

		/// <summary>
		/// The chosen settings; Path ends with a separator, Filename holds name and extension.
		/// </summary>
		public BackupData Value
		{
			get
			{
				// Built fresh from the controls on each read. Keycode is null unless Encrypt is
				// checked.
				return new BackupData()
				{
					database_type = database_type,
					Path = SplitPath(PathFilename),
					Filename = SplitName(PathFilename),
					IsCompressed = Compress,
					IsCrypted = Encrypt,
					Keycode = Encrypt ? Keycode : null
				};
			}
		}

		/// <summary>
		/// File name without folder and extension.
		/// </summary>
		public string Filename
		{
			// Returns the last value set, not the name part of a path the user typed.
			get { return filename; }
			set
			{
				filename = value ?? "";
				ComposePathFilename();
			}
		}

		/// <summary>
		/// Extension without the dot, e.g. "xml".
		/// </summary>
		public string Extension
		{
			get { return extension; }
			set
			{
				// ".xml" and "xml" both store "xml".
				extension = (value ?? "").TrimStart('.');
				ComposePathFilename();
			}
		}

		public string PathFilename
		{
			get { return FileSelection.Value ?? ""; }
			set { FileSelection.Value = value ?? ""; }
		}

		public bool CompressionAllowed
		{
			get { return checkBox_Compress.Enabled; }
			set
			{
				checkBox_Compress.Enabled = value;
				// Disallowing compression also unchecks it, so Compress then reads false.
				if (!value) checkBox_Compress.Checked = false;
			}
		}

		public bool Compress
		{
			get { return checkBox_Compress.Checked; }
			set { checkBox_Compress.Checked = value; }
		}

		public bool EncryptionAllowed
		{
			get { return checkBox_Crypted.Enabled; }
			set
			{
				checkBox_Crypted.Enabled = value;
				// Unchecking raises CheckedChanged, which also disables the password boxes.
				if (!value) checkBox_Crypted.Checked = false;
			}
		}

		public bool Encrypt
		{
			get { return checkBox_Crypted.Checked; }
			set { checkBox_Crypted.Checked = value; }
		}

		/// <summary>
		/// Password, if encrypted.
		/// </summary>
		public string Keycode
		{
			// Only the first box is read; the OK check requires the second box to match it.
			get { return textBox_PwdA.Text; }
		}

		/// <summary>
		/// True = only the allocated data records are saved, in binary form.
		/// </summary>
		public bool AllocatedOnly
		{
			// Not included in Value, so it must be read separately.
			get { return checkBox_AllocatedOnly.Checked; }
			set { checkBox_AllocatedOnly.Checked = value; }
		}

		public lannevik.IO.Filesystem.ExtensionSets Extensions
		{
			get { return FileSelection.Extensions; }
			set { FileSelection.Extensions = value; }
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////
		//// Designer support
		////
		#region Designer support code

		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both password boxes start disabled, matching the unchecked encryption box, until
		/// CheckBox_Crypted_CheckedChanged enables them.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBox_Crypted = new System.Windows.Forms.CheckBox();
			this.checkBox_Compress = new System.Windows.Forms.CheckBox();
			this.checkBox_AllocatedOnly = new System.Windows.Forms.CheckBox();
			this.groupBox_BackupOptions = new System.Windows.Forms.GroupBox();
			this.label_PathFilename = new System.Windows.Forms.Label();
			this.groupBox_Password = new System.Windows.Forms.GroupBox();
			this.textBox_PwdB = new System.Windows.Forms.TextBox();
			this.textBox_PwdA = new System.Windows.Forms.TextBox();
			this.FileSelection = new lannevik.Actuator.Dialog.FilenameSelection();
			this.okCancel = new lannevik.Actuator.OkCancel();
			this.groupBox_BackupOptions.SuspendLayout();
			this.groupBox_Password.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBox_Crypted
			// 
			this.checkBox_Crypted.AutoSize = true;
			this.checkBox_Crypted.Location = new System.Drawing.Point(7, 44);
			this.checkBox_Crypted.Name = "checkBox_Crypted";
			this.checkBox_Crypted.Size = new System.Drawing.Size(129, 17);
			this.checkBox_Crypted.TabIndex = 1;
			this.checkBox_Crypted.Text = "&Verschlüsselung aktiv";
			this.checkBox_Crypted.UseVisualStyleBackColor = true;
			this.checkBox_Crypted.CheckedChanged += new System.EventHandler(this.CheckBox_Crypted_CheckedChanged);
			// 
			// checkBox_Compress
			// 
			this.checkBox_Compress.AutoSize = true;
			this.checkBox_Compress.Location = new System.Drawing.Point(7, 20);
			this.checkBox_Compress.Name = "checkBox_Compress";
			this.checkBox_Compress.Size = new System.Drawing.Size(140, 17);
			this.checkBox_Compress.TabIndex = 0;
			this.checkBox_Compress.Text = "Daten&kompression aktiv";
			this.checkBox_Compress.UseVisualStyleBackColor = true;
			// 
			// checkBox_AllocatedOnly
			// 
			this.checkBox_AllocatedOnly.AutoSize = true;
			this.checkBox_AllocatedOnly.Location = new System.Drawing.Point(180, 20);
			this.checkBox_AllocatedOnly.Name = "checkBox_AllocatedOnly";
			this.checkBox_AllocatedOnly.Size = new System.Drawing.Size(140, 17);
			this.checkBox_AllocatedOnly.TabIndex = 2;
			this.checkBox_AllocatedOnly.Text = "Nur &belegte Daten";
			this.checkBox_AllocatedOnly.UseVisualStyleBackColor = true;
			// 
			// groupBox_BackupOptions
			// 
			this.groupBox_BackupOptions.Controls.Add(this.checkBox_Crypted);
			this.groupBox_BackupOptions.Controls.Add(this.checkBox_Compress);
			this.groupBox_BackupOptions.Controls.Add(this.checkBox_AllocatedOnly);
			this.groupBox_BackupOptions.Location = new System.Drawing.Point(15, 35);
			this.groupBox_BackupOptions.Name = "groupBox_BackupOptions";
			this.groupBox_BackupOptions.Size = new System.Drawing.Size(348, 69);
			this.groupBox_BackupOptions.TabIndex = 2;
			this.groupBox_BackupOptions.TabStop = false;
			this.groupBox_BackupOptions.Text = "Optionen";
			// 
			// label_PathFilename
			// 
			this.label_PathFilename.AutoSize = true;
			this.label_PathFilename.Location = new System.Drawing.Point(12, 13);
			this.label_PathFilename.Name = "label_PathFilename";
			this.label_PathFilename.Size = new System.Drawing.Size(64, 13);
			this.label_PathFilename.TabIndex = 0;
			this.label_PathFilename.Text = "Datei:";
			// 
			// groupBox_Password
			// 
			this.groupBox_Password.Controls.Add(this.textBox_PwdB);
			this.groupBox_Password.Controls.Add(this.textBox_PwdA);
			this.groupBox_Password.Location = new System.Drawing.Point(15, 113);
			this.groupBox_Password.Name = "groupBox_Password";
			this.groupBox_Password.Size = new System.Drawing.Size(350, 76);
			this.groupBox_Password.TabIndex = 3;
			this.groupBox_Password.TabStop = false;
			this.groupBox_Password.Text = "Password";
			// 
			// textBox_PwdB
			// 
			this.textBox_PwdB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_PwdB.Enabled = false;
			this.textBox_PwdB.Location = new System.Drawing.Point(12, 42);
			this.textBox_PwdB.Name = "textBox_PwdB";
			this.textBox_PwdB.PasswordChar = '*';
			this.textBox_PwdB.Size = new System.Drawing.Size(332, 20);
			this.textBox_PwdB.TabIndex = 1;
			this.textBox_PwdB.TextChanged += new System.EventHandler(this.TextBox_Pwd_TextChanged);
			// 
			// textBox_PwdA
			// 
			this.textBox_PwdA.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_PwdA.Enabled = false;
			this.textBox_PwdA.Location = new System.Drawing.Point(12, 16);
			this.textBox_PwdA.Name = "textBox_PwdA";
			this.textBox_PwdA.PasswordChar = '*';
			this.textBox_PwdA.Size = new System.Drawing.Size(332, 20);
			this.textBox_PwdA.TabIndex = 0;
			this.textBox_PwdA.TextChanged += new System.EventHandler(this.TextBox_Pwd_TextChanged);
			// 
			// FileSelection
			// 
			this.FileSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.FileSelection.Location = new System.Drawing.Point(82, 10);
			this.FileSelection.UsageMode = FileFolderUsageMode.SaveFile;
			this.FileSelection.Name = "FileSelection";
			this.FileSelection.Size = new System.Drawing.Size(280, 22);
			this.FileSelection.TabIndex = 1;
			this.FileSelection.Value = "";
			// 
			// okCancel
			// 
			this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.None;
			this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
			this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okCancel.Location = new System.Drawing.Point(0, 200);
			this.okCancel.Name = "okCancel";
			this.okCancel.Size = new System.Drawing.Size(387, 26);
			this.okCancel.TabIndex = 4;
			this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.OkCancel_Choosen);
			// 
			// BackupDialog
			// 
			this.ClientSize = new System.Drawing.Size(387, 226);
			this.ControlBox = false;
			this.Controls.Add(this.FileSelection);
			this.Controls.Add(this.groupBox_Password);
			this.Controls.Add(this.okCancel);
			this.Controls.Add(this.groupBox_BackupOptions);
			this.Controls.Add(this.label_PathFilename);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackupDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Backup";
			this.Load += new System.EventHandler(this.Backup_Load);
			this.groupBox_BackupOptions.ResumeLayout(false);
			this.groupBox_BackupOptions.PerformLayout();
			this.groupBox_Password.ResumeLayout(false);
			this.groupBox_Password.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private OkCancel okCancel;
		private System.Windows.Forms.CheckBox checkBox_Compress;
		private System.Windows.Forms.CheckBox checkBox_Crypted;
		private System.Windows.Forms.CheckBox checkBox_AllocatedOnly;
		private System.Windows.Forms.GroupBox groupBox_BackupOptions;
		private System.Windows.Forms.Label label_PathFilename;
		private System.Windows.Forms.GroupBox groupBox_Password;
		private System.Windows.Forms.TextBox textBox_PwdB;
		private System.Windows.Forms.TextBox textBox_PwdA;
		private FilenameSelection FileSelection;

		#endregion
	}
}
