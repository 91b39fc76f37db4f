/*
 * A chapter editor that ties a title box, a topic id box and an export tick box to the tree item
 * selected in the main form. Value moves data between the controls and a ChapterNodeData through
 * UniControls. The ValueChanged handlers instead write each edit straight into the selected item
 * found by GetData. The shared flag Vars.active_event guards these write-backs: GetData returns
 * null while the flag is set, so control changes raised during a handler's own tree refresh are
 * ignored.
 */
using System;
using System.Windows.Forms;

using lannevik.Structure;
using lannevik.Framework;
using lannevik.Generic;
using lannevik.Generic.Actuator;

using lannevik.Actuator;

using Documenter.Structure;

namespace Documenter.Actuator
{
    /// <summary>
    /// Kapitel
    /// </summary>
    public class EditActuator : BaseEditActuator
    {
        public EditActuator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Datentypen
        /// </summary>
        public override TextNodeTypes ItemType { get { return TextNodeTypes.Chapter; } }

        /// <summary>
        /// Inserts the text into whichever of the two edit boxes has focus, checking the title box
        /// first. If neither box is focused, the text is discarded.
        /// </summary>
        internal void Paste(string Text)
        {
            if (textBox_Title.Focused) {
                textBox_Title.Paste(Text);
                return;
            }

            if (textBox_TopicId.Focused) {
                textBox_TopicId.Paste(Text);
                return;
            }
        }

        /// <value>Daten</value>
        public ChapterNodeData Value
        {
			get {
				// Neues Objekt
				var nd = new ChapterNodeData();

				// Daten in das Objekt übertragen
				UniControls.Pop(this, nd);

				// Objekt zurückliefern
				return nd;
			}
            set
			{
				UniControls.Push(this, value);
			}
		}

        /// <summary>
        /// Returns the TextTreeItem behind the main form's selected tree node and passes that
        /// node's hook out for UpdateSelectedItem. It returns null when Vars.active_event is set,
        /// when there is no main form, or when no node is selected.
        /// </summary>
        TextTreeItem GetData(out lannevikTreeViewHook<TextTreeItem> Hook)
        {
			// Abbruch...
            if (Vars.active_event || Vars.main_form == null) {
                Hook = null;

                return null;
            }

            Hook = Vars.main_form.Tree.SelectedTreeItem<TextTreeItem>();

            if (Hook == null)
                return null;

            return Hook.HookTag;
        }

        void textBox_Title_ValueChanged(object sender, EventArgs e)
        {
			lannevikTreeViewHook<TextTreeItem> hook;

			var item = GetData(out hook);
            if (item == null)
                return;

            // The flag is set before the item and tree are updated so that any ValueChanged raised
            // by the refresh returns early in GetData. It must be cleared afterwards, or every
            // later edit is ignored.
            Vars.active_event = true;

            // Daten übereitnehmen
            item.ItemData.Title = textBox_Title.Text;

			// TreeView aktualisieren
			Vars.main_form.Tree.UpdateSelectedItem<TextTreeItem>(hook);

            Vars.active_event = false;
        }

		void textBox_TopicId_ValueChanged(object sender, EventArgs e)
        {
			lannevikTreeViewHook<TextTreeItem> hook;

            var item = GetData(out hook);
            if (item == null)
                return;

            Vars.active_event = true;

            // Daten übereitnehmen
            item.ItemData.TopicId = textBox_TopicId.Text;

			// TreeView aktualisieren
			Vars.main_form.Tree.UpdateSelectedItem<TextTreeItem>(hook);

            Vars.active_event = false;
        }

		void checkBox_Export_ValueChanged(object sender, EventArgs e)
        {
			lannevikTreeViewHook<TextTreeItem> hook;

			var item = GetData(out hook);
            if (item == null)
                return;

            // Unlike the title and id handlers, this one stores the export state without
            // refreshing the tree view.
            Vars.active_event = true;

            // Daten übereitnehmen
            item.ItemData.Export = checkBox_Export.Value;

            Vars.active_event = false;
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label_Title = new System.Windows.Forms.Label();
            this.label_TopicId = new System.Windows.Forms.Label();
            this.textBox_Title = new lannevik.Actuator.EditBox();
            this.textBox_TopicId = new lannevik.Actuator.EditBox();
            this.checkBox_Export = new lannevik.Actuator.TickBox();
            this.SuspendLayout();
            // 
            // label_Title
            // 
            this.label_Title.AutoSize = true;
            this.label_Title.Location = new System.Drawing.Point(1, 2);
            this.label_Title.Name = "label_Title";
            this.label_Title.Size = new System.Drawing.Size(27, 13);
            this.label_Title.TabIndex = 0;
            this.label_Title.Text = "Tite&l";
            // 
            // label_TopicId
            // 
            this.label_TopicId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_TopicId.AutoSize = true;
            this.label_TopicId.Location = new System.Drawing.Point(170, 3);
            this.label_TopicId.Name = "label_TopicId";
            this.label_TopicId.Size = new System.Drawing.Size(16, 13);
            this.label_TopicId.TabIndex = 2;
            this.label_TopicId.Text = "&Id";
            // 
            // textBox_Title
            // 
            this.textBox_Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Title.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_Title.Location = new System.Drawing.Point(4, 18);
            this.textBox_Title.Name = "textBox_Title";
            this.textBox_Title.Size = new System.Drawing.Size(163, 20);
            this.textBox_Title.TabIndex = 1;
            this.textBox_Title.Value = "";
            this.textBox_Title.ValueChanged += new System.EventHandler(this.textBox_Title_ValueChanged);
            // 
            // textBox_TopicId
            // 
            this.textBox_TopicId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_TopicId.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_TopicId.Location = new System.Drawing.Point(173, 18);
            this.textBox_TopicId.Name = "textBox_TopicId";
            this.textBox_TopicId.Size = new System.Drawing.Size(100, 20);
            this.textBox_TopicId.TabIndex = 3;
            this.textBox_TopicId.Value = "";
            this.textBox_TopicId.ValueChanged += new System.EventHandler(this.textBox_TopicId_ValueChanged);
            // 
            // checkBox_Export
            // 
            this.checkBox_Export.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_Export.Checked = true;
            this.checkBox_Export.Location = new System.Drawing.Point(279, 20);
            this.checkBox_Export.Name = "checkBox_Export";
            this.checkBox_Export.Size = new System.Drawing.Size(77, 17);
            this.checkBox_Export.TabIndex = 4;
            this.checkBox_Export.Text = "Export";
            this.checkBox_Export.TickImages = false;
            this.checkBox_Export.Value = ((lannevik.Actuator.TickStates)(lannevik.Actuator.TickStates.true_state));
            this.checkBox_Export.ValueChanged += new System.EventHandler(this.checkBox_Export_ValueChanged);
            // 
            // EditActuator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.checkBox_Export);
            this.Controls.Add(this.textBox_TopicId);
            this.Controls.Add(this.textBox_Title);
            this.Controls.Add(this.label_TopicId);
            this.Controls.Add(this.label_Title);
            this.Name = "EditActuator";
            this.Size = new System.Drawing.Size(359, 235);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_Title;
        /// <summary>
        /// These controls are public so that derived editors can reach them; CodeEditActuator moves
        /// them and checks them in its Focused property.
        /// </summary>
        public lannevik.Actuator.EditBox textBox_Title;
        public lannevik.Actuator.EditBox textBox_TopicId;
        public lannevik.Actuator.TickBox checkBox_Export;
        protected System.Windows.Forms.Label label_TopicId;

        #endregion
    }
}
