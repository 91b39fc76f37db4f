/*
 * Copies the title and topic-id boxes into the selected tree item's chapter data and relabels the
 * node. Vars.active_event blocks re-entry, so changes raised during an update are ignored.
 * InitializeComponent wires both boxes to that one handler and starts the panel with an empty
 * ChapterNodeData.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using lannevik.Interface;
using lannevik.Actuator;
using lannevik.Dialog;
using Documenter.Structure;

namespace Documenter.Actuator
{
    public class ChapterEditActuator : EditActuator
    {
        private void textBoxTitel_ValueChanged(object sender, EventArgs e)
        {
            if (Vars.active_event == true)
                return;

            TextTreeItem OneHookTag;
            lannevik.Actuator.lannevikTreeViewHook<TextTreeItem> CurrentNode = Vars.main_form.Tree.SelectedTreeItem<TextTreeItem>();

            if (CurrentNode == null)
                return;

            // Set only after a node is found, so an early return leaves the flag clear.
            Vars.active_event = true;

            OneHookTag = CurrentNode.HookTag;

            OneHookTag.ItemData.Title = textBox_Title.Text;
            OneHookTag.ItemData.TopicId = textBox_TopicId.Text;

            // The node label comes from the item's ToString, so it shows the new title.
            CurrentNode.Text = OneHookTag.ToString();

            Vars.main_form.Tree.UpdateSelectedItem<TextTreeItem>(CurrentNode);

            Vars.active_event = false;
        }

        private void InitializeComponent()
        {
            ChapterNodeData OneNode = new ChapterNodeData();

            this.SuspendLayout();

            textBox_TopicId.ValueChanged += new EventHandler(textBoxTitel_ValueChanged);
            textBox_Title.ValueChanged += new EventHandler(textBoxTitel_ValueChanged);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ChapterEditActuator";

            Value = OneNode;

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
