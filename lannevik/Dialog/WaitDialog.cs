/*
 * A countdown dialog that closes itself with OK when the seconds run out, unless Ok or Cancel is
 * chosen first. Init sets the translated texts and the count. The base ticker drives Ticker, which
 * advances the bar once per second. Reading DialogResult first passes the form thread to
 * ThreadHandling.WaitEnd.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using lannevik.Basic;
using lannevik.Dialog.FrameworkDialogs;
using static lannevik.Framework.Language;
using lannevik.Threads;

namespace lannevik.Dialog {
	public class WaitDialog : NonModalForm {

		/// <summary>
		/// Static, so one value is shared by all WaitDialog instances; Wait_Shown resets it to
		/// Waiting.
		/// </summary>
		private static Status status = Status.Waiting;
		private enum Status { Waiting, CancelPressed, OkPressed, Closing };


		private int ticking_counter;
		private int seconds_left_start;
		private int seconds_left;
		private string titel;
		private string info_text;

		public WaitDialog() {

			InitializeComponent();
			if(Framework.Setting.Designtime) { return; }

			RefreshCallback += new EventHandler<TickerEventArgs>(Ticker);
		}

		public void Init(int SecondsLeft, string TranslationPrefix, string Titel, string InfoText) {

			Text = Translate[TranslationPrefix + "." + Titel];
			labelHeader.Text = Translate[TranslationPrefix + "." + Titel];
			label_Info.Text = Translate[TranslationPrefix + "." + InfoText];
			seconds_left = SecondsLeft;
			titel = Titel;
			info_text = InfoText;
			seconds_left_start = seconds_left;
		}

		private void Wait_Shown(object sender, EventArgs e) {
			Scale(Framework.Setting.FontSize, true);
			status = Status.Waiting;
			Interaction.ForceForeground(this);
		}

		private void Callback(Actuator.OkCancelResults OkCancelResult) {

			// Only the first choice made while Waiting counts.
			if (status != Status.Waiting) { return; }

			switch (OkCancelResult) {

				case Actuator.OkCancelResults.Ok:

				status = Status.OkPressed;
				DialogResult = DialogResult.OK;
				return;

				case Actuator.OkCancelResults.Cancel:

				status = Status.CancelPressed;
				DialogResult = DialogResult.Cancel;
				return;
			}
		}

		/// <summary>
		/// With 2 ticks per second, the counter reloads to 2 every second tick, so seconds_left
		/// falls once per second. With SecondsLeft 3, ticks 1, 3 and 5 show progress 0, 1 and 2 of
		/// 3 and count down to 2, 1 and 0; tick 5 then closes with OK.
		/// </summary>
		private void Ticker(object sender, TickerEventArgs e) {

			if (ticking_counter == 0) { SetValue(); seconds_left--; ticking_counter = (int)TicksPerSecond; }

			if (seconds_left == 0) { status = Status.Closing; DialogResult = DialogResult.OK; Close(); }
			ticking_counter--;

		}

		public void SetValue() {

			if (InvokeRequired) { Invoke((Action)this.SetValue); return; }

			var progress = seconds_left_start - seconds_left;

			progressBarTimeLeft.SetValue(progress, seconds_left_start);
		}

		/// <summary>
		/// Reading the result first hands the form thread to ThreadHandling.WaitEnd; setting it
		/// does not.
		/// </summary>
		new public DialogResult DialogResult { get { Threads.ThreadHandling.WaitEnd(CreatedFormThread); return base.DialogResult; } set { base.DialogResult = value; } }

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Components
		/// <summary> Erforderliche Designervariable.</summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label labelHeader;
		private System.Windows.Forms.Label label_Info;
		private Actuator.OkCancel OkCancel;
		private Actuator.ProgressBeam progressBarTimeLeft;

		private void InitializeComponent() {
			labelHeader = new System.Windows.Forms.Label();
			label_Info = new System.Windows.Forms.Label();
			progressBarTimeLeft = new Actuator.ProgressBeam();
			OkCancel = new Actuator.OkCancel();
			SuspendLayout();
			// 
			// labelHeader
			// 
			labelHeader.AutoSize = true;
			labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			labelHeader.Location = new System.Drawing.Point(16, 25);
			labelHeader.Name = "labelHeader";
			labelHeader.Size = new System.Drawing.Size(29, 13);
			labelHeader.TabIndex = 0;
			labelHeader.Text = "Info";
			// 
			// label_Info
			// 
			label_Info.BackColor = System.Drawing.SystemColors.Info;
			label_Info.Location = new System.Drawing.Point(14, 48);
			label_Info.Name = "label_Info";
			label_Info.Size = new System.Drawing.Size(258, 81);
			label_Info.TabIndex = 1;
			label_Info.Text = "Text";
			// 
			// progressBarTimeLeft
			// 
			progressBarTimeLeft.AlertColor = System.Drawing.Color.Red;
			progressBarTimeLeft.Location = new System.Drawing.Point(14, 139);
			progressBarTimeLeft.Name = "progressBarTimeLeft";
			progressBarTimeLeft.ProgressColor = System.Drawing.Color.Lime;
			progressBarTimeLeft.Size = new System.Drawing.Size(258, 22);
			progressBarTimeLeft.SoftPainting = true;
			progressBarTimeLeft.TabIndex = 3;
			progressBarTimeLeft.Text = "progressBarTimeLeft";
			progressBarTimeLeft.Value = (object)(0);
			// 
			// OkCancel
			// 
			OkCancel.CloseFormOn = Actuator.OkClickStyles.OkCancel;
			OkCancel.DetailsEnabled = Actuator.OkClickStyles.All;
			OkCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			OkCancel.Location = new System.Drawing.Point(0, 167);
			OkCancel.Name = "OkCancel";
			OkCancel.Size = new System.Drawing.Size(284, 26);
			OkCancel.TabIndex = 2;
			OkCancel.Choosen += new Actuator.OkCancelChoosen(Callback);
			// 
			// WaitDialog
			// 
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			ClientSize = new System.Drawing.Size(284, 193);
			ControlBox = false;
			Controls.Add(progressBarTimeLeft);
			Controls.Add(OkCancel);
			Controls.Add(label_Info);
			Controls.Add(labelHeader);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			KeyPreview = true;
			Name = "WaitDialog";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Wait";
			Shown += new EventHandler(Wait_Shown);
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
