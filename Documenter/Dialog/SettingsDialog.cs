/*
 * Edits a Settings object split over ten panels, each picked from a side list and hosted in one
 * auto-dock panel. The Value setter hands each part of the given Settings to its panel, and the
 * getter assembles a new Settings from the panels' current values. Load disables the RTF panel and
 * calls ScalePrefix. Shown then applies language, font size and the saved position, and
 * FormClosing stores the position. OK and Cancel both close the form through the OkCancel control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
//
using Documenter.Structure;
using lannevik.Framework;
using lannevik.Generic.Structure;
using lannevik.Actuator;

namespace Documenter.Dialog
	{
	public class SettingsDialog : lannevik.Dialog.xForm
		{
		private IContainer components=null;
		private OptionsListbox SettingsListbox;
		private OkCancel okCancel;
		private Documenter.Actuator.OutputTypesActuator OutputControl;
		private Documenter.Actuator.AuthorDocumentActuator AuthorDokument;
		private Documenter.Actuator.WatermarkActuator Watermark;
		private Documenter.Actuator.LogoActuator Logo;
		private Documenter.Actuator.DynamicSettingsActuator DynamicSettings;
		private Documenter.Actuator.ChmSettingsActuator ChmSettings;
		private Documenter.Actuator.HtmlSettingsActuator HtmlSettings;
		private Documenter.Actuator.TexSettingsActuator TexSettings;
		private Label label_SettingsList;
		/// <summary>
		/// Parent of all ten settings panels; each SettingsListbox item points at one of them
		/// through ControlHandle.
		/// </summary>
		private AutoDockPanel autoDockPanel;
		private Documenter.Actuator.RtfSettingsActuator RtfSettings;
		private Documenter.Actuator.EpubSettingsActuator EpubSettings;

		public SettingsDialog()
			{
			InitializeComponent();
			}

		// -----
		private void SettingsDialogLoad(object sender, EventArgs e)
			{
			// Set before the Designtime check, so the RTF panel is disabled in the designer as
			// well.
			RtfSettings.Enabled=false;

			if(Setting.Designtime)
				return;

			ScalePrefix();
			}
		
		/// <summary>
		/// Language, font scaling and stored position run at Shown, after Load has already called
		/// ScalePrefix.
		/// </summary>
		private void SettingsDialog_Shown(object sender, EventArgs e)
			{
			if(Setting.Designtime)
				return;

			Language.Paint(this);
			Scale(Setting.FontSize);
			Persistence.FormPosRestore(this, Persistence.FormResizeMode.TOP);
			}

		/// <summary>
		/// Pairs with the restore in SettingsDialog_Shown, and runs on every close, whether through
		/// OK, Cancel or the window's close box.
		/// </summary>
		private void SettingsDialog_FormClosing(object sender, FormClosingEventArgs e)
			{
			Persistence.FormPosSave(this);
			}

		// -----
		private void OkCancel_Choosen(OkCancelResults Result)
			{
			switch(Result)
				{
				case OkCancelResults.OK:
				break;

				case OkCancelResults.CANCEL:
				break;
				}
			}

		// -----
		public Settings Value
			{
			get
				{
				// Built fresh from each panel's Value on every read; a field added to Settings
				// needs a line here and in the setter.
				Settings Result=new Settings();

				Result.Output=OutputControl.Value;
				Result.AuthorDocument=AuthorDokument.Value;
				Result.Watermark=Watermark.Value;
				Result.Logo=Logo.Value;
				Result.HtmlSettings=HtmlSettings.Value;
				Result.DynamicSettings=DynamicSettings.Value;
				Result.ChmSettings=ChmSettings.Value;
				Result.TexSettings=TexSettings.Value;
				// Read like the other panels even though Load disables this one, so the result
				// holds whatever value the RTF panel was last given.
				Result.RtfSettings=RtfSettings.Value;
				Result.EpubSettings=EpubSettings.Value;

				return Result;
				}

			set
				{
				Settings SourceSettings=value;
				value.CopyPublicValues(SourceSettings);

				// A null value throws once its fields are read; each field goes to the panel the
				// getter reads it from.
				OutputControl.Value=SourceSettings.Output;
				AuthorDokument.Value=SourceSettings.AuthorDocument;
				Watermark.Value=SourceSettings.Watermark;
				Logo.Value=SourceSettings.Logo;
				HtmlSettings.Value=SourceSettings.HtmlSettings;
				DynamicSettings.Value=SourceSettings.DynamicSettings;
				ChmSettings.Value=SourceSettings.ChmSettings;
				TexSettings.Value=SourceSettings.TexSettings;
				RtfSettings.Value=SourceSettings.RtfSettings;
				EpubSettings.Value=SourceSettings.EpubSettings;
				}
			}

		protected override void Dispose(bool disposing)
			{
			if(disposing && components!=null)
				components.Dispose();

			base.Dispose(disposing);
			}

		/// <summary>
		/// Every panel gets a default value object so none starts with a null Value; the Items.Add
		/// order sets the list order.
		/// </summary>
		private void InitializeComponent()
			{
			Documenter.Structure.Output outputValue=new Documenter.Structure.Output();
			Documenter.Structure.AuthorDocument authorDocumentValue=new Documenter.Structure.AuthorDocument();
			Documenter.Structure.Logo logoValue=new Documenter.Structure.Logo();
			Documenter.Structure.Watermark watermarkValue=new Documenter.Structure.Watermark();
			Documenter.Structure.HtmlSettings htmlSettingsValue=new Documenter.Structure.HtmlSettings();
			Documenter.Structure.DynamicSettings dynamicSettingsValue=new Documenter.Structure.DynamicSettings();
			Documenter.Structure.ChmSettings chmSettingsValue=new Documenter.Structure.ChmSettings();
			Documenter.Structure.TexSettings texSettingsValue=new Documenter.Structure.TexSettings();
			Documenter.Structure.RtfSettings rtfSettingsValue=new Documenter.Structure.RtfSettings();
			Documenter.Structure.EpubSettings epubSettingsValue=new Documenter.Structure.EpubSettings();
			OptionsListboxItem outputItem=new OptionsListboxItem();
			ComponentResourceManager resources=new ComponentResourceManager(typeof(SettingsDialog));
			OptionsListboxItem authorDocumentItem=new OptionsListboxItem();
			OptionsListboxItem logoItem=new OptionsListboxItem();
			OptionsListboxItem watermarkItem=new OptionsListboxItem();
			OptionsListboxItem htmlItem=new OptionsListboxItem();
			OptionsListboxItem dynamicItem=new OptionsListboxItem();
			OptionsListboxItem chmItem=new OptionsListboxItem();
			OptionsListboxItem texItem=new OptionsListboxItem();
			OptionsListboxItem rtfItem=new OptionsListboxItem();
			OptionsListboxItem epubItem=new OptionsListboxItem();
			this.OutputControl=new Documenter.Actuator.OutputTypesActuator();
			this.AuthorDokument=new Documenter.Actuator.AuthorDocumentActuator();
			this.Logo=new Documenter.Actuator.LogoActuator();
			this.Watermark=new Documenter.Actuator.WatermarkActuator();
			this.HtmlSettings=new Documenter.Actuator.HtmlSettingsActuator();
			this.DynamicSettings=new Documenter.Actuator.DynamicSettingsActuator();
			this.ChmSettings=new Documenter.Actuator.ChmSettingsActuator();
			this.TexSettings=new Documenter.Actuator.TexSettingsActuator();
			this.RtfSettings=new Documenter.Actuator.RtfSettingsActuator();
			this.EpubSettings=new Documenter.Actuator.EpubSettingsActuator();
			this.label_SettingsList=new Label();
			this.autoDockPanel=new AutoDockPanel();
			this.okCancel=new OkCancel();
			this.SettingsListbox=new OptionsListbox();
			this.autoDockPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// OutputControl
			//
			this.OutputControl.Location=new Point(188, 132);
			this.OutputControl.Name="OutputControl";
			this.OutputControl.Size=new Size(97, 26);
			this.OutputControl.TabIndex=2;
			this.OutputControl.Value=outputValue;
			//
			// AuthorDokument
			//
			this.AuthorDokument.Location=new Point(7, 61);
			this.AuthorDokument.Name="AuthorDokument";
			this.AuthorDokument.Size=new Size(138, 22);
			this.AuthorDokument.TabIndex=3;
			this.AuthorDokument.Value=authorDocumentValue;
			//
			// Logo
			//
			this.Logo.Location=new Point(3, 5);
			this.Logo.Name="Logo";
			this.Logo.Size=new Size(339, 78);
			this.Logo.TabIndex=4;
			this.Logo.Value=logoValue;
			//
			// Watermark
			//
			this.Watermark.Location=new Point(7, 89);
			this.Watermark.Name="Watermark";
			this.Watermark.Size=new Size(259, 28);
			this.Watermark.TabIndex=2;
			this.Watermark.Value=watermarkValue;
			//
			// HtmlSettings
			//
			this.HtmlSettings.Location=new Point(7, 252);
			this.HtmlSettings.Name="HtmlSettings";
			this.HtmlSettings.Size=new Size(136, 45);
			this.HtmlSettings.TabIndex=7;
			this.HtmlSettings.Value=htmlSettingsValue;
			//
			// DynamicSettings
			//
			this.DynamicSettings.Location=new Point(7, 123);
			this.DynamicSettings.Name="DynamicSettings";
			this.DynamicSettings.Size=new Size(151, 35);
			this.DynamicSettings.TabIndex=5;
			this.DynamicSettings.Value=dynamicSettingsValue;
			//
			// ChmSettings
			//
			this.ChmSettings.Location=new Point(7, 176);
			this.ChmSettings.Name="ChmSettings";
			this.ChmSettings.Size=new Size(119, 35);
			this.ChmSettings.TabIndex=6;
			this.ChmSettings.Value=chmSettingsValue;
			//
			// TexSettings
			//
			this.TexSettings.Location=new Point(258, 242);
			this.TexSettings.Name="TexSettings";
			this.TexSettings.Size=new Size(142, 36);
			this.TexSettings.TabIndex=8;
			this.TexSettings.Value=texSettingsValue;
			//
			// RtfSettings
			//
			this.RtfSettings.Location=new Point(240, 176);
			this.RtfSettings.Name="RtfSettings";
			this.RtfSettings.Size=new Size(175, 35);
			this.RtfSettings.TabIndex=9;
			this.RtfSettings.Value=rtfSettingsValue;
			//
			// EpubSettings
			//
			this.EpubSettings.Location=new Point(316, 78);
			this.EpubSettings.Name="EpubSettings";
			this.EpubSettings.Size=new Size(124, 50);
			this.EpubSettings.TabIndex=10;
			this.EpubSettings.Value=epubSettingsValue;
			//
			// label_SettingsList
			//
			this.label_SettingsList.AutoSize=true;
			this.label_SettingsList.Location=new Point(12, 12);
			this.label_SettingsList.Name="label_SettingsList";
			this.label_SettingsList.Size=new Size(70, 13);
			this.label_SettingsList.TabIndex=0;
			this.label_SettingsList.Text="Einstellun&gen";
			//
			// autoDockPanel
			//
			this.autoDockPanel.Anchor=AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.autoDockPanel.BackColor=SystemColors.Control;
			this.autoDockPanel.Controls.Add(this.EpubSettings);
			this.autoDockPanel.Controls.Add(this.RtfSettings);
			this.autoDockPanel.Controls.Add(this.Logo);
			this.autoDockPanel.Controls.Add(this.HtmlSettings);
			this.autoDockPanel.Controls.Add(this.ChmSettings);
			this.autoDockPanel.Controls.Add(this.TexSettings);
			this.autoDockPanel.Controls.Add(this.OutputControl);
			this.autoDockPanel.Controls.Add(this.DynamicSettings);
			this.autoDockPanel.Controls.Add(this.AuthorDokument);
			this.autoDockPanel.Controls.Add(this.Watermark);
			this.autoDockPanel.Location=new Point(175, 29);
			this.autoDockPanel.MinimumSize=new Size(100, 100);
			this.autoDockPanel.Name="autoDockPanel";
			this.autoDockPanel.Size=new Size(451, 385);
			this.autoDockPanel.TabIndex=2;
			//
			// okCancel
			//
			this.okCancel.CloseFormOn=OkClickStyles.OK | OkClickStyles.CANCEL;
			this.okCancel.DetailsEnabled=OkClickStyles.ALL;
			this.okCancel.Dock=DockStyle.Bottom;
			this.okCancel.Location=new Point(0, 432);
			this.okCancel.Name="okCancel";
			this.okCancel.Size=new Size(638, 29);
			this.okCancel.TabIndex=3;
			this.okCancel.Choosen+=new OkCancelChoosen(this.OkCancel_Choosen);
			//
			// SettingsListbox
			//
			this.SettingsListbox.Anchor=AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			outputItem.ControlHandle=this.OutputControl;
			outputItem.Image=(Bitmap)resources.GetObject("optionsListboxItem1.Image");
			outputItem.Name="OutputTypes";
			outputItem.Text="Ausgabe";
			authorDocumentItem.ControlHandle=this.AuthorDokument;
			authorDocumentItem.Image=(Bitmap)resources.GetObject("optionsListboxItem2.Image");
			authorDocumentItem.Name="AuthorDocument";
			authorDocumentItem.Text="Autor & Dokument";
			logoItem.ControlHandle=this.Logo;
			logoItem.Image=Documenter.Properties.Resources.diubicon;
			logoItem.Name="Logo";
			logoItem.Text="Logo";
			watermarkItem.ControlHandle=this.Watermark;
			watermarkItem.Image=(Bitmap)resources.GetObject("optionsListboxItem4.Image");
			watermarkItem.Name="Watermark";
			watermarkItem.Text="Wasserzeichen";
			htmlItem.ControlHandle=this.HtmlSettings;
			htmlItem.Image=Documenter.Properties.Resources.html;
			htmlItem.Name="HtmlSettings";
			htmlItem.Text="HTML";
			dynamicItem.ControlHandle=this.DynamicSettings;
			dynamicItem.Image=Documenter.Properties.Resources.html_valid;
			dynamicItem.Name="DynamicSettings";
			dynamicItem.Text="Dynamic HTML";
			chmItem.ControlHandle=this.ChmSettings;
			chmItem.Image=Documenter.Properties.Resources.help;
			chmItem.Name="ChmSettings";
			chmItem.Text="CHM";
			texItem.ControlHandle=this.TexSettings;
			texItem.Image=Documenter.Properties.Resources.text_tex;
			texItem.Name="TexSettings";
			texItem.Text="TeX";
			rtfItem.ControlHandle=this.RtfSettings;
			rtfItem.Image=Documenter.Properties.Resources.report_word;
			rtfItem.Name="RtfSettings";
			rtfItem.Text="Rtf";
			epubItem.ControlHandle=this.EpubSettings;
			epubItem.Image=Documenter.Properties.Resources.epub;
			epubItem.Name="EpubSettings";
			epubItem.Text="Epub";
			this.SettingsListbox.Items.Add(outputItem);
			this.SettingsListbox.Items.Add(authorDocumentItem);
			this.SettingsListbox.Items.Add(logoItem);
			this.SettingsListbox.Items.Add(watermarkItem);
			this.SettingsListbox.Items.Add(htmlItem);
			this.SettingsListbox.Items.Add(dynamicItem);
			this.SettingsListbox.Items.Add(chmItem);
			this.SettingsListbox.Items.Add(texItem);
			this.SettingsListbox.Items.Add(rtfItem);
			this.SettingsListbox.Items.Add(epubItem);
			this.SettingsListbox.Location=new Point(9, 29);
			this.SettingsListbox.Margin=new Padding(0);
			this.SettingsListbox.Name="SettingsListbox";
			this.SettingsListbox.SelectedPanel=null;
			this.SettingsListbox.Size=new Size(150, 385);
			this.SettingsListbox.TabIndex=1;
			//
			// SettingsDialog
			//
			this.ClientSize=new Size(638, 461);
			this.Controls.Add(this.autoDockPanel);
			this.Controls.Add(this.label_SettingsList);
			this.Controls.Add(this.okCancel);
			this.Controls.Add(this.SettingsListbox);
			this.FormBorderStyle=FormBorderStyle.FixedToolWindow;
			this.MinimumSize=new Size(654, 500);
			this.Name="SettingsDialog";
			this.StartPosition=FormStartPosition.CenterParent;
			this.Text="Einstellungen";
			this.FormClosing+=new FormClosingEventHandler(this.SettingsDialog_FormClosing);
			this.Load+=new EventHandler(this.SettingsDialogLoad);
			this.Shown+=new EventHandler(this.SettingsDialog_Shown);
			this.autoDockPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
