/*
 * Shows a modal dialog for choosing a backup file to restore, with options to decompress and
 * decrypt and a password that is typed twice. A caller may fill it through Init, shows it over an
 * owner form, and after an OK result reads the choice back through Value. Changing the selected
 * file creates its folder and ticks decompression only for a "gzip" extension; the PathFilename
 * setter applies the same rule. OkCancel_Choosen checks the input and sets the inherited
 * DialogResult before closing, and xForm.ShowDialog returns that value. ShowAgainProperty is a
 * separate small holder for a checked flag and a text.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Windows.Forms;
using static System.Environment;

using lannevik.Actuator;
using OkCancelChoosen = lannevik.Actuator.OkCancelChoosen;
using static lannevik.Actuator.OkCancelResults;
using lannevik.Actuator.Dialog;
using lannevik.Basic.Colors;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Keyboard;
using lannevik.Media.Audio;
using lannevik.Types;

namespace lannevik.Dialog
{
	/// <summary>
	/// Derives from xForm, so ShowDialog returns xForm's own DialogResult property rather than
	/// Form.DialogResult.
	/// </summary>
	public class RestoreDialog : lannevik.Dialog.xForm
	{
		////////////////////////////////////////////////////////////////////////////////
		//// Objects, variables
		////
		#region Objekte, Variablen
		private System.Media.SystemSound sound;
		/// <summary>
		/// Copied from Init into Value unchanged. The dialog never shows or edits it.
		/// </summary>
		private lannevik.Database.DatabaseType database_type;
		#endregion

		////////////////////////////////////////////////////////////////////////////////
		//// Initialzation, Default and general form operation
		////
		#region Initialzation, Default and general form operation
		public RestoreDialog()
		{
			InitializeComponent();
			if (Setting.Designtime)
			{
				return;
			}

			// Skipped in the designer. At runtime the dialog opens on the Backup folder with
			// decompression preselected.
			FileSelection.Value = SpecialPathes.DocumentsLannevikAppNamePath + "Backup\\";				// Default saving path in documents is common across all Anwendungen
			checkBox_Compress.Checked = true;
		}

		/// <summary>
		/// Fills the dialog from Data: the file (or its folder) and the options.
		/// </summary>
		public void Init(lannevik.Structure.RestoreData Data)
		{
			// PathFilename is assigned before Decompress, so the explicit flag wins over the
			// extension rule. For example, "a.gzip" with IsCompressed false leaves the box
			// unchecked.
			database_type = Data.database_type;
			// A null path becomes an empty string before it reaches the setter and FileSelection.
			PathFilename = Data.PathFilename ?? "";
			Decompress = Data.IsCompressed;
			Decrypt = Data.IsCrypted;
		}

		private void Backup_Load(object sender, System.EventArgs e)
		{
			sound = SystemSounds.Exclamation;
			// Requires an owner. Show this dialog through ShowDialog(owner).
			Icon = Owner.Icon;

			if (Setting.Designtime)
			{
				return;
			}

			FileSelection.ValueChanged += FolderSelection_ValueChanged;
			FileSelection.Shortcut = xKeys.Alt | xKeys.Shift | xKeys.P;

			// Texts are translated first, then the form is scaled to the configured font size
			// through xForm.Scale.
			Framework.Language.Paint(this);
			Scale(Setting.FontSize);
		}

		private void CheckBox_Crypted_CheckedChanged(object sender, System.EventArgs e)
		{
			// The password boxes are editable only while decryption is checked. The designer
			// starts them disabled.
			textBox_PwdA.Enabled = checkBox_Crypted.Checked;
			textBox_PwdB.Enabled = checkBox_Crypted.Checked;
		}

		private void TextBox_Pwd_TextChanged(object sender, System.EventArgs e)
		{
			// Both boxes are coloured together. Two empty boxes count as matching.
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

		/// <summary>
		/// Pathname changed
		/// </summary>
		private void FolderSelection_ValueChanged(object sender, System.EventArgs e)
		{
			// PathFile splits the selection into parts, and the Path, DrivePath and Ext members
			// are used below.
			PathFile pathFile = new PathFile(FileSelection.Value);

			// An empty selection, such as the designer's initial "", creates no folder.
			if (pathFile.Path.Length > 0)
			{
				lannevik.IO.Directory.CreateFullPath(pathFile.DrivePath);
			}

			// Ordinal, case-sensitive comparison. Any other extension unchecks decompression.
			checkBox_Compress.Checked = pathFile.Ext == "gzip";
		}

		private void OkCancel_Choosen(OkCancelResults Result)
		{
			// Only Ok and Cancel are handled. Any other result leaves the dialog open and its
			// result unchanged.
			switch (Result)
			{
				case Ok:
					// The checks run in order. Each failure beeps and leaves the dialog open for
					// correction.
					PathFile pf = new PathFile(FileSelection.Value, DirectoryItemTypes.File);

					// The file must already exist, because this dialog restores from it.
					if (!lannevik.IO.File.FileExists(pf.PathFilename))
					{
                        Sound.Fail();
						return;
					}

					if (pf.Path.IsEmpty())
					{
					    Sound.Fail();
						return;
					}

					if (pf.FullName.IsEmpty())
					{
					    Sound.Fail();
						return;
					}

					if (checkBox_Crypted.Checked)
					{
						// Passwords are compared only when decryption is checked. Empty but equal
						// passwords pass.
						if (textBox_PwdA.Text != textBox_PwdB.Text)
						{
						    Sound.Fail();
							return;
						}
					}

					lannevik.IO.Directory.CreateFullPath(pf.DrivePath);

					// okCancel closes nothing itself (CloseFormOn None). The result must be set
					// before Close, because ShowDialog returns this property.
					DialogResult = DialogResult.OK;
					this.Close();
					break;

				case Cancel:
					// Cancel closes without any validation.
					DialogResult = DialogResult.Cancel;
					this.Close();
					break;
			}
		}

		private void Restore_Shown(object sender, EventArgs e)
		{
			// Brings the dialog to the front once it is first shown.
			Activate();
		}
		#endregion

		////////////////////////////////////////////////////////////////////////////////
		//// Properties, Events, Methodes
		////
		#region Properties, Events, Methodes

		/// <summary>
		/// The chosen file and options.
		/// </summary>
		public lannevik.Structure.RestoreData Value
		{
			get
			{
				// A new RestoreData is built on each read. Keycode is null unless decryption is
				// checked, so any typed password is dropped when decryption is off.
				return new lannevik.Structure.RestoreData()
				{
					database_type = database_type,
					PathFilename = FileSelection.Value,
					IsCompressed = Decompress,
					IsCrypted = Decrypt,
					Keycode = Decrypt ? Keycode : null
				};
			}
		}

		/// <summary>
		/// True = Decompress flag enabled
		/// </summary>
		public bool DecompressionAllowed
		{
			get
			{
				return checkBox_Compress.Enabled;
			}
			set
			{
				// Allowing decompression also checks the box, so re-enabling it does not restore
				// the earlier state.
				checkBox_Compress.Enabled = value;
				// Disallowing decompression also unchecks it.
				checkBox_Compress.Checked = value;
			}
		}

		/// <summary>
		/// True = Compress activated
		/// </summary>
		public bool Decompress
		{
			get
			{
				return checkBox_Compress.Checked;
			}
			set
			{
				checkBox_Compress.Checked = value;
			}
		}

		/// <summary>
		/// True = Encryption flag enabled
		/// </summary>
		public bool DecryptionAllowed
		{
			get
			{
				return checkBox_Crypted.Enabled;
			}
			set
			{
				// Unlike DecompressionAllowed, only Enabled changes. A checked Decrypt stays
				// checked while disabled.
				checkBox_Crypted.Enabled = value;
			}
		}

		/// <summary>
		/// True = Crypt checkbox is marked
		/// </summary>
		public bool Decrypt
		{
			get
			{
				return checkBox_Crypted.Checked;
			}
			set
			{
				checkBox_Crypted.Checked = value;
			}
		}

		/// <summary>
		/// Password, if crypted
		/// </summary>
		public string Keycode
		{
			get
			{
				// Only the first box is returned. A match with the second is enforced only on OK
				// with decryption checked.
				return textBox_PwdA.Text;
			}
		}

		/// <summary>
		/// Verzeichnis mit Dateinamen der Sicherungsdatei.
		/// Vorbelegung erfolgt mit SpecialPathes.DocumentsLannevikAppNamePath + "Backup\\"
		/// </summary>
		public string PathFilename
		{
			get
			{
				return FileSelection.Value;
			}
			set
			{
				// Assigning Value raises ValueChanged, which sets the checkbox again from the
				// extension.
				checkBox_Compress.Checked = lannevik.IO.File.GetExtension(value) == "gzip";
				FileSelection.Value = value;
			}
		}

		/// <summary>
		/// Dateiendungs Vorlagen für Openfile Dialog
		/// </summary>
		public lannevik.IO.Filesystem.ExtensionSets Extensions
		{
			get
			{
				// Passed straight through to FileSelection, which uses it for its file-open
				// choices.
				return FileSelection.Extensions;
			}
			set
			{
				FileSelection.Extensions = value;
			}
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
		/// Designer layout. Both password boxes start disabled, and okCancel closes nothing itself
		/// (CloseFormOn None). With ControlBox false the dialog ends only through OkCancel_Choosen.
		/// </summary>
		private void InitializeComponent()
		{
            this.checkBox_Crypted = new System.Windows.Forms.CheckBox();
            this.checkBox_Compress = new System.Windows.Forms.CheckBox();
            this.groupBox_BackupOptions = new System.Windows.Forms.GroupBox();
            this.label_PathFilename = new System.Windows.Forms.Label();
            this.groupBox_Password = new System.Windows.Forms.GroupBox();
            this.textBox_PwdB = new System.Windows.Forms.TextBox();
            this.textBox_PwdA = new System.Windows.Forms.TextBox();
            this.FileSelection = new lannevik.Actuator.Dialog.FileOpenSelectionBox();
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
            // groupBox_BackupOptions
            // 
            this.groupBox_BackupOptions.Controls.Add(this.checkBox_Crypted);
            this.groupBox_BackupOptions.Controls.Add(this.checkBox_Compress);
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
            this.label_PathFilename.Text = "Verzeichnis:";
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
            this.FileSelection.UsageMode = FileFolderUsageMode.OpenFile;
            this.FileSelection.Name = "FileSelection";
            this.FileSelection.Size = new System.Drawing.Size(280, 22);
            this.FileSelection.TabIndex = 1;
            this.FileSelection.TextBoxReadOnly = true;
            this.FileSelection.Value = "";
            this.FileSelection.ValueChanged += new System.EventHandler(this.FolderSelection_ValueChanged);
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
            // RestoreDialog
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
            this.Name = "RestoreDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Restore";
            this.Load += new System.EventHandler(this.Backup_Load);
            this.Shown += new System.EventHandler(this.Restore_Shown);
            this.groupBox_BackupOptions.ResumeLayout(false);
            this.groupBox_BackupOptions.PerformLayout();
            this.groupBox_Password.ResumeLayout(false);
            this.groupBox_Password.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Its Choosen event is wired to OkCancel_Choosen in InitializeComponent.
		/// </summary>
		private OkCancel okCancel;
		private System.Windows.Forms.CheckBox checkBox_Compress;
		private System.Windows.Forms.CheckBox checkBox_Crypted;
		private System.Windows.Forms.GroupBox groupBox_BackupOptions;
		private System.Windows.Forms.Label label_PathFilename;
		private System.Windows.Forms.GroupBox groupBox_Password;
		private System.Windows.Forms.TextBox textBox_PwdB;
		private System.Windows.Forms.TextBox textBox_PwdA;
		/// <summary>
		/// Runs in OpenFile mode with a read-only text box, so the value changes only by browsing
		/// or through code.
		/// </summary>
		private FileOpenSelectionBox FileSelection;

		#endregion
	}

	/// <summary>
	/// Holds whether a "show again" option is checked, together with its display text.
	/// </summary>
	public class ShowAgainProperty
	{
		/// <summary>
		/// The DefaultValue attributes match the initializers, so designer serialization skips
		/// properties left at these values.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowAgainChecked { get; set; } = true;

		[DefaultValue((string)null)]
		public Types.Text ShowAgainText { get; set; } = null;

		/// <summary>
		/// Stores Text as given. The three-argument constructor translates it instead.
		/// </summary>
		public ShowAgainProperty(Types.Text Text, bool Checked)
		{
			ShowAgainChecked = Checked;
			ShowAgainText = Text;
		}

		public ShowAgainProperty(Types.Text LanguagePrefix, Types.Text Text, bool Checked)
		{
			ShowAgainChecked = Checked;
			// The lookup key is prefix + "." + text. For example, "Main" and "Hint" give
			// "Main.Hint".
			ShowAgainText = (Types.Text)Framework.Language.Translate[(string)new Types.Text(LanguagePrefix, ".", Text)];
		}

		/// <summary>
		/// Returns "True" or "False" from bool.ToString.
		/// </summary>
		public override string ToString()
		{
			// Only the checked state is returned, never the text.
			return ShowAgainChecked.ToString();
		}
	}
}
