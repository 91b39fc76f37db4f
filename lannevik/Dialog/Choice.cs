/*
 * Shows a fixed-border dialog with a translated title, an explanation label, an optional group of
 * radio buttons and an OK/Cancel strip docked at the bottom. Callers create it, call one of the
 * Init overloads to fill and size it, show it modally and then read the selection through Result.
 * The static ShowDialog helpers bundle those steps. Init computes the form height from the label,
 * the radio box and the OK strip, so it has to run before the form is shown. The OK strip sets
 * DialogResult, which ends the modal loop.
 */
using lannevik.Actuator;
using static lannevik.Framework.Persistence;
using lannevik.Generics;
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace lannevik.Dialog
{
	/// <summary>
	/// User to chose a choice between two or more options
	/// </summary>
	public class Choice : xForm
	{
		public enum YesNo
		{
			Yes,
			No,
		}

		/// <summary>
		/// Buttons of the message form (no captions): OK alone, or OK and Cancel.
		/// </summary>
		public enum MsgBoxButtonModes
		{
			/// <summary>
			/// Each value equals its OkClickStyles counterpart, so the button-mode Init can cast it
			/// straight into the OK strip's Style.
			/// </summary>
			OK = OkClickStyles.Ok,
			OKCancel = OkClickStyles.OkCancel,
		}

		public enum WarnButtons
		{
			/// <summary>
			/// Mirrors MsgBoxButtonModes value for value, so the message helper can cast it across
			/// unchanged.
			/// </summary>
			OK = MsgBoxButtonModes.OK,
			OKCancel = MsgBoxButtonModes.OKCancel,
		}

		#region Fields
		private List<string> captions;
		private List<RadioButton> buttons;
		/// <summary>
		/// Set only by the generic Init, which sizes the form through its inner width and height.
		/// </summary>
		FormInfo fi;

		private System.ComponentModel.IContainer components = null;
		private lannevik.Actuator.OkCancel okCancel;
		private lannevik.Actuator.MultilineLabel multilineLabel;
		private lannevik.Actuator.RadioButtonBox radioButtonBox;
		#endregion Fields

		public Choice()
		{
			// TranslateCaptions forwards to the radio box, so it can only be set after the
			// controls exist.
			InitializeComponent();
			captions = new List<string>();
			Text = Framework.CreditsBase.Name;
			TranslateCaptions = true;
			Scale(Framework.Setting.FontSize);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void Choice_Load(object sender, EventArgs e)
		{
			buttons = new List<RadioButton>();
		}

		public bool TranslateCaptions
		{
			get
			{
				return radioButtonBox.TranslateCaptions;
			}
			set
			{
				radioButtonBox.TranslateCaptions = value;
			}
		}

		public void Init<EnumerationType>(string LanguagePrefix, string Title, string Explanation, string AdditionalInfos, EnumerationType DefaultChoice)
		{
			// Both the title and the explanation key get the prefix and a dot. AdditionalInfos is
			// appended untranslated.
			Init(LanguagePrefix+"."+Title,LanguagePrefix+"."+ Explanation,AdditionalInfos, DefaultChoice);
		}

		public void Init<EnumerationType>(string Titel, string Explanation, string AdditionalInfos, EnumerationType DefaultChoice)
		{
			fi = new FormInfo(this);
			Text = Framework.Language.Translate[Titel];
			radioButtonBox.Init<EnumerationType>("Choice.Select",DefaultChoice);

			// The radio box gets equal margins on both sides, for example Left 12 and Width 250
			// give an inner width of 274.
			fi.InnerWidth = 2 * radioButtonBox.Left + radioButtonBox.Width;

			if (Explanation.IsNotEmpty())
			{
				multilineLabel.Text = Framework.Language.Translate[Explanation] + AdditionalInfos;
			}
			else
			{
				// A zero height collapses the label, so the radio box moves up to the label's top.
				multilineLabel.Height = 0;
			}

			// With label Top 12, Height 19 and a font height of 13, the box lands at 12 + 19 + 6 =
			// 37, because of integer division.
			radioButtonBox.Top = multilineLabel.Top + multilineLabel.Height + (multilineLabel.Font.Height / 2);

			// The OK strip is docked at the bottom, so its height is added below the radio box.
			fi.InnerHeight = radioButtonBox.Top + radioButtonBox.Height + okCancel.Height;
		}

		public void Init(string Titel, string Explanation, int DefaultChoice, int Width)
		{
			// Passing no captions hides the radio box and leaves a plain message with the OK
			// strip.
			Init(Titel, Explanation, null, DefaultChoice, Width);
		}

		public void Init(string Titel, string Explanation, MsgBoxButtonModes Buttons, int Width)
		{
			Init(Titel, Explanation, null, 0, Width);
			// Set after the shared Init, so the chosen button mode overrides the designer's
			// default style.
			okCancel.Style = (OkClickStyles)Buttons;
		}

		public void Init(string Titel, string Explanation, string[] Captions, int DefaultChoice, int Width)
		{
			// Widths of 200 or less keep the designer width.
			if (Width > 200)
			{
				this.Width = Width;
			}
			Text = Framework.Language.Translate[Titel];
			if (Explanation.IsNotEmpty())
			{
				multilineLabel.Text = Framework.Language.Translate[Explanation];
			}
			else
			{
				multilineLabel.Height = 0;
			}

			if (Captions != null)
			{
				radioButtonBox.Init("Choice.Select", Captions.ToList(), DefaultChoice);
				radioButtonBox.Top = multilineLabel.Top + multilineLabel.Height + (multilineLabel.Font.Height / 2);
			}
			else
			{
				// The hidden box still takes part in the height sum below, adding 1 pixel under
				// the label.
				radioButtonBox.Height = 1;
				radioButtonBox.Top = multilineLabel.Top + multilineLabel.Height + (multilineLabel.Font.Height / 2);
				radioButtonBox.Visible = false;
			}

			// Calculation form inner width (of the form: the parameter Width may be 0)
			int inner = (this.Width - ClientRectangle.Width) / 2;

			// Calculation form inner height: the form's height less its client height and the
			// bottom border (under Mono the client's screen position lags behind the form's moves)
			int innerTitle = Height - ClientRectangle.Height - inner;

			// RadioButtonBox height + Rect from multilebelCaption to Form ClientCoords
			int multiFormTop = radioButtonBox.Top + radioButtonBox.Height;

			// Set the form (not AutoSize: Mono docks the OK strip at an AutoSize form's preferred
			// height, not at the height set here)
			Height = (inner * 2) + innerTitle + multiFormTop + okCancel.Height;
		}

		public int Result()
		{
			// Read this after the dialog has closed; it forwards to the radio box.
			return radioButtonBox.Result();
		}

		public EnumerationType Result<EnumerationType>()
		{
			return radioButtonBox.Result<EnumerationType>();
		}

		private void okCancel_Choosen(OkCancelResults Result)
		{
			switch (Result)
			{
				case OkCancelResults.Ok:
					DialogResult = DialogResult.OK;
					break;
				case OkCancelResults.Cancel:
					DialogResult = DialogResult.Cancel;
					break;
				// Any other result leaves DialogResult unset, so the form stays open.
				default:
					break;
			}
		}

		private void Choice_Shown(object sender, EventArgs e)
		{
			// Puts keyboard focus on the options and brings the form in front of other windows.
			radioButtonBox.Focus();
			Interaction.ForceForeground(this);
		}

		public static DialogResult ShowDialog(Form Parent, string TranslationPrefix, string Titel, string Text, int Width)
		{
			DialogResult ret;

			Choice choice = new Choice();
			// No captions and default 0, so the dialog shows only the message with OK and Cancel.
			// The returned DialogResult is the whole answer.
			choice.Init(TranslationPrefix + "." + Titel, TranslationPrefix + "." + Text, null, 0, Width.Major(300));

			// With a null parent the dialog is shown without an owner.
			if (Parent != null)
			{
				ret = (choice.ShowDialog(Parent));
			}
			else
			{
				ret = (choice.ShowDialog());
			}
			return ret;
		}

		/// <summary>
		/// A message with OK (or OK and Cancel) only.
		/// </summary>
		public static DialogResult ShowDialog(Form Parent, string TranslationPrefix, string Titel, string Text, WarnButtons Buttons)
		{
			Choice choice = new Choice();
			choice.Init(TranslationPrefix + "." + Titel, TranslationPrefix + "." + Text, (MsgBoxButtonModes)Buttons, 300);

			return Parent != null ? choice.ShowDialog(Parent) : choice.ShowDialog();
		}

		public static DialogResult ShowDialog(Form Parent, string TranslationPrefix, string Titel, string Text, string NoTranslation, int Width)
		{
			DialogResult ret;

			Choice choice = new Choice();
			choice.Init(TranslationPrefix + "." + Titel, TranslationPrefix + "." + Text, null, 0, Width.Major(300));
			// Appended after translation, so this part appears verbatim under the translated
			// explanation.
			choice.multilineLabel.Text += NoTranslation;

			if (Parent != null)
			{
				ret = (choice.ShowDialog(Parent));
			}
			else
			{
				ret = (choice.ShowDialog());
			}
			return ret;
		}

		public static DialogResult ShowDialog(Form Parent, string TranslationPrefix, string Titel, string Text,
					   string NoTranslation, string CaptionsTranslationPrefix, string[] Captions, out int Selection, int Width = 300)
		{
			int i;
			string[] CaptionsNew;
			// An empty caption prefix passes the captions through as keys. Otherwise, prefix
			// "Mode" with {"Fast","Safe"} gives {"Mode.Fast","Mode.Safe"}.
			if (CaptionsTranslationPrefix.IsNotEmpty())
			{
				CaptionsNew = new string[Captions.Length];
				for( i = 0; i < Captions.Length; i++)
				{
					CaptionsNew[i] = CaptionsTranslationPrefix+"."+Captions[i];
				}
			}
			else
			{
				CaptionsNew = Captions;
			}
			Choice choice = new Choice();
			choice.Init(TranslationPrefix + "." + Titel, TranslationPrefix + "." + Text, CaptionsNew, 0, Width.Major(300));
			choice.multilineLabel.Text += NoTranslation;

			DialogResult res;

			if (Parent != null)
			{
				res = (choice.ShowDialog(Parent));
			}
			else
			{
				res = (choice.ShowDialog());
			}

			// Read whether the user chose OK or Cancel. Callers should check the returned
			// DialogResult before using Selection.
			Selection = choice.Result();

			return res;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// AutoScaleMode is None and AutoSize is off, so sizing comes from the constructor's Scale
		/// call and from Init's height arithmetic.
		/// </summary>
		private void InitializeComponent()
		{
			this.radioButtonBox = new lannevik.Actuator.RadioButtonBox();
			this.multilineLabel = new lannevik.Actuator.MultilineLabel();
			this.okCancel = new lannevik.Actuator.OkCancel();
			this.SuspendLayout();
			// 
			// radioButtonBox
			// 
			this.radioButtonBox.AutoSize = true;
			this.radioButtonBox.Location = new System.Drawing.Point(12, 38);
			this.radioButtonBox.Name = "radioButtonBox";
			this.radioButtonBox.Size = new System.Drawing.Size(250, 38);
			this.radioButtonBox.TabIndex = 3;
			// 
			// multilineLabel
			// 
			this.multilineLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.multilineLabel.AutoSize = true;
			this.multilineLabel.Location = new System.Drawing.Point(12, 12);
			this.multilineLabel.Margin = new System.Windows.Forms.Padding(0);
			this.multilineLabel.Name = "multilineLabel";
			this.multilineLabel.Size = new System.Drawing.Size(250, 19);
			this.multilineLabel.TabIndex = 2;
			// 
			// okCancel
			// 
			this.okCancel.CloseFormOn = lannevik.Actuator.OkClickStyles.OkCancel;
			this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
			this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			((System.Windows.Forms.Control)this.okCancel).Location = new System.Drawing.Point(0, 78);
			this.okCancel.Name = "okCancel";
			this.okCancel.Size = new System.Drawing.Size(274, 32);
			this.okCancel.TabIndex = 1;
			this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
			// 
			// Choice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = false;
			this.ClientSize = new System.Drawing.Size(274, 110);
			this.Controls.Add(this.radioButtonBox);
			this.Controls.Add(this.multilineLabel);
			this.Controls.Add(this.okCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.Name = "Choice";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.Choice_Load);
			this.Shown += new System.EventHandler(this.Choice_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
