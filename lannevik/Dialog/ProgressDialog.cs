/*
 * Shows a progress bar, a title and a text line on a NonModalForm thread, and raises events for
 * the Ok and Cancel buttons. On each refresh tick it polls a progress callback or uses a
 * percentage set directly. Most setters only store values; RefreshShownValues, run by the base
 * ticker, copies them onto the labels and the bar. The old API lets an instance made with new
 * forward its calls to a dialog made by Create.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using lannevik.Basic;
using lannevik.Dialog.FrameworkDialogs;
using lannevik.Framework;
using static lannevik.Framework.Language;
using lannevik.Threads;
using lannevik.Types;
using lannevik.Universal;

namespace lannevik.Dialog {
	using Text = lannevik.Types.Text;
	public class ProgressDialog : NonModalForm, lannevik.Interface.IMinimalProgress {

		#region Properties

		private Func<double> progress_callback = null;
		private Text title = "";
		private Text label_text = "";
		private double percent_value = 0.0;

		#endregion Properties


		#region Create
		/// <summary>
		/// Builds the dialog on its own thread through NonModalForm.Create, with ProgressDialog:
		/// put in front of the name.
		/// </summary>
		public static ProgressDialog Create(string FormName = "") {
			return NonModalForm.Create<ProgressDialog>("ProgressDialog:" + FormName);
		}
		#endregion Create

		#region Constructors
		public ProgressDialog() {

			InitializeComponent();
			if (DesignMode) {
				return;
			}

			Scale(Setting.FontSize, true);
			okCancel.DetailsEnabled = Actuator.OkClickStyles.None;

			// The base ticker raises this every 500 ms to refresh the shown values.
			RefreshCallback += new EventHandler<TickerEventArgs>(RefreshShownValues);
		}
		#endregion Constructors

		new public void Show() {
			base.Show();
		}

		/// <summary>
		/// A callback that throws leaves the last percentage in place. Example: 37.5 gives the
		/// title "title - 37.5%" and a bar value of (int)(37.5 + 0.5) = 38. Values outside 0 to 100
		/// are clamped, so 120 shows a full bar while the title still reads 120.0%.
		/// </summary>
		private void RefreshShownValues(object sender, EventArgs e) {

			try {
				if (progress_callback != null) {
					percent_value = progress_callback();
				}
			} catch(Exception) {
			}

			used_title_text.Clear();
			used_title_text.Append(title, " - ", percent_value.ToString("0.0"), "%");

			label_Title.Text = used_title_text;
			label_Text.Text = label_text;
			int val = (int)(percent_value + 0.5);
			val = Numeric.MinMax(val, 0, 100);
			progressBar.Value = val;
		}
		Text used_title_text = new Text();

		public void SetTitle(Text TranslationPrefix, Text TextToTranslate) {
			title = ((Result<dynamic>)Translate.Get(TranslationPrefix, TextToTranslate)).Value;
		}

		/// <summary>
		/// Title and Text store copies, so later changes to the caller's Text object do not change
		/// the dialog.
		/// </summary>
		public Text Title {
			get { return title; }
			set { title = value.Clone(); }
		}

		/// <summary>
		/// Hides Form.Text: this is the label line under the title, not the window caption.
		/// </summary>
		public Text Text {

			get { return label_text; }
			set { label_text = value.Clone(); }
		}

		public double Percent {
			set { percent_value = value; }
		}

		/// <summary>
		/// Example: Done 3 of Total 8 gives 37.5; no clamping happens here.
		/// </summary>
		public void SetProgress(double Done, double Total) {

			percent_value = Done * 100.0 / Total;
		}

		public void SetProgress(int Done, int Total) {
			SetProgress((double)Done, (double)Total);
		}

		public void SetProgress(long Done, long Total) {
			SetProgress((double)Done, (double)Total);
		}

		public event EventHandler<ProgressDialog> ClickedCancel;
		public event EventHandler<ProgressDialog> ClickedOk;


		private void okCancel_Choosen(Actuator.OkCancelResults Result) {

			switch (Result) {
				case Actuator.OkCancelResults.Ok: ClickedOk?.Invoke(this, this); break;
				case Actuator.OkCancelResults.Cancel:

				okCancel.DetailsEnabled &= Actuator.OkClickStyles.Ok;   // Cancel can only be pressed once
				ClickedCancel?.Invoke(this, this); break;
			}
		}

		private void ProgressDialog_Shown(object sender, EventArgs e) {
			Activate();
		}

		public Actuator.OkClickStyles OkClickStyle { get => okCancel.Style; set { okCancel.Style = value; } }
		public Actuator.OkClickStyles DetailsEnabled { get => okCancel.DetailsEnabled; set { okCancel.DetailsEnabled = value; } }

		public Func<double> ProgressCallback { get => progress_callback; set => progress_callback = value; }

		#region Old API
		/// <summary>
		/// The old API starts with new ProgressDialog() and Init. Such an instance runs no thread of
		/// its own: Init makes a dialog through Create and the old calls are passed on to it.
		/// </summary>
		ProgressDialog created;
		Form owner;
		Delegates.VoidVoidDelegate cancel_callback;

		/// <summary>
		/// Forwards to the dialog made by Init, or to this instance when it was itself made by
		/// Create.
		/// </summary>
		ProgressDialog Target => created ?? this;

		public void Init(Form Owner, string Title, Delegates.DoubleVoidDelegate ProgressCallback) {
			// Only an instance made with new, which has no form thread, makes a dialog, and it
			// does so once; repeated Init calls just Reset it.
			if (created == null && CreatedFormThread == null) {
				created = Create();
				owner = Owner;
			}
			Reset(Title, ProgressCallback);
		}

		/// <summary>
		/// New title and callback, percentage back to 0.
		/// </summary>
		public void Reset(string Title, Delegates.DoubleVoidDelegate ProgressCallback) {
			Target.Title = Title;
			Target.Percent = 0;
			Target.ProgressCallback = ProgressCallback == null ? null : new Func<double>(ProgressCallback);
		}

		public void SetPercent(int Done, int Total) {
			Target.SetProgress(Done, Total);
		}

		/// <summary>
		/// Enables Cancel, which then runs Callback once; null removes the callback.
		/// </summary>
		public void SetCancelCallback(Delegates.VoidVoidDelegate Callback) {
			// The handler is added once and reads cancel_callback at the moment Cancel is clicked,
			// so later calls only swap the field.
			if (Callback != null && cancel_callback == null) {
				Target.ClickedCancel += (sender, dialog) => cancel_callback?.Invoke();
			}
			cancel_callback = Callback;
			if (Callback != null) {
				Target.DetailsEnabled |= Actuator.OkClickStyles.Cancel;
			}
		}

		/// <summary>
		/// Without a forwarded dialog, this is the base Show. Otherwise the forwarded dialog is
		/// shown, with the Init owner if one was given.
		/// </summary>
		new public void ShowDialog() {
			if (created == null) {
				base.ShowDialog();
			} else if (owner != null) {
				created.Show(owner);
			} else {
				created.Show();
			}
		}

		new public void Close() {
			if (created == null) {
				base.Close();
			} else {
				created.Close();
			}
		}
		#endregion Old API

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Components
		/// <summary> Erforderliche Designervariable.</summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label label_Title;
		private Actuator.OkCancel okCancel;
		private Actuator.ProgressBeam progressBar;
		private System.Windows.Forms.Label label_Text;

		private void InitializeComponent() {
			label_Title = new System.Windows.Forms.Label();
			progressBar = new Actuator.ProgressBeam();
			okCancel = new Actuator.OkCancel();
			label_Text = new System.Windows.Forms.Label();
			SuspendLayout();
			// 
			// label_Title
			// 
			label_Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			label_Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			label_Title.Location = new System.Drawing.Point(13, 8);
			label_Title.Name = "label_Title";
			label_Title.Size = new System.Drawing.Size(496, 20);
			label_Title.TabIndex = 0;
			label_Title.Text = ".";
			label_Title.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// progressBar
			// 
			progressBar.AlertColor = System.Drawing.Color.Red;
			progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			progressBar.Location = new System.Drawing.Point(12, 56);
			progressBar.Maximum = 100;
			progressBar.Minimum = 0;
			progressBar.Name = "progressBar";
			progressBar.ProgressColor = System.Drawing.Color.Lime;
			progressBar.Size = new System.Drawing.Size(497, 22);
			progressBar.SoftPainting = true;
			progressBar.TabIndex = 3;
			progressBar.TabStop = false;
			progressBar.Value = 0L;
			// 
			// okCancel
			// 
			okCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			okCancel.CloseFormOn = Actuator.OkClickStyles.None;
			okCancel.Cursor = System.Windows.Forms.Cursors.Default;
			okCancel.DetailsEnabled = Actuator.OkClickStyles.Cancel;
			okCancel.Location = new System.Drawing.Point(0, 85);
			okCancel.Name = "okCancel";
			okCancel.Size = new System.Drawing.Size(521, 26);
			okCancel.Style = Actuator.OkClickStyles.Cancel;
			okCancel.TabIndex = 2;
			okCancel.Choosen += new Actuator.OkCancelChoosen(okCancel_Choosen);
			// 
			// label_Text
			// 
			label_Text.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			label_Text.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			label_Text.Location = new System.Drawing.Point(12, 28);
			label_Text.Name = "label_Text";
			label_Text.Size = new System.Drawing.Size(496, 25);
			label_Text.TabIndex = 4;
			label_Text.Text = ".";
			label_Text.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ProgressDialog
			// 
			ClientSize = new System.Drawing.Size(521, 111);
			Controls.Add(label_Text);
			Controls.Add(progressBar);
			Controls.Add(okCancel);
			Controls.Add(label_Title);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			KeyPreview = true;
			Name = "ProgressDialog";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "";
			TopMost = true;
			Shown += new System.EventHandler(ProgressDialog_Shown);
			ResumeLayout(false);
		}
		#endregion

	}
}
