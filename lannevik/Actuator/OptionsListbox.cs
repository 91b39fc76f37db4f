/*
 * A navigation control that lists option panes as a tree and shows the pane of the selected node.
 * Each OptionsListboxItem can carry a ControlHandle. Selecting a node runs DisplayPanel, which
 * walks the whole item tree and leaves only the selected item's control visible. Tree nodes are
 * built from the Items collection on the first run-time paint, so items added before the control
 * is first drawn still appear, and a SelectedPanel name set before that paint is remembered and
 * applied then. Node text comes from the Language table, falling back to the parent form's key and
 * finally to the item's own Text.
 */
using lannevik.Framework;
using lannevik.Transform;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace lannevik.Actuator
{
    /// <summary>
    /// OptionsListbox main class - panes with tree
    /// </summary>
    [Serializable]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class OptionsListbox : UserControl
    {
        private IContainer components;
        private PatchedTreeView treeView;
        private OptionsListboxItemCollection root_items;
        private TreeNode selected_treenode;
        /// <summary>
        /// Name last requested through SelectedPanel, kept so the first paint can select it once
        /// nodes exist.
        /// </summary>
        private string selected_panelname;
        /// <summary>
        /// True until the first Paint. The tree is built only on that paint, so later changes to
        /// Items do not show unless Build is called again.
        /// </summary>
        private bool first_run;
        private Font original_font;

        /// <summary>
        /// OptionsListbox main class - panes with tree
        /// </summary>
        public OptionsListbox()
        {
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            InitializeComponent();
            // In the designer the collection is left to the Items getter, and the font stays
            // unchanged.
            if (Setting.Designtime)
            {
                return;
            }
            root_items = new OptionsListboxItemCollection(this);
            first_run = true;
            if (original_font == null)
            {
                original_font = Font;
                // Enlarges the font by 20 percent, so an 8.25 point font becomes 9.9 points.
                Font = new Font(original_font.FontFamily.Name, (float)(original_font.Size * 1.2));
            }
        }

        private void OptionsListbox_Paint(object sender, PaintEventArgs e)
        {
            if (Setting.Runtime)
            {
                if (first_run)
                {
                    // One new ImageList is shared by the whole recursive Build, so node image
                    // indexes count across all levels of the tree.
                    treeView.ImageList = new ImageList();

                    Build(root_items, treeView.Nodes, treeView.ImageList);

                    treeView.Focus();

                    if (treeView.Nodes.Count > 0)
                    {
                        if (selected_panelname == null)
                        {
                            // Selects the first root item. If that item is disabled it has no
                            // node, the lookup finds nothing, and no node is selected.
                            try
                            {
                                SelectedPanel = root_items[0].Name;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            SelectedPanel = selected_panelname;
                        }
                    }
                }
            }
            // Cleared after every paint in either mode, so the build runs at most once.
            first_run = false;
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (Setting.Runtime)
            {
                // Tag holds the item that Build attached, so the cast recovers the item behind the
                // selected node.
                DisplayPanel((OptionsListboxItem)e.Node.Tag, root_items);
            }
        }

        internal void Build(OptionsListboxItemCollection Items, TreeNodeCollection Nodes, ImageList Images)
        {
            // Clears the target first so that repeated builds do not duplicate nodes.
            Nodes.Clear();
            string text;
            TreeNode node;
            
            foreach (OptionsListboxItem item in Items)
            {


                // A disabled item gets no node, and neither do any of its sub-items.
                if (item.Enabled)
                {
                    Control control = this;
                    // Looks up the key "ControlName.ItemName". A result starting with '~' is
                    // treated as no translation, and the loop retries while climbing toward the
                    // top parent.
                    text = Language.Translate[control.Name + "." + item.Name];
                    while (text[0] == '~' && control.Parent != null)
                    {
                        text = Language.Translate[control.Name + "." + item.Name];
                        control = control.Parent;
                    }
                    if(text[0] == '~')
                    {
                        // Next tries the key under the parent form's name, then falls back to the
                        // item's own Text.
                        text = Language.Translate[this.ParentForm.Name + "." + item.Name];
                    }
                    if (text[0] =='~')
                    {
                        text = item.Text;
                    }

                    node = new TreeNode(text);
                    if (item.image != null)
                    {
                        Images.Images.Add(TransformBitmap.ToImage(item.image));
                        // Each image is appended, so its index is the new count minus one. The
                        // same index is used for the selected state.
                        node.ImageIndex = Images.Images.Count - 1;
                        node.SelectedImageIndex = node.ImageIndex;
                    }

                    node.Tag = item;
                    Nodes.Add(node);

                    if (item.Items.Count != 0)
                    {
                        // Children are built into this node's own collection, using the same image
                        // list.
                        Build(item.Items, node.Nodes, Images);
                    }
                }
            }
        }

        private void DisplayPanel(OptionsListboxItem SelectedItem, OptionsListboxItemCollection SubItems)
        {
            foreach (OptionsListboxItem item in SubItems)
            {
                if (item.ControlHandle != null)
                {
                    // Every item in the tree is visited, enabled or not. Only the control of the
                    // selected item stays visible, and it is brought to the front of its parent.
                    item.ControlHandle.Visible = SelectedItem == item;
                    if (item.ControlHandle.Visible)
                    {
                        item.ControlHandle.BringToFront();
                    }
                }

                DisplayPanel(SelectedItem, item.sub_items);
            }
        }

        /// <summary>
        /// The OptionsListboxItemCollection Items - Panes tree
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public OptionsListboxItemCollection Items
        {
            get
            {
                // Created on demand so that the designer, where the constructor skips creating it,
                // still gets a collection.
                if (root_items == null)
                {
                    root_items = new OptionsListboxItemCollection(this);
                }
                return (root_items);
            }
        }

        private TreeNode FindOptionsListboxItem(TreeNodeCollection Items, string Name)
        {
            TreeNode sub_item;
            foreach (TreeNode node in Items)
            {
                // Searches depth-first, checking a node before its children, and the first Name
                // match wins. With duplicate names, the earliest one in tree order is returned.
                if ((node.Tag as OptionsListboxItem).Name == Name)
                {
                    return (node);
                }
                else if ((sub_item = FindOptionsListboxItem(node.Nodes, Name)) != null)
                {
                    return (sub_item);
                }
            }

            return (null);
        }

        /// <summary>
        /// Selected pane
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public string SelectedPanel
        {
            get
            {
                // Reads the live tree selection. Returns null before the tree is built or when no
                // node is selected.
                selected_treenode = treeView.SelectedNode;
                if (selected_treenode == null)
                {
                    return (null);
                }

                return ((selected_treenode.Tag as OptionsListboxItem).Name);
            }
            set
            {
                // The name is stored even when no node matches yet, as happens before the first
                // paint. When a node is found, selecting it fires AfterSelect and so shows its
                // pane.
                selected_panelname = value;
                if ((selected_treenode = FindOptionsListboxItem(treeView.Nodes, selected_panelname)) != null)
                {
                    treeView.SelectedNode = selected_treenode;
                }
            }
        }

        /// <summary>
        /// Disposing
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
#pragma warning disable CS1591
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView = new lannevik.Actuator.PatchedTreeView();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Margin = new System.Windows.Forms.Padding(0);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(236, 284);
            this.treeView.TabIndex = 0;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // OptionsListbox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.treeView);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "OptionsListbox";
            this.Size = new System.Drawing.Size(236, 284);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OptionsListbox_Paint);
            this.ResumeLayout(false);

        }
#pragma warning restore CS1591
        #endregion

    }
}
