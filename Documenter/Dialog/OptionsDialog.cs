/*
 * Edits an Options object through two panels, one for paths and one for common options, chosen
 * from a side list. Setting Value copies the given Options into a private instance and pushes its
 * ExePathes and CommonOptions parts into the panels. Reading Value pops the panel state back into
 * that same instance and returns it. Load applies language, font scaling and the saved window
 * position, and closing stores the position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
//
using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Generic.Actuator;
using lannevik.Generic.Structure;
//
using Documenter.Structure.V1;

namespace Documenter.Dialog
	{
	public class OptionsDialog : lannevik.Dialog.xForm
		{
		/// <summary>
		/// Holds the copy made by the Value setter. Every read of Value returns this one instance,
		/// refreshed with the latest panel state.
		/// </summary>
		private Documenter.Structure.Options options;

		private IContainer components=null;
		private OkCancel okCancel;
		private OptionsListbox optionsListbox;
		private Documenter.Actuator.Pathes ExePathes;
		private Documenter.Actuator.Common CommonOptions;

		public OptionsDialog()
			{
			InitializeComponent();
			}

		private void OptionsDialog_Load(object sender, EventArgs e)
			{
			// In the designer skip language, scaling and the stored window position.
			if(Setting.Designtime)
				return;

			Language.Paint(this);
			Scale(Setting.FontSize);
			Persistence.FormPosRestore(this);
			}

		private void OptionsDialog_FormClosing(object sender, FormClosingEventArgs e)
			{
			Persistence.FormPosSave(this);
			}

		public Documenter.Structure.Options Value
			{
			set
				{
				// Works on a new Options filled from value, then Push loads both panels from it.
				options=new Structure.Options();
				value.CopyPublicValues(options);
				options.ExePathes.Push(ExePathes);
				options.CommonOptions.Push(CommonOptions);
				}

			get
				{
				// Pop writes panel state back into that copy; read Value only after setting it,
				// since options is null before.
				options.CommonOptions.Pop(CommonOptions);
				options.ExePathes.Pop(ExePathes);
				return options;
				}
			}

		protected override void Dispose(bool disposing)
			{
			if(disposing && components!=null)
				components.Dispose();

			base.Dispose(disposing);
			}

		private void InitializeComponent()
			{
			OptionsListboxItem pathesItem=new OptionsListboxItem();
			OptionsListboxItem commonItem=new OptionsListboxItem();
			this.ExePathes=new Documenter.Actuator.Pathes();
			this.CommonOptions=new Documenter.Actuator.Common();
			this.okCancel=new OkCancel();
			this.optionsListbox=new OptionsListbox();
			this.SuspendLayout();
			//
			// ExePathes
			//
			this.ExePathes.Anchor=AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.ExePathes.Location=new Point(189, 27);
			this.ExePathes.Name="ExePathes";
			this.ExePathes.Size=new Size(391, 282);
			this.ExePathes.TabIndex=1;
			//
			// CommonOptions
			//
			this.CommonOptions.Location=new Point(189, 27);
			this.CommonOptions.Name="CommonOptions";
			this.CommonOptions.Size=new Size(391, 282);
			this.CommonOptions.TabIndex=100;
			//
			// okCancel
			//
			this.okCancel.CloseFormOn=OkClickStyles.OK | OkClickStyles.CANCEL;
			this.okCancel.DetailsEnabled=OkClickStyles.ALL;
			this.okCancel.Dock=DockStyle.Bottom;
			this.okCancel.Location=new Point(0, 322);
			this.okCancel.Name="okCancel";
			this.okCancel.Size=new Size(592, 26);
			this.okCancel.TabIndex=99;
			//
			// optionsListbox
			//
			this.optionsListbox.Anchor=AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			pathesItem.ControlHandle=this.ExePathes;
			pathesItem.Image=Documenter.Properties.Resources.folder_magnify;
			pathesItem.Name="ExePathes";
			pathesItem.Text="Pfade";
			commonItem.ControlHandle=this.CommonOptions;
			commonItem.Image=Documenter.Properties.Resources.wrench;
			commonItem.Name="Common";
			commonItem.Text="Allgemein";
			this.optionsListbox.Items.Add(pathesItem);
			this.optionsListbox.Items.Add(commonItem);
			this.optionsListbox.Location=new Point(12, 25);
			this.optionsListbox.Margin=new Padding(0);
			this.optionsListbox.Name="optionsListbox";
			this.optionsListbox.SelectedPanel=null;
			this.optionsListbox.Size=new Size(161, 284);
			this.optionsListbox.TabIndex=0;
			//
			// OptionsDialog
			//
			this.ClientSize=new Size(592, 348);
			this.Controls.Add(this.CommonOptions);
			this.Controls.Add(this.okCancel);
			this.Controls.Add(this.optionsListbox);
			this.Controls.Add(this.ExePathes);
			this.FormBorderStyle=FormBorderStyle.FixedToolWindow;
			this.Name="OptionsDialog";
			this.StartPosition=FormStartPosition.CenterParent;
			this.Text="Options";
			this.FormClosing+=new FormClosingEventHandler(this.OptionsDialog_FormClosing);
			this.Load+=new EventHandler(this.OptionsDialog_Load);
			this.ResumeLayout(false);
			}
		}
	}
