/*
 * Lists hotkey-to-action assignments as one row control each inside a vertical scroll panel, with
 * a filter box above and an add button. On load it builds a row for each method in
 * HotkeyMethodHandler.method_list that has a fixed binding, seeded from the active assignment or
 * with no key. Every row's ValueChanged goes to one handler that clears the same hotkey from every
 * other row, so a key stays on at most one row. Value reads and appends whole lists of
 * assignments, ModifiedValues and IsModified report rows flagged as modified, and filtering only
 * toggles row visibility.
 */
namespace lannevik.Actuator
{
    using lannevik.Dialog;
    using lannevik.Framework;
    using lannevik.Generics;
    using lannevik.Interface;
    using lannevik.Keyboard;
    using lannevik.Properties;
    using lannevik.Types;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class HotkeyActionAssignmentListPanel : UserControl, ValueInterface
    {
        /// <summary>
        /// Nonzero while the duplicate-clearing loop runs, so ValueChanged events raised by rows it
        /// changes return at once instead of recursing.
        /// </summary>
        private int EVE   = 0;                              // External Value Event count
        private int eve   = 0;                              // event counter

        private IContainer components;

        private VerticalScrollPanel verticalScrollPanel;
        private DesignTimeLabel designTimeLabel1;
        private Label label_Filter;
        private FilterTextBox filterTextBox_Filter;
        private Panel HotkeyAssingmentListPanel;
        private IconButton iconButton_New;

        public HotkeyActionAssignmentListPanel()
        {
            InitializeComponent();

            // When the designer hosts the control, the filter event is not wired.
            if (Setting.Designtime)
                return;

            filterTextBox_Filter.FilterUpdate += new FilterTextBox.FilterUpdateDelegate(this.FilterUpdate);
        }

        private void HotkeyAssignmentList_Load(object sender, EventArgs e)
        {
            if (Setting.Designtime)
                return;

            HotkeyMethodAssignment Assignment;
            HotkeyActionAssignmentActuator Assignement_control;
            List < HotkeyActionAssignmentActuator > Controls = new List<HotkeyActionAssignmentActuator>();

            // Only methods with HasFixedBinding get a row. Rows are gathered in a list first so
            // the panel's layout can be suspended once for all additions.
            foreach (var method in HotkeyMethodHandler.method_list)
            {
                if (method.Value.HasFixedBinding)
                {
                    Assignement_control = new HotkeyActionAssignmentActuator();
                    Assignement_control.ValueChanged += Assignment_control_ValueChanged;

                    // A method with no active assignment still gets a row, bound to xKeys.None.
                    Assignment = HotkeysActive.Find(method.Key);
                    if (Assignment != null)
                    {
                        Assignement_control.Value = Assignment;
                    }
                    else
                    {
                        Assignement_control.Value = new HotkeyMethodAssignment(method.Key, xKeys.None);
                    }
                    Controls.Add(Assignement_control);
                }
            }

            verticalScrollPanel.SuspendLayout();
            foreach (var control in Controls)
            {
                verticalScrollPanel.Add(control);
            }
            verticalScrollPanel.ResumeLayout();
        }

        private void Assignment_control_ValueChanged(object sender, EventArgs e)
        {
            // Example: rows A=F5 and B=F6; setting B to F5 sets A to None, and any ValueChanged
            // that A raises meanwhile finds EVE at 1 and returns.
            if (EVE != 0 || verticalScrollPanel.IsSuspended)                // look for external events, leave if suspended, eg new value build pending
                return;

            EVE++;

            foreach (HotkeyActionAssignmentActuator control in verticalScrollPanel.Items)
            {
                // The sender itself is skipped. Every other row, hidden or visible, that holds the
                // sender's hotkey is set to None.
                if (!ObjectTypes.Selfsame(control, sender))
                {
                    if (control.Hotkey == (sender as HotkeyActionAssignmentActuator).Hotkey)
                    {
                        control.Hotkey = xKeys.None;
                    }
                }
            }

            EVE -= 1;
        }

        /// <summary>
        /// Sorter
        /// </summary>
        private Int32 HotkeyFunktionAssignCompare(HotkeyActionAssignmentActuator Left, HotkeyActionAssignmentActuator Right)
        {
            // Orders rows by the Name of their value, ascending. The casts require each row's
            // Value to be a HotkeyActionAssignment.
            return BasicComparers.StringAscending(((HotkeyActionAssignment)Left.Value).Name, ((HotkeyActionAssignment)Right.Value).Name);
        }

        /// <summary>
        /// A row stays visible only if its Name matches every filter text. Hidden rows remain
        /// in Items.
        /// </summary>
        private void FilterUpdate(List<Text> Values, FieldIdentifiers FieldIdentifiers)
        {
            Feedback.WaitCursor(true);

            // Layout is suspended while Visible flags change, so the panel lays out once at
            // ResumeLayout.
            verticalScrollPanel.SuspendLayout();
            foreach (HotkeyActionAssignmentActuator item in verticalScrollPanel.Items)
            {
                if (!Fields.MatchesAllFields((item.Value as HotkeyActionAssignment).Name, Values, true))
                    item.Visible = false;
                else
                    item.Visible = true;
            }
            verticalScrollPanel.ResumeLayout();

            Feedback.WaitCursor(false);
        }

        /// <summary>
        /// Returns rows whose IsModified is true, in panel order. Rows hidden by the filter are
        /// included.
        /// </summary>
        public List<HotkeyActionAssignment> ModifiedValues
        {
            get
            {
                List<HotkeyActionAssignment> hotkeyActionAssignments = new List<HotkeyActionAssignment>();

                foreach (HotkeyActionAssignmentActuator item in verticalScrollPanel.Items)
                {
                    if (item.IsModified)
                        hotkeyActionAssignments.Add((HotkeyActionAssignment)item.Value);
                }
                return hotkeyActionAssignments;
            }
        }

        /// <summary>
        /// True if any row reports modified. An empty panel gives false.
        /// </summary>
        public bool IsModified
        {
            get
            {
                bool r = false;
                foreach (HotkeyActionAssignmentActuator item in verticalScrollPanel.Items)
                {
                    r = r || item.IsModified;
                }
                return r;
            }
        }

        /// <summary>
        /// The new row gets no Value here. It is wired to the duplicate check, added at the end of
        /// the panel and scrolled into view.
        /// </summary>
        private void iconButton_New_Click(object sender, EventArgs e)
        {
            HotkeyActionAssignmentActuator ScriptActuator = new HotkeyActionAssignmentActuator();
            ScriptActuator.ValueChanged += Assignment_control_ValueChanged;
            verticalScrollPanel.Add(ScriptActuator);
            verticalScrollPanel.ScrollControlIntoView(ScriptActuator);
        }

        [Category("Action")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Forwards to ValueChanged subscribers with this control as sender, except at design time
        /// or while eve is nonzero.
        /// </summary>
        private void This_ValueChanged(object sender, EventArgs e)
        {
            if (Setting.Designtime || eve != 0)
                return;

            ValueChanged?.Invoke(this, e);
        }

        public dynamic Value
        {

            // Builds a new list holding every row's value, including hidden rows. At design time
            // it returns null.
            get
            {
                if (Setting.Designtime)
                    return null;

                List<HotkeyActionAssignment> r = new List<HotkeyActionAssignment>();
                foreach (HotkeyActionAssignmentActuator item in verticalScrollPanel.Items)
                {
                    r.Add((HotkeyActionAssignment)item.Value);
                }
                return r;
            }
            // A null value is ignored. Rows for the given items are appended after any rows
            // already present, such as those built on Load. Each row gets its Value before it is
            // added.
            set
            {
                if (Setting.Designtime || value == null)
                    return;

                List<HotkeyActionAssignmentActuator> controls = new List<HotkeyActionAssignmentActuator>();
                foreach (HotkeyActionAssignment item in value)
                {
                    // Rows are built before the panel is suspended and are added only after their
                    // Value is set.
                    HotkeyActionAssignmentActuator item_control = new HotkeyActionAssignmentActuator();
                    item_control.ValueChanged += new EventHandler(Assignment_control_ValueChanged);
                    item_control.Value = item;
                    controls.Add(item_control);
                }
                    
                verticalScrollPanel.SuspendLayout();
                foreach (var control in controls)
                {
                    verticalScrollPanel.Add(control);
                }
                verticalScrollPanel.ResumeLayout();
            }
        }

        /// <summary>
        /// Matches the list type that the Value getter returns.
        /// </summary>
        public Type ValueType { get { return typeof(List<HotkeyActionAssignment>); } }

        ///  <summary> 
        ///  Clean up any resources being used.
        ///  </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code generated by the Windows Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Filter = new System.Windows.Forms.Label();
            this.HotkeyAssingmentListPanel = new System.Windows.Forms.Panel();
            this.designTimeLabel1 = new lannevik.Actuator.DesignTimeLabel();
            this.iconButton_New = new lannevik.Actuator.IconButton();
            this.verticalScrollPanel = new lannevik.Actuator.VerticalScrollPanel();
            this.filterTextBox_Filter = new lannevik.Actuator.FilterTextBox();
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
            this.HotkeyAssingmentListPanel.Controls.Add(this.iconButton_New);
            this.HotkeyAssingmentListPanel.Controls.Add(this.verticalScrollPanel);
            this.HotkeyAssingmentListPanel.Controls.Add(this.label_Filter);
            this.HotkeyAssingmentListPanel.Controls.Add(this.filterTextBox_Filter);
            this.HotkeyAssingmentListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HotkeyAssingmentListPanel.Location = new System.Drawing.Point(0, 0);
            this.HotkeyAssingmentListPanel.Name = "HotkeyAssingmentListPanel";
            this.HotkeyAssingmentListPanel.Size = new System.Drawing.Size(668, 341);
            this.HotkeyAssingmentListPanel.TabIndex = 4;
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
            // iconButton_New
            // 
            this.iconButton_New.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.iconButton_New.FlatAppearance.BorderSize = 0;
            this.iconButton_New.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_New.Image = global::lannevik.Properties.Resources.add;
            this.iconButton_New.Location = new System.Drawing.Point(628, 2);
            this.iconButton_New.Name = "iconButton_New";
            this.iconButton_New.Size = new System.Drawing.Size(18, 18);
            this.iconButton_New.TabIndex = 4;
            this.iconButton_New.UseVisualStyleBackColor = true;
            this.iconButton_New.Click += iconButton_New_Click;
            // 
            // verticalScrollPanel
            // 
            this.verticalScrollPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.verticalScrollPanel.Location = new System.Drawing.Point(0, 25);
            this.verticalScrollPanel.Name = "verticalScrollPanel";
            this.verticalScrollPanel.Size = new System.Drawing.Size(668, 316);
            this.verticalScrollPanel.TabIndex = 2;
            // 
            // filterTextBox_Filter
            // 
            this.filterTextBox_Filter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTextBox_Filter.FieldIdentifiers = null;
            this.filterTextBox_Filter.Location = new System.Drawing.Point(41, 1);
            this.filterTextBox_Filter.Name = "filterTextBox_Filter";
            this.filterTextBox_Filter.Size = new System.Drawing.Size(581, 19);
            this.filterTextBox_Filter.TabIndex = 1;
            // 
            // HotkeyActionAssignmentListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.HotkeyAssingmentListPanel);
            this.Name = "HotkeyActionAssignmentListPanel";
            this.Size = new System.Drawing.Size(668, 341);
            this.Load += new System.EventHandler(this.HotkeyAssignmentList_Load);
            this.HotkeyAssingmentListPanel.ResumeLayout(false);
            this.HotkeyAssingmentListPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
