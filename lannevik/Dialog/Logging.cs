/*
 * Runs a non-modal, top-most log window with a log list, a progress bar and a status line. Log,
 * Status and Progress only store values or push entries into a FIFO queue. RefreshShownValues,
 * attached to the base class's RefreshCallback, moves them into the controls and touches the bar
 * and label only when their values changed. OK and Cancel clicks are passed on as events instead
 * of closing the form, and closing is refused while the base state is Working.
 */
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Dialog.FrameworkDialogs;
using static lannevik.Framework.Persistence;
using lannevik.Generics;
using lannevik.Interface;
using lannevik.Sys.Log;
using lannevik.Threads;
using lannevik.Types;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Dialog
{
	using Text = lannevik.Types.Text;
	public class Logging : NonModalForm, ILogging
	{
		/// <summary>
		/// When set, it is polled on every refresh and overwrites any value stored by Progress.
		/// </summary>
		public Func<double> ProgessCallback;

		private Text status_text;               // Aktueller Text des Fortschrittsbalken
		private Text last_status_text;          // Letzter Text (merker zum tiefergehenden Abgleich)
		/// <summary>
		/// Starts at 0, so a percent of 0 never triggers an update. The designer already sets the
		/// bar to 0.
		/// </summary>
		private double last_percent;               // Letzter Wert (merker zum tiefergehenden Abgleich)
		private double percent;                // Aktueller Wert des Fortschrittsbalken

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Label labelStatusText;
		private lannevik.Actuator.OkCancel okCancel;
		private lannevik.Actuator.ProgressBeam progressBarLog;
		private lannevik.Actuator.LogList listViewLog;

		#region Construction, Switching

		public event EventHandler<Logging> ClickedOk;  // Signalled on Ok click
		public event EventHandler<Logging> ClickedCancel;  // Signalled on Cancel click

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			progressBarLog.Dispose();
			base.Dispose(disposing);
		}

		public Logging()
		{
			InitializeComponent();

			Load += Logging_Load;
			// All pending log entries, progress and status reach the controls only through this
			// handler.
			RefreshCallback += RefreshShownValues;              // Regelmäßig die Überwachung aufrufen, Werte anzeigen

			// These forward to okCancel, so they must follow InitializeComponent.
			OkCancelStyle = OkClickStyles.OkCancel;
			DetailsEnabled = OkClickStyles.OkCancel;
		}

		private void Logging_Load(object sender, EventArgs e)
		{
			// On Load Flickering reduction
			Framework.Language.Paint(this);
			Scale(Framework.Setting.FontSize);
			// Runs after scaling, with resizing enabled, so the saved position is applied last.
			FormAndControls.FormPosRestore(this, FormAndControls.FormResizeMode.Enabled);
		}

		/// <summary>
		/// Hides the base Create and returns the form typed as Logging.
		/// </summary>
		public static new Logging Create(string FormName = null)
		{
			return NonModalForm.Create<Logging>(FormName);
		}

		#endregion Construction, Switching

		private void Logging_Shown(object sender, EventArgs e)
		{
		}

		private void Logging_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The position is saved even when the close is then refused.
			FormAndControls.FormPosSave(this);
			if (state == NonModalDialogStates.Working)
			{
				e.Cancel = true;		// Disable closing while working
			}
		}

		public void CaptureProcessOutputEvent(object O, DataReceivedEventArgs e)
		{
			// Empty output lines are skipped. Every other line is logged untranslated.
			if (e.Data.IsEmpty()) return;
			Log(null, e.Data);
		}

		#region ILogging

		private Fifo<UserLogData> log_list = new Fifo<UserLogData>();
		private ThreadSaveCounter log_list_counter = new ThreadSaveCounter();

		public void Log(UserLogData ULD)
		{
			// Entries with a negative index are numbered from the shared counter, and others keep
			// their own index.
			if (ULD.Index < 0) ULD.Index = log_list_counter++;
			log_list.Push(ULD);
		}

		public void Log(Text ToTranslate)
		{
			Log(ToTranslate, null);
		}

		/// <summary>
		/// Text is built as TextPrefix, then the translated part, then the raw part. With
		/// TranslationPrefix "Copy" and "Start", the key is "Copy.Start". The composed text is
		/// returned, and LogStatus reuses it.
		/// </summary>
		public Text Log(Text ToTranslate, Text NotToTranslate)
		{
			UserLogData	ULD;
			Text		text = new Text(TextPrefix);
			if (ToTranslate.IsNotEmpty())
			{
				if(TranslationPrefix.IsNotEmpty())
				{
					text.Append(Framework.Language.Translate[TranslationPrefix + "." + ToTranslate]);
				}
				else
				{
					text.Append(Framework.Language.Translate[ToTranslate]);
				}
			}
			text.Append(NotToTranslate);

			ULD = new UserLogData(log_list_counter++, MsgLogLevel.Default, text, null);

			log_list.Push(ULD);

			return text;
		}

		public void StatusTranslate(Text TextToTranslate, Text NotToTranslate = null)
		{
			Text translate = new Text(TranslationPrefix , "." , TextToTranslate);
			// With an empty prefix the key would start with a dot, so ".Start" is trimmed to
			// "Start".
			translate.TrimStart(new char[] { '.' });
			status_text = new Text(Framework.Language.Translate[translate], NotToTranslate);
		}

		public void Status(Text Text)
		{
			status_text = Text.Clone();
		}

		public void LogStatus(Text Text)
		{
			status_text = Log(Text, null);
		}

		public void Progress(double Percent)
		{
			percent = Percent;
		}

		public void Progress(long Done, long Total)
		{
			// A zero total returns early and keeps the previous percent.
			if (Total == 0) return;
			try
			{
				// Multiplying by 100D switches to double first, so Done 3 and Total 4 give 75.0
				// instead of an integer quotient.
				percent = (Done * 100D) / Total;
			}
			catch (Exception e)
			{
				// This should never happen, but if it does (due to race condition), then it won't hurt to
				// just ignore it, as it will be   corrected in the next iteration of attemts.
			}
		}

		public void Progress(int Done, int Total)
		{
			if (Total == 0) return;
			try
			{
				percent = (Done * 100D) / Total;
			}
			catch (Exception e)
			{
				// This should never happen, but if it does (due to race condition), then it won't hurt to
				// just ignore it, as it will be   corrected in the next iteration of attemts.
			}
		}

		#endregion ILogging

		#region Property

		private void RefreshShownValues(object sender, EventArgs e)
		{
			// Stays -1 when the queue is empty, which skips scrolling.
			int index = -1;;
			if(ProgessCallback != null)
			{
				percent = ProgessCallback();
			}
			try
			{
				if (last_percent != percent)
				{
					last_percent = percent;
					// Rounds half up before clamping, so 74.6 becomes 75 and 120 becomes 100.
					int val = (int)(percent + 0.5);
					val = Numeric.MinMax(val, 0, 100);
					progressBarLog.Value = val;  // update the progress bar
				}
			}
			catch (Exception)
			{
				// This should never happen, but if it does (due to race condition), then it won't hurt to
				// just ignore it, as it will be corrected in the next iteration of attemts.
			}
			if (last_status_text != status_text)
			{
				labelStatusText.Text = status_text;
				last_status_text = status_text;
			}

			// Entries are added between Suspend and Resume. Only the index of the last one is kept
			// for scrolling.
			listViewLog.Suspend();
			while (log_list.Count > 0)
			{
				index = listViewLog.Add(log_list.Pop());
			}
			listViewLog.Resume();
			if (index != -1)
			{
				listViewLog.ScrollIntoView(index);
			}
		}

		private void okCancel_Choosen(OkCancelResults Result)
		{
			// The form stays open on both buttons because the designer sets CloseFormOn to None,
			// so subscribers decide what happens.
			switch (Result)
			{
				case OkCancelResults.Ok:
					ClickedOk?.Invoke(this, this); // Notify user if requested...
					break;

				case OkCancelResults.Cancel:
					ClickedCancel?.Invoke(this, this); // Notify user if requested...
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Readable only inside the class, where Log puts it in front of every entry.
		/// </summary>
		public Text TextPrefix { private get; set; }

		public Text TranslationPrefix{ get; set; }

		public OkClickStyles CloseFormOn
		{
			get
			{
				return okCancel.CloseFormOn;
			}
			set
			{
				okCancel.CloseFormOn = value;
			}
		}

		[DefaultValue(typeof(OkClickStyles), "OkClickStyles.OkCancel")]
		public OkClickStyles OkCancelStyle
		{
			get
			{
				return okCancel.Style;
			}
			set
			{
				okCancel.Style = value;
			}
		}

		[DefaultValue(typeof(OkClickStyles), "OkClickStyles.OkCancel")]
		public OkClickStyles DetailsEnabled
		{
			get
			{
				return okCancel.DetailsEnabled;
			}
			set
			{
				okCancel.DetailsEnabled = value;
			}
		}

		public void SetDetailsEnabled(long Value)
		{
			// Calls from another thread are marshalled onto the form's thread before the cast
			// value is applied.
			if (InvokeRequired)
			{
				Invoke(new Action<long>(SetDetailsEnabled), Value);
			}
			else
			{
				DetailsEnabled = (OkClickStyles)Value;
			}
		}
		#endregion Property

		#region Windows Form Designer generated code

		/// <summary>
		/// ControlBox is off and CloseFormOn is None, so the form closes only through code.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelStatus = new System.Windows.Forms.Label();
			this.labelStatusText = new System.Windows.Forms.Label();
			this.okCancel = new lannevik.Actuator.OkCancel();
			this.progressBarLog = new lannevik.Actuator.ProgressBeam();
			this.listViewLog = new lannevik.Actuator.LogList();
			this.SuspendLayout();
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelStatus.AutoSize = true;
			this.labelStatus.Location = new System.Drawing.Point(10, 307);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(40, 13);
			this.labelStatus.TabIndex = 3;
			this.labelStatus.Text = "Status:";
			// 
			// labelStatusText
			// 
			this.labelStatusText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelStatusText.AutoSize = true;
			this.labelStatusText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelStatusText.Location = new System.Drawing.Point(68, 307);
			this.labelStatusText.Name = "labelStatusText";
			this.labelStatusText.Size = new System.Drawing.Size(11, 13);
			this.labelStatusText.TabIndex = 4;
			this.labelStatusText.Text = ".";
			// 
			// okCancel
			// 
			this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.None;
			this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
			this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			((System.Windows.Forms.Control)this.okCancel).Location = new System.Drawing.Point(0, 323);
			this.okCancel.Name = "okCancel";
			this.okCancel.Size = new System.Drawing.Size(480, 26);
			this.okCancel.TabIndex = 5;
			this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
			// 
			// progressBarLog
			// 
			this.progressBarLog.AlertColor = System.Drawing.Color.Red;
			this.progressBarLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBarLog.Location = new System.Drawing.Point(12, 282);
			this.progressBarLog.Name = "progressBarLog";
			this.progressBarLog.ProgressColor = System.Drawing.Color.Lime;
			this.progressBarLog.Size = new System.Drawing.Size(456, 22);
			this.progressBarLog.TabIndex = 6;
			this.progressBarLog.Text = "progressBarLog";
			this.progressBarLog.Value = 0;
			// 
			// listViewLog
			// 
			this.listViewLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewLog.LanguagePrefix = "LogList";
			this.listViewLog.Location = new System.Drawing.Point(15, 12);
			this.listViewLog.Name = "listViewLog";
			this.listViewLog.Selected = -1;
			this.listViewLog.Size = new System.Drawing.Size(453, 264);
			this.listViewLog.TabIndex = 7;
			// 
			// Logging
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(480, 349);
			this.ControlBox = false;
			this.Controls.Add(this.listViewLog);
			this.Controls.Add(this.progressBarLog);
			this.Controls.Add(this.okCancel);
			this.Controls.Add(this.labelStatusText);
			this.Controls.Add(this.labelStatus);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Logging";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Logging";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Logging_FormClosing);
			this.Shown += new System.EventHandler(this.Logging_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
