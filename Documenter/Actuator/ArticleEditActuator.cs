/*
 * Edits one article node. It places the title, topic id and export controls it gets from
 * EditActuator in a header row and adds a text label and a spell-checked rich-text editor below
 * them. It reports Article as its item type.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
//
using lannevik.Dialog;
using Documenter.Structure.V1;
using lannevik.Generic.Structure;
using Documenter.Structure;
using System.Text;

namespace Documenter.Actuator
	{
	public class ArticleEditActuator : EditActuator
		{
		private IContainer components=null;
		private Label label_Text;
		public lannevik.Edit.Actuator.RichTextEditor Editor;

		public ArticleEditActuator()
			{
			InitializeComponent();
			}

		public void Paste()
			{
			// Paste reaches only the editor and only while it has focus; otherwise nothing
			// happens.
			if(Editor.Focused)
				{
				Editor.Paste();
				return;
				}
			}

		// -----
		public bool Focused
			{
			get
				{
				// True when the title, topic id or editor has focus; the export check box is not
				// counted.
				return textBox_Title.Focused ||
					textBox_TopicId.Focused ||
					Editor.Focused;
				}
			}

		// -----
		public override TextNodeTypes ItemType
			{
			get
				{
				return TextNodeTypes.Article;
				}
			}

		protected override void Dispose(bool disposing)
			{
			if(disposing && components!=null)
				components.Dispose();

			base.Dispose(disposing);
			}

		/// <summary>
		/// Each SetChildIndex(…, 0) call moves its control to the front, and the calls run in
		/// sequence, so Editor, set last, ends frontmost and label_TopicId furthest back of the
		/// six.
		/// </summary>
		private void InitializeComponent()
			{
			ComponentResourceManager resources=new ComponentResourceManager(typeof(ArticleEditActuator));
			Documenter.Structure.ChapterNodeData nodeData=new Documenter.Structure.ChapterNodeData();
			this.label_Text=new Label();
			this.Editor=new lannevik.Edit.Actuator.RichTextEditor();
			this.SuspendLayout();
			//
			// textBox_Title
			//
			this.textBox_Title.Location=new Point(3, 18);
			this.textBox_Title.Size=new Size(367, 20);
			//
			// textBox_TopicId
			//
			this.textBox_TopicId.Location=new Point(377, 18);
			this.textBox_TopicId.Text="8D030470";
			this.textBox_TopicId.Value="8D030470";
			//
			// checkBox_Export
			//
			this.checkBox_Export.Location=new Point(483, 18);
			//
			// label_TopicId
			//
			this.label_TopicId.Location=new Point(374, 2);
			//
			// label_Text
			//
			this.label_Text.AutoSize=true;
			this.label_Text.Location=new Point(6, 46);
			this.label_Text.Name="label_Text";
			this.label_Text.Size=new Size(28, 13);
			this.label_Text.TabIndex=9;
			this.label_Text.Text="T&ext";
			//
			// Editor
			//
			this.Editor.Anchor=AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Editor.CaretPosition=-1;
			this.Editor.DefaultFont=new Font("Arial", 14F);
			this.Editor.Location=new Point(3, 62);
			this.Editor.Name="Editor";
			this.Editor.Rtf=resources.GetString("Editor.Rtf");
			this.Editor.Size=new Size(554, 170);
			this.Editor.Spellchecker=true;
			this.Editor.TabIndex=10;
			this.Editor.Zoom=100;
			//
			// ArticleEditActuator
			//
			this.AutoScaleMode=AutoScaleMode.None;
			this.Controls.Add(this.Editor);
			this.Controls.Add(this.label_Text);
			this.Name="ArticleEditActuator";
			this.Size=new Size(560, 235);
			this.Value=nodeData;
			this.Controls.SetChildIndex(this.label_TopicId, 0);
			this.Controls.SetChildIndex(this.checkBox_Export, 0);
			this.Controls.SetChildIndex(this.textBox_Title, 0);
			this.Controls.SetChildIndex(this.textBox_TopicId, 0);
			this.Controls.SetChildIndex(this.label_Text, 0);
			this.Controls.SetChildIndex(this.Editor, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
