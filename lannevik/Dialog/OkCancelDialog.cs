/*
 * Builds and shows a modal message dialog whose size follows its text. The static ShowDialog runs
 * on the parent's UI thread, measures the text with a 20% margin, and makes room for an optional
 * "show again" check box. It then sizes the form through FormInfo. The translated overloads build
 * lookup keys and defer to it. The dialog's result comes from the OkCancel row's Choosen event,
 * which also writes the check box state back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Dialog {

	/// <summary>
	/// Message box sized to its text; the optional check box writes its state back to the
	/// ShowAgainProperty.
	/// </summary>
	public class OkCancelDialog : xForm {

		private List<String> captions;
		/// <summary>
		/// Stays null unless a ShowAgainProperty is passed in; the Shown and Choosen handlers skip
		/// all check box work while it is null.
		/// </summary>
		private ShowAgainProperty show_again_property;

		private System.ComponentModel.IContainer components;
		private lannevik.Actuator.OkCancel okCancel;
		private System.Windows.Forms.CheckBox checkBox_ShowAgain;
		private TextBox textBox;

		public OkCancelDialog() {
			this.InitializeComponent();
			captions = new List<string>();
			Text = lannevik.Framework.CreditsBase.Name;

			Scale(lannevik.Framework.Setting.FontSize, true);
			okCancel.Focus();
		}

		private void OkCancelDialog_Shown(object sender, EventArgs e) {
			okCancel.Focus();
			Interaction.ForceForeground(this);
			// Reapplies the check box state once the form is shown and gives it the focus ahead of
			// the buttons.
			if(show_again_property != null) {
				checkBox_ShowAgain.Checked = show_again_property.ShowAgainChecked;
				checkBox_ShowAgain.Focus();
			}
		}

		/// <summary>
		/// The check box state is saved before DialogResult is set, because setting DialogResult on
		/// a modal form closes it.
		/// </summary>
		private void okCancel_Choosen(lannevik.Actuator.OkCancelResults Result) {
			if(show_again_property != null) {
				show_again_property.ShowAgainChecked = checkBox_ShowAgain.Checked;
			}
			// A numeric cast, so each OkCancelResults value must equal the matching DialogResult
			// value.
			DialogResult = (System.Windows.Forms.DialogResult) Result;
		}

		public static System.Windows.Forms.DialogResult ShowDialog(Form Parent, string Title, string Text, ShowAgainProperty ShowAgain, lannevik.Actuator.OkClickStyles Style) {
			// A call from a worker thread is re-run on the parent's UI thread, and its result is
			// passed back.
			if(Parent != null && Parent.InvokeRequired) {
				return (System.Windows.Forms.DialogResult)Parent.Invoke(new Func<Form, string, string, ShowAgainProperty, lannevik.Actuator.OkClickStyles, System.Windows.Forms.DialogResult>(ShowDialog), Parent, Title, Text, ShowAgain, Style);
			}

			var dlg = new OkCancelDialog();
			// The dialog is capped at half the primary working area; longer texts scroll inside
			// the text box.
			dlg.MaximumSize = new Size(Screen.PrimaryScreen.WorkingArea.Width/2, Screen.PrimaryScreen.WorkingArea.Height/2);
			
			dlg.okCancel.Style = Style;
			dlg.okCancel.CloseFormOn = Style;
			dlg.TopMost = false;
			
			dlg.Focus();

			dlg.Text = Title;
			dlg.textBox.Text = Text;
			var sz = TextRenderer.MeasureText(Text, dlg.textBox.Font);
			// FormInfo takes its border and title sizes from the designer frame here; no Calc runs
			// after the resizing below, so the setters keep reusing these sizes.
			var fi = new FormInfo(dlg);
			// Adds a 20% margin: 200x40 text with the text box at top 16 gives 240 wide, 16+48=64
			// high.
			sz.Width = (sz.Width * 120) / 100;
			sz.Height = dlg.textBox.Top + ((sz.Height * 120) / 100);

			if(ShowAgain != null) {
				// Frees 120% of the check box height below the text.
				dlg.textBox.Height = dlg.textBox.Height - ((dlg.checkBox_ShowAgain.Height * 120) / 100);
				dlg.show_again_property = ShowAgain;
				dlg.checkBox_ShowAgain.Visible = true;
				dlg.checkBox_ShowAgain.Enabled = true;
				dlg.checkBox_ShowAgain.Text = ShowAgain.ShowAgainText;
				dlg.checkBox_ShowAgain.Checked = ShowAgain.ShowAgainChecked;
				sz.Height += dlg.textBox.Height;
			}

			// UsableHeight adds back the docked OkCancel row, so sz.Height only needs to cover the
			// text area: 64 plus a 26-pixel row gives an inner height of 90.
			fi.InnerWidth = sz.Width;
			fi.UsableHeight = sz.Height;

			if(Parent == null) {
				// Blocks until the OkCancel row sets DialogResult or the form is closed.
				return dlg.ShowDialog();
			} else {
				return dlg.ShowDialog(Parent);
			}
		}

		public static System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form Parent, string TranslationPrefix, string Titel, string Text, string NoTranslation, ShowAgainProperty ShowAgainProperty, lannevik.Actuator.OkClickStyles Style) {
			// Without a prefix, title and text are used as given; NoTranslation is always appended
			// untranslated.
			if(TranslationPrefix==null) { return ShowDialog(Parent, Titel,Text + NoTranslation, ShowAgainProperty, Style); }
			// Keys join the prefix and the string with a dot: prefix "Save" and title "Title" look
			// up "Save.Title".
			return ShowDialog(Parent, lannevik.Framework.Language.Translate[TranslationPrefix + "." + Titel], lannevik.Framework.Language.Translate[TranslationPrefix + "." + Text] + NoTranslation, ShowAgainProperty, Style);
		}

		public static System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form Parent, string TranslationPrefix, string Titel, string Text, string NoTranslation) {
			// Shows no check box and offers OK and Cancel buttons.
			return ShowDialog(Parent, TranslationPrefix, Titel, Text, NoTranslation, null, lannevik.Actuator.OkClickStyles.OkCancel);
		}

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.checkBox_ShowAgain = new System.Windows.Forms.CheckBox();
			this.textBox = new System.Windows.Forms.TextBox();
			this.okCancel = new lannevik.Actuator.OkCancel();
			this.SuspendLayout();
			// 
			// checkBox_ShowAgain
			// 
			this.checkBox_ShowAgain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBox_ShowAgain.AutoSize = true;
			this.checkBox_ShowAgain.Enabled = false;
			this.checkBox_ShowAgain.Location = new System.Drawing.Point(9, 33);
			this.checkBox_ShowAgain.Name = "checkBox_ShowAgain";
			this.checkBox_ShowAgain.Size = new System.Drawing.Size(80, 17);
			this.checkBox_ShowAgain.TabIndex = 1;
			this.checkBox_ShowAgain.Text = "checkBox1";
			this.checkBox_ShowAgain.UseVisualStyleBackColor = true;
			this.checkBox_ShowAgain.Visible = false;
			// 
			// textBox
			// 
			this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox.Location = new System.Drawing.Point(9, 16);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox.Size = new System.Drawing.Size(215, 30);
			this.textBox.TabIndex = 3;
			// 
			// okCancel
			// 
			this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
			this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
			this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okCancel.Location = new System.Drawing.Point(0, 52);
			this.okCancel.Name = "okCancel";
			this.okCancel.Size = new System.Drawing.Size(236, 26);
			this.okCancel.TabIndex = 2;
			this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
			// 
			// OkCancelDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(236, 78);
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.checkBox_ShowAgain);
			this.Controls.Add(this.okCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.Name = "OkCancelDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Shown += new System.EventHandler(this.OkCancelDialog_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
