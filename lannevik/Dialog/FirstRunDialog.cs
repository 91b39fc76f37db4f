/*
 * Shows a first-run page from a local HTML file in a browser control and records whether the user
 * wants to see it again. DisplayDialog loads the stored record, seeds the checkbox from it, shows
 * the form modally, then saves the current version and the checkbox state. The Load handler
 * resolves the file into a file URI in path_filename, and the Shown handler reads that field to
 * navigate, so Load must run first. The OK handler returns No when the box is unchecked and OK
 * otherwise.
 */
using lannevik.Actuator;
using lannevik.Framework;
using static lannevik.Framework.Persistence;
using lannevik.IO;
using lannevik.Types;
using System;
using System.Windows.Forms;
using ApplicationOptions = lannevik.Framework.Persistence.ApplicationOptions;

namespace lannevik.Dialog
{
	using Text = lannevik.Types.Text;
	/// <summary>
	/// Shows firstrun.html in a browser control. DisplayDialog stores the "show again" choice.
	/// </summary>
	public class FirstRunDialog : xForm
	{
		/// <summary>
		/// The file URI built in Load and read in Shown; it is null when the lookup threw.
		/// </summary>
		private Text path_filename;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox checkBox_ShowAgain;
		private System.Windows.Forms.Label label_Infos;
		private lannevik.Actuator.OkCancel okCancel;
		private System.Windows.Forms.WebBrowser webBrowser;

		public FirstRunDialog()
		{
			InitializeComponent();
		}

		private void FirstRunDialog_OnLoad(object sender, EventArgs e)
		{
			if (DesignMode) return;
			Text = Language.Translate["FirstRunDialog.FirstRunDialog"] + " - " + CreditsBase.Name;
			Icon = Credits.Icon;

			try
			{
				// If the file is not found, the path stays null, so new Uri fails in Shown and the
				// fallback text is shown.
				path_filename = SpecialPathes2.NeededFileExists("firstrun.html");
				path_filename.Prepend("file:///");
			}
			catch
			{
				path_filename = null;
			}
		}

		private void FirstRunDialog_Shown(object sender, EventArgs e)
		{
			if (DesignMode) return;
			Language.Paint(this);
			Scale(Framework.Setting.FontSize);
			FormAndControls.FormPosRestore(this, FormAndControls.FormResizeMode.Enabled);

			// This flag is static, so hiding the box affects every instance of the dialog shown
			// afterwards.
			checkBox_ShowAgain.Visible = ShowAgainButtonVisible;
			try
			{
				webBrowser.Url = new Uri(path_filename);
				DialogScaling.ScrollIntoView(this);
			}
			catch(Exception)
			{
				webBrowser.DocumentText = "Missing file! Installation corrupted!";
			}

		}

		#region Eventhandling
		private void okCancel_Choosen(OkCancelResults Result)
		{
			// Any result other than Ok does nothing here, so the dialog stays open.
			if(Result == OkCancelResults.Ok)
			{
				var res = System.Windows.Forms.DialogResult.OK;
				// An unchecked box returns No instead of OK. Close is called here because
				// CloseFormOn is None.
				if(checkBox_ShowAgain.Checked == false)
				{
					res = System.Windows.Forms.DialogResult.No;
				}
				DialogResult = res;
				Close();
			}
		}
		#endregion Eventhandling

		public static DialogResult DisplayDialog(Control Owner)
		{
			DialogResult ret;
			// The record is loaded before showing, so its stored ShowAlways value sets the
			// checkbox's starting state.
			var fr = ApplicationOptions.Load<FirstRunRecord>();
			FirstRunDialog frd = new FirstRunDialog();
			frd.ShowAlways = fr.ShowAlways;
			try
			{
				ret = frd.ShowDialog(Owner);
			}
			finally
			{
				// Runs in finally, so the version and choice are saved even if ShowDialog throws.
				fr.FirstRunVersion = CreditsBase.Version;
				fr.ShowAlways = frd.ShowAlways;
				ApplicationOptions.Save(fr);
			}
			return ret;
		}

		public static bool ShowAgainButtonVisible { get; set; } = true;

		public bool ShowAlways
		{
			// This reads the checkbox directly, so reading it after the dialog closes gives the
			// user's final choice.
			get => checkBox_ShowAgain.Checked;
			set => checkBox_ShowAgain.Checked = value;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.checkBox_ShowAgain = new System.Windows.Forms.CheckBox();
			this.label_Infos = new System.Windows.Forms.Label();
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.okCancel = new lannevik.Actuator.OkCancel();
			this.SuspendLayout();
			// 
			// checkBox_ShowAgain
			// 
			this.checkBox_ShowAgain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBox_ShowAgain.AutoSize = true;
			this.checkBox_ShowAgain.Checked = true;
			this.checkBox_ShowAgain.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox_ShowAgain.Location = new System.Drawing.Point(12, 376);
			this.checkBox_ShowAgain.Name = "checkBox_ShowAgain";
			this.checkBox_ShowAgain.Size = new System.Drawing.Size(106, 17);
			this.checkBox_ShowAgain.TabIndex = 6;
			this.checkBox_ShowAgain.Text = "Wieder anzeigen";
			this.checkBox_ShowAgain.UseVisualStyleBackColor = true;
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
			// webBrowser
			// 
			this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.webBrowser.Location = new System.Drawing.Point(11, 40);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(581, 319);
			this.webBrowser.TabIndex = 8;
			// 
			// okCancel
			// 
			this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.None;
			this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
			this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			((System.Windows.Forms.Control)this.okCancel).Location = new System.Drawing.Point(0, 392);
			this.okCancel.Name = "okCancel";
			this.okCancel.Size = new System.Drawing.Size(604, 29);
			this.okCancel.Style = lannevik.Actuator.OkClickStyles.Ok;
			this.okCancel.TabIndex = 7;
			this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
			// 
			// FirstRunDialog
			// 
			this.ClientSize = new System.Drawing.Size(604, 421);
			this.ControlBox = false;
			this.Controls.Add(this.webBrowser);
			this.Controls.Add(this.checkBox_ShowAgain);
			this.Controls.Add(this.label_Infos);
			this.Controls.Add(this.okCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 200);
			this.Name = "FirstRunDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FirstRun";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FirstRunDialog_OnLoad);
			this.Shown += new System.EventHandler(this.FirstRunDialog_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
