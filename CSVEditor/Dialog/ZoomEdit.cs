/*
 * Shows the grid's current cell in a resizable multiline text box and writes edits back to the
 * grid. Each time the form is shown or activated, it reloads the cell and restores the last caret
 * position and selection. Deactivating, closing or stepping to another cell first runs Store,
 * which copies the text into the Lines grid and the Data grid, but only when it changed. Init must
 * run before the form is shown, because every handler reads the grids through globals. The
 * ZoomEditor option is true while the form is active, and Store does nothing while it is false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lannevik;
using lannevik.Actuator;
using lannevik.Framework;

namespace CSVEditor.Dialog
{
	public class ZoomEdit : Form
	{
		private GlobalVars globals;
		private ToolStripMenuItem menue_item;

		private System.ComponentModel.IContainer components;
		private OkCancel okCancel;
		private TextBox textBox;
		private MenuStrip ZoomMenu;
		private ToolStripMenuItem MenuToggle;
		private ToolStripMenuItem MenuSave;
		private ToolStripMenuItem MenuGoOneUp;
		private ToolStripMenuItem MenuGoOneDown;
		private ToolStripMenuItem MenuGoOneLeft;
		private ToolStripMenuItem MenuGoOneRight;

		public ZoomEdit()
		{
			InitializeComponent();
		}

		Main caller;
		public void Init(Main Caller, GlobalVars Globals, ToolStripMenuItem MenueItem)
		{
		    caller = Caller;
			globals = Globals;
			menue_item = MenueItem;

			textBox.Font = globals.font;
		}

		/// <summary>
		/// Only Cancel is handled; closing raises FormClosing, which still stores the text.
		/// </summary>
		void okCancel_Choosen(OkCancelResults Result)
		{
			switch (Result)
			{
			case OkCancelResults.Cancel:
				Close();
				break;
			}
		}

		/// <summary>
		/// Store has to run before ZoomEditor is cleared, since Store returns early once that flag
		/// is false.
		/// </summary>
		void ZoomEdit_FormClosing(object sender, FormClosingEventArgs e)
		{
		    Store();
			lannevik.Framework.Persistence.FormPosSave(this, false);
			menue_item.Checked = false;
			globals.Options.ZoomEditor = false;
		}

		void ZoomEdit_Shown(object sender, EventArgs e)
		{
			lannevik.Framework.Persistence.FormPosRestore(this, true);
			Icon = Credits.Icon;
			lannevik.Framework.Language.Paint(this);

			int row = globals.Lines.GetCurrentRowIndex();
			int col = globals.Lines.GetCurrentColumnIndex();
			textBox.Text = globals.Lines.GetCell( row, col );
			textBox.Focus();
			globals.Options.ZoomEditor = true;
			
			//restore last position and selection
			textBox.SelectionLength = last_selection_length;
			textBox.SelectionStart = last_position;
		}

		string text;

		void textBox_TextChanged(object sender, EventArgs e)
		{
		    text = textBox.Text;
		}
		
		public void SetText( string Text )
		{
			textBox.Text = Text;
			//restore last position and selection
			textBox.SelectionLength = last_selection_length;
			textBox.SelectionStart = last_position;
		}

		/// <summary>
		/// Ending both grids' edits first lets GetCell return any value still being typed in the
		/// grid rather than the old one.
		/// </summary>
		void ZoomEdit_Activated(object sender, EventArgs e)
		{
			globals.Lines.DGV.EndEdit();
			globals.Data.DGV.EndEdit();

			int row = globals.Lines.GetCurrentRowIndex();
			int col = globals.Lines.GetCurrentColumnIndex();
			textBox.Text = globals.Lines.GetCell( row, col );
			globals.Options.ZoomEditor = true;
			
			//restore last position and selection
			textBox.SelectionLength = last_selection_length;
			textBox.SelectionStart = last_position;
		}

		/// <summary>
		/// Losing focus, for example to the main window via the toggle item, commits the edit here.
		/// </summary>
		void ZoomEdit_Deactivate(object sender, EventArgs e)
		{
			Store();
		}
		
		int last_position;
		int last_selection_length;
		/// <summary>
		/// Writes to the current row and column in Lines, and to column col, row 0 in Data. If the
		/// cell already equals text, nothing is written. The caret and selection are saved even
		/// then.
		/// </summary>
		public void Store()
		{
			if (!globals.Options.ZoomEditor) return;

			last_position = textBox.SelectionStart;
			last_selection_length = textBox.SelectionLength;

			int row = globals.Lines.GetCurrentRowIndex();
			int col = globals.Lines.GetCurrentColumnIndex();

			string cell = globals.Lines.GetCell( row, col );
			//nur speichern, wenn sich auch was veraendert hat
			if (cell == text) return;
			globals.Lines.SetCell( row, col, text, false );
			globals.Data.SetCell( col, 0, text, false );
		}

		void MenuSave_Click(object sender, EventArgs e)
		{
		    caller.MenuFileSave_Click( sender, e );
		}
		void MenueToggle_Click(object sender, EventArgs e)
		{
			caller.Focus();
		}

		/// <summary>
		/// Only the text box takes the new font; the form's own controls keep theirs.
		/// </summary>
		public override Font Font {
			set {
				textBox.Font = value;
			}
		}

		/// <summary>
		/// Store runs before the step so the edit lands in the cell being left, not the one moved
		/// to.
		/// </summary>
		void toolStripGoOneUp_Click(object sender, EventArgs e)
		{
			Store();
			caller.MenuEditStepToPrevLine_Click(sender, e);
		}
		
		void toolStripGoOneDown_Click(object sender, EventArgs e)
		{
			Store();
			caller.MenuEditStepToNextLine_Click(sender, e);
		}
		
		void toolStripGoOneLeft_Click(object sender, EventArgs e)
		{
			Store();
			caller.MenuEditStepToPrevColumn_Click(sender, e);
		}
		
		void toolStripGoOneRight_Click(object sender, EventArgs e)
		{
			Store();
			caller.MenuEditStepToNextColumn_Click(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			if ( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.textBox = new System.Windows.Forms.TextBox();
			this.ZoomMenu = new System.Windows.Forms.MenuStrip();
			this.MenuSave = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuToggle = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuGoOneUp = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuGoOneDown = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuGoOneLeft = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuGoOneRight = new System.Windows.Forms.ToolStripMenuItem();
			this.okCancel = new lannevik.Actuator.OkCancel();
			this.ZoomMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.AcceptsReturn = true;
			this.textBox.AcceptsTab = true;
			this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox.Location = new System.Drawing.Point(10, 27);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(487, 204);
			this.textBox.TabIndex = 0;
			this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// ZoomMenu
			// 
			this.ZoomMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
						this.MenuSave,
						this.MenuToggle,
						this.MenuGoOneUp,
						this.MenuGoOneDown,
						this.MenuGoOneLeft,
						this.MenuGoOneRight});
			this.ZoomMenu.Location = new System.Drawing.Point(0, 0);
			this.ZoomMenu.Name = "Menu";
			this.ZoomMenu.ShowItemToolTips = true;
			this.ZoomMenu.Size = new System.Drawing.Size(509, 24);
			this.ZoomMenu.TabIndex = 1;
			this.ZoomMenu.Text = "Menue";
			// 
			// MenuSave
			// 
			this.MenuSave.AutoToolTip = true;
			this.MenuSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.MenuSave.Image = CSVEditor.Properties.Resources.disk;
			this.MenuSave.Name = "MenuSave";
			this.MenuSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.MenuSave.Size = new System.Drawing.Size(28, 20);
			this.MenuSave.Text = "Toggle";
			this.MenuSave.Click += new System.EventHandler(this.MenuSave_Click);
			// 
			// MenuToggle
			// 
			this.MenuToggle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.MenuToggle.Image = CSVEditor.Properties.Resources.page_white_code;
			this.MenuToggle.Name = "MenuToggle";
			this.MenuToggle.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift)
						| System.Windows.Forms.Keys.E)));
			this.MenuToggle.Size = new System.Drawing.Size(28, 20);
			this.MenuToggle.Text = "Toggle";
			this.MenuToggle.Click += new System.EventHandler(this.MenueToggle_Click);
			// 
			// MenuGoOneUp
			// 
			this.MenuGoOneUp.AutoToolTip = true;
			this.MenuGoOneUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.MenuGoOneUp.Image = CSVEditor.Properties.Resources.arrow_up;
			this.MenuGoOneUp.Name = "MenuGoOneUp";
			this.MenuGoOneUp.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Up)));
			this.MenuGoOneUp.Size = new System.Drawing.Size(28, 20);
			this.MenuGoOneUp.Text = "Toggle";
			this.MenuGoOneUp.Click += new System.EventHandler(this.toolStripGoOneUp_Click);
			// 
			// MenuGoOneDown
			// 
			this.MenuGoOneDown.AutoToolTip = true;
			this.MenuGoOneDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.MenuGoOneDown.Image = CSVEditor.Properties.Resources.arrow_down;
			this.MenuGoOneDown.Name = "MenuGoOneDown";
			this.MenuGoOneDown.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Down)));
			this.MenuGoOneDown.Size = new System.Drawing.Size(28, 20);
			this.MenuGoOneDown.Text = "Toggle";
			this.MenuGoOneDown.Click += new System.EventHandler(this.toolStripGoOneDown_Click);
			// 
			// MenuGoOneLeft
			// 
			this.MenuGoOneLeft.AutoToolTip = true;
			this.MenuGoOneLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.MenuGoOneLeft.Image = CSVEditor.Properties.Resources.arrow_left;
			this.MenuGoOneLeft.Name = "MenuGoOneLeft";
			this.MenuGoOneLeft.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Left)));
			this.MenuGoOneLeft.Size = new System.Drawing.Size(28, 20);
			this.MenuGoOneLeft.Text = "Toggle";
			this.MenuGoOneLeft.Click += new System.EventHandler(this.toolStripGoOneLeft_Click);
			// 
			// MenuGoOneRight
			// 
			this.MenuGoOneRight.AutoToolTip = true;
			this.MenuGoOneRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.MenuGoOneRight.Image = CSVEditor.Properties.Resources.arrow_right;
			this.MenuGoOneRight.Name = "MenuGoOneRight";
			this.MenuGoOneRight.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Right)));
			this.MenuGoOneRight.Size = new System.Drawing.Size(28, 20);
			this.MenuGoOneRight.Text = "Toggle";
			this.MenuGoOneRight.Click += new System.EventHandler(this.toolStripGoOneRight_Click);
			// 
			// okCancel
			// 
			this.okCancel.AccectReturn = false;
			this.okCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.okCancel.CloseForm = lannevik.Actuator.OkClickStyles.Cancel;
			this.okCancel.DetailsEnabled = lannevik.Actuator.OkClickStyles.All;
			this.okCancel.Location = new System.Drawing.Point(-2, 237);
			this.okCancel.Name = "okCancel";
			this.okCancel.Size = new System.Drawing.Size(509, 27);
			this.okCancel.Style = lannevik.Actuator.OkClickStyles.Cancel;
			this.okCancel.TabIndex = 0;
			this.okCancel.Choosen += new lannevik.Actuator.OkCancelChoosen(this.okCancel_Choosen);
			// 
			// ZoomEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(509, 262);
			this.Controls.Add(this.okCancel);
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.ZoomMenu);
			this.KeyPreview = true;
			this.MainMenuStrip = this.ZoomMenu;
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "ZoomEdit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit";
			this.Activated += new System.EventHandler(this.ZoomEdit_Activated);
			this.Deactivate += new System.EventHandler(this.ZoomEdit_Deactivate);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ZoomEdit_FormClosing);
			this.Shown += new System.EventHandler(this.ZoomEdit_Shown);
			this.ZoomMenu.ResumeLayout(false);
			this.ZoomMenu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
