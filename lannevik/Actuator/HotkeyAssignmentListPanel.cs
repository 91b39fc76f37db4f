/*
 * Shows one editable row per hotkey method and keeps a hotkey from being bound to more than one
 * row. Rows come either from the Load handler, which reads HotkeyMethodHandler.method_list and
 * HotkeysActive, or from the Value setter, and both add them inside a suspended layout of
 * verticalScrollPanel. When any row's ValueChanged fires, the same key is cleared on every other
 * row. The filter box hides rows whose method name does not match. Callers read back the results
 * through Value, ModifiedValues and IsModified.
 */
namespace lannevik.Actuator
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using Keyboard;
	using Framework;
	using Generics;
	using lannevik.Dialog;
	using Types;
	using static lannevik.Generics.FieldIdentifiers;

	public class HotkeyAssignmentListPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Nesting depth of Assignment_control_ValueChanged; a nonzero value means a pass over the
		/// rows is already running.
		/// </summary>
		private int EVE = 0;

		private System.ComponentModel.IContainer components = null;
		private VerticalScrollPanel verticalScrollPanel;
		private DesignTimeLabel designTimeLabel1;
		private System.Windows.Forms.Label label_Filter;
		private FilterTextBox filterTextBox_Filter;
		private System.Windows.Forms.Panel HotkeyAssingmentListPanel;

		public HotkeyAssignmentListPanel()
		{
			InitializeComponent();
			// The filter is wired only at run time, so the designer never runs FilterUpdate.
			if(!Setting.Designtime) filterTextBox_Filter.FilterUpdate += new FilterTextBox.FilterUpdateDelegate(FilterUpdate);
		}

		private void HotkeyAssignmentList_Load(object sender, EventArgs e)
		{
			if (Setting.Designtime) return;

			List<HotkeyAssignmentActuator> Items = new List<HotkeyAssignmentActuator>();

			// Only methods with a fixed binding get a row; each row shows the active assignment
			// for that method name or, when none exists, one bound to xKeys.None.
			foreach (KeyValuePair<string, HotkeyMethodHolder> method in HotkeyMethodHandler.method_list)
			{
				if(!method.Value.HasFixedBinding) continue;

				HotkeyAssignmentActuator HAA = new HotkeyAssignmentActuator();
				HAA.ValueChanged += new EventHandler(Assignment_control_ValueChanged);

				HotkeyMethodAssignment hma = HotkeysActive.Find(method.Key);
				if (hma != null)
				{
					HAA.Value = hma;
				}
				else
				{
					HAA.Value = new HotkeyMethodAssignment(method.Key, xKeys.None);
				}
				Items.Add(HAA);
			}

			// Rows are built first and then added inside one SuspendLayout/ResumeLayout pair,
			// during which Assignment_control_ValueChanged returns at once.
			verticalScrollPanel.SuspendLayout();
			foreach (HotkeyAssignmentActuator item in Items)
			{
				verticalScrollPanel.Add(item);
			}
			verticalScrollPanel.ResumeLayout();
		}

		private void Assignment_control_ValueChanged(object sender, EventArgs e)
		{
			if (EVE != 0 || verticalScrollPanel.IsSuspended) return;

			EVE++;

			foreach (HotkeyAssignmentActuator HAA in verticalScrollPanel.Items)
			{
				// Every other row holding the sender's hotkey is set to Keys.None, so assigning F5
				// to row B clears F5 from row A; that write can raise ValueChanged back into this
				// handler, which the EVE check stops.
				if (!ObjectTypes.Selfsame(HAA, sender) && HAA.Hotkey == (sender as HotkeyAssignmentActuator).Hotkey)
				{
					HAA.Hotkey = System.Windows.Forms.Keys.None;
				}
			}

			EVE--;
		}

		/// <summary>
		/// Orders two rows by MethodName, ascending; both casts expect each row's Value to be a
		/// HotkeyMethodAssignment.
		/// </summary>
		private int HotkeyFunktionAssignCompare(HotkeyAssignmentActuator Left, HotkeyAssignmentActuator Right)
		{
			return BasicComparers.StringAscending(((HotkeyMethodAssignment)Left.Value).MethodName, ((HotkeyMethodAssignment)Right.Value).MethodName);
		}


		private void FilterUpdate(List<Text> Values, FieldIdentifiers FieldIdentifiers)
		{
			Feedback.WaitCursor(true, null);

			verticalScrollPanel.SuspendLayout();
			foreach (HotkeyAssignmentActuator item in verticalScrollPanel.Items)
			{
				// Non-matching rows are hidden, not removed, so Value and ModifiedValues still
				// include them.
				if (Fields.MatchesAllFields((item.Value as HotkeyMethodAssignment).MethodName, Values, true))
				{
					item.Visible = true;
				}
				else
				{
					item.Visible = false;
				}
			}
			verticalScrollPanel.ResumeLayout();

			Feedback.WaitCursor(false, null);
		}

		public List<HotkeyMethodAssignment> Value
		{
			get
			{
				// One entry per row in panel order, hidden rows included; design time yields null
				// instead of a list.
				if (Setting.Designtime) return null;

				List<HotkeyMethodAssignment> values = new List<HotkeyMethodAssignment>();
				foreach (HotkeyAssignmentActuator item in verticalScrollPanel.Items) values.Add((HotkeyMethodAssignment)item.Value);
				return values;
			}
			set
			{
				// A null list is ignored; new rows are appended after any rows already in the
				// panel.
				if (Setting.Designtime || value == null) return;

				List<HotkeyAssignmentActuator> Items = new List<HotkeyAssignmentActuator>();

				foreach (HotkeyMethodAssignment mda in value)
				{
					HotkeyAssignmentActuator HAA = new HotkeyAssignmentActuator();
					HAA.ValueChanged += new EventHandler(Assignment_control_ValueChanged);
					HAA.Value = mda;
					Items.Add(HAA);
				}

				verticalScrollPanel.SuspendLayout();
				foreach (HotkeyAssignmentActuator item in Items)
				{
					verticalScrollPanel.Add(item);
				}
				verticalScrollPanel.ResumeLayout();
			}
		}

		public List<HotkeyMethodAssignment> ModifiedValues
		{
			get
			{
				List<HotkeyMethodAssignment> values = new List<HotkeyMethodAssignment>();
				foreach (HotkeyAssignmentActuator item in verticalScrollPanel.Items)
				{
					if (item.IsModified) values.Add((HotkeyMethodAssignment)item.Value);
				}
				return values;
			}
		}

		public bool IsModified
		{
			get
			{
				bool b = false;
				foreach (HotkeyAssignmentActuator item in verticalScrollPanel.Items)
				{
					// The |= visits every row without stopping early; an empty panel gives false.
					b |= item.IsModified;
				}
				return b;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Filter label and box share the top row; the scroll panel starts at y = 25 and is
		/// anchored on all four sides, so it takes the rest of the height.
		/// </summary>
		private void InitializeComponent()
		{
			this.label_Filter = new System.Windows.Forms.Label();
			this.HotkeyAssingmentListPanel = new System.Windows.Forms.Panel();
			this.verticalScrollPanel = new VerticalScrollPanel();
			this.filterTextBox_Filter = new FilterTextBox();
			this.designTimeLabel1 = new DesignTimeLabel();
			this.HotkeyAssingmentListPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label_Filter
			// 
			this.label_Filter.AutoSize = true;
			this.label_Filter.Location = new System.Drawing.Point(0, 2);
			this.label_Filter.Name = "label_Filter";
			this.label_Filter.Size = new System.Drawing.Size(35, 13);
			this.label_Filter.TabIndex = 0;
			this.label_Filter.Text = "label1";
			// 
			// HotkeyAssingmentListPanel
			// 
			this.HotkeyAssingmentListPanel.Controls.Add(this.verticalScrollPanel);
			this.HotkeyAssingmentListPanel.Controls.Add(this.designTimeLabel1);
			this.HotkeyAssingmentListPanel.Controls.Add(this.label_Filter);
			this.HotkeyAssingmentListPanel.Controls.Add(this.filterTextBox_Filter);
			this.HotkeyAssingmentListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HotkeyAssingmentListPanel.Location = new System.Drawing.Point(0, 0);
			this.HotkeyAssingmentListPanel.Name = "HotkeyAssingmentListPanel";
			this.HotkeyAssingmentListPanel.Size = new System.Drawing.Size(668, 341);
			this.HotkeyAssingmentListPanel.TabIndex = 4;
			// 
			// verticalScrollPanel
			// 
			this.verticalScrollPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.verticalScrollPanel.Location = new System.Drawing.Point(0, 25);
			this.verticalScrollPanel.Name = "verticalScrollPanel";
			this.verticalScrollPanel.Size = new System.Drawing.Size(668, 316);
			this.verticalScrollPanel.TabIndex = 2;
			// 
			// filterTextBox_Filter
			// 
			this.filterTextBox_Filter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.filterTextBox_Filter.Location = new System.Drawing.Point(41, 0);
			this.filterTextBox_Filter.Name = "filterTextBox_Filter";
			this.filterTextBox_Filter.Size = new System.Drawing.Size(627, 19);
			this.filterTextBox_Filter.TabIndex = 1;
			// 
			// designTimeLabel1
			// 
			this.designTimeLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.designTimeLabel1.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.designTimeLabel1.ForeColor = System.Drawing.Color.Black;
			this.designTimeLabel1.Location = new System.Drawing.Point(44, 1);
			this.designTimeLabel1.Name = "designTimeLabel1";
			this.designTimeLabel1.Size = new System.Drawing.Size(39, 14);
			this.designTimeLabel1.TabIndex = 3;
			// 
			// HotkeyAssignmentListPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.HotkeyAssingmentListPanel);
			this.Name = "HotkeyAssignmentListPanel";
			this.Size = new System.Drawing.Size(668, 341);
			this.Load += new System.EventHandler(this.HotkeyAssignmentList_Load);
			this.HotkeyAssingmentListPanel.ResumeLayout(false);
			this.HotkeyAssingmentListPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
