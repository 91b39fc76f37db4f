/*
 * A code-section editor that inherits the title, topic id and export controls from EditActuator,
 * moves them to suit a wider layout, and adds a rich text editor below them. ItemType reports
 * TextNodeTypes.Code.
 */
using System;
using System.Windows.Forms;

using Documenter.Structure;

namespace Documenter.Actuator
{
    /// <summary>
    /// Code-Abschnitt
    /// </summary>
    public class CodeEditActuator : EditActuator
	{
        public CodeEditActuator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focusfrage
        /// </summary>
        public bool Focused { get { return textBox_Title.Focused || textBox_TopicId.Focused || Editor.Focused; } }

        /// <summary>
        /// Datentyp
        /// </summary>
        public override TextNodeTypes ItemType { get { return TextNodeTypes.Code; } }

        /// <summary>
        /// Each time the control becomes visible, the editor's default font is reset to the fixed
        /// font from the output settings. This replaces the Arial font set during initialization,
        /// so a changed setting takes effect the next time the control is shown.
        /// </summary>
        private void CodeEditActuator_VisibleChanged(object sender, EventArgs e)
        {
            // Wenn sichtbar
            if (Visible) {
                // Font einstellen
                Editor.DefaultFont = Vars.settings.Output.FixedFont;
            }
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
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeEditActuator));
            Documenter.Structure.ChapterNodeData chapterNodeData1 = new Documenter.Structure.ChapterNodeData();
            this.label_Text = new System.Windows.Forms.Label();
            this.Editor = new lannevik.Edit.Actuator.RichTextEditor();
            this.SuspendLayout();
            // 
            // textBox_Title
            // 
            this.textBox_Title.Size = new System.Drawing.Size(367, 20);
            // 
            // textBox_TopicId
            // 
            this.textBox_TopicId.Location = new System.Drawing.Point(377, 18);
            this.textBox_TopicId.Text = "60CF17B088D7D7C5";
            this.textBox_TopicId.Value = "60CF17B088D7D7C5";
            // 
            // checkBox_Export
            // 
            this.checkBox_Export.Location = new System.Drawing.Point(483, 18);
            // 
            // label_TopicId
            // 
            this.label_TopicId.Location = new System.Drawing.Point(374, 2);
            // 
            // label_Text
            // 
            this.label_Text.AutoSize = true;
            this.label_Text.Location = new System.Drawing.Point(6, 46);
            this.label_Text.Name = "label_Text";
            this.label_Text.Size = new System.Drawing.Size(28, 13);
            this.label_Text.TabIndex = 10;
            this.label_Text.Text = "T&ext";
            // 
            // Editor
            // 
            this.Editor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Editor.CaretPosition = -1;
            this.Editor.DefaultFont = new System.Drawing.Font("Arial", 14F);
            this.Editor.Location = new System.Drawing.Point(3, 62);
            this.Editor.Name = "Editor";
            this.Editor.Rtf = resources.GetString("Editor.Rtf");
            this.Editor.Size = new System.Drawing.Size(557, 170);
            this.Editor.Spellchecker = true;
            this.Editor.TabIndex = 11;
            this.Editor.Zoom = 100;
            // 
            // CodeEditActuator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.Editor);
            this.Controls.Add(this.label_Text);
            this.Name = "CodeEditActuator";
            this.Size = new System.Drawing.Size(560, 235);
            this.Value = chapterNodeData1;
            this.VisibleChanged += new System.EventHandler(this.CodeEditActuator_VisibleChanged);
            this.Controls.SetChildIndex(this.label_TopicId, 0);
            this.Controls.SetChildIndex(this.checkBox_Export, 0);
            this.Controls.SetChildIndex(this.textBox_Title, 0);
            this.Controls.SetChildIndex(this.textBox_TopicId, 0);
            this.Controls.SetChildIndex(this.label_Text, 0);
            this.Controls.SetChildIndex(this.Editor, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_Text;
        public lannevik.Edit.Actuator.RichTextEditor Editor;
        #endregion

    }
}
