/*
 * A WinForms user control that wraps a PatchedTreeView and keeps typed items in it through hook
 * objects: each node's Tag holds a hook, and the hook's node field points back to that node.
 * FromTree builds nodes from nested item lists and AsTree reads them back, rebuilding each item's
 * Items from the node children. The Move methods reorder the selected node, and the control raises
 * its own BeforeSelect and AfterSelect events carrying node Tags. The eve counter is raised around
 * the control's own node changes so that the select handlers and SelectedTreeItem ignore them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using lannevik.Types;
using lannevik.Generics;
using lannevik.Framework;

namespace lannevik.Actuator
{
  [Serializable()]
  [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
  public partial class TreeViewer : UserControl
  {
    /// <summary>
    /// Nesting counter for the control's own changes. While it is nonzero, the select handlers
    /// return without raising events and SelectedTreeItem returns null.
    /// </summary>
    int eve = 0;
    /// <summary>
    /// Progress state for AsTree. The public overload resets these counters, and the private
    /// recursive overload advances done_nodes.
    /// </summary>
    int total_nodes = 0;
    int done_nodes  = 0;
    /// <summary>
    /// The recursive AsTree reports through this field, not through its own Progress parameter.
    /// </summary>
    MinimalProgressDelegate progress_callback = null;
    Font original_font = null;
    
    public TreeViewer ()
    {
      InitializeComponent ();

      // The ImageList must exist before ExtendedImageList wraps it, and Add stores hook images in
      // it by key.
      treeView.ImageList = new ImageList ();
      Images = new ExtendedImageList (treeView.ImageList);
    }

    private void TreeViewer_Load (object sender, EventArgs e)
    {
      // At design time the font is left as the designer set it.
      if (Setting.Designtime)
        return;

      // The null check makes the enlargement happen only once even if Load runs again, for example
      // 8.25 becomes 9.9.
      if (original_font == null)
      {
        original_font = Font;
        Font = new Font (original_font.FontFamily.Name, (float) (original_font.Size * 1.2));
      }
    }

    /// <summary>
    /// Node text comes from the item field named by TextFieldname, cast to string, and a null
    /// parent adds the node at the root. Unlike Add, Tag holds the item itself rather than a hook,
    /// and the return value is the node's index within its collection.
    /// </summary>
    public int AddSubItem <T> (TreeNode ParentNode, T Item)
    {
      TreeNode new_node = new TreeNode ();
      new_node.Tag = Item;
      new_node.Text = (string) Fields.GetFieldValue (Item, TextFieldname);

      if (ParentNode != null)
        return ParentNode.Nodes.Add (new_node);
      else
        return treeView.Nodes.Add (new_node);
    }

    public string TextFieldname { get; set; }

    /// <summary>
    /// With no anchor or a top-level anchor, the node goes into the root collection; otherwise it
    /// goes into the anchor's parent's collection. The collection is returned with the index so
    /// callers can pass both to Focus.
    /// </summary>
    public (TreeNodeCollection, int) Add <T> (lannevikTreeViewHook <T> Item, TreeNode InsertBeforeThisNode)
    {
      return InsertBeforeThisNode == null ? (treeView.Nodes, Add (treeView.Nodes, Item, InsertBeforeThisNode)) :

        InsertBeforeThisNode.Parent == null ? (treeView.Nodes, Add (treeView.Nodes, Item, InsertBeforeThisNode)) :
          (InsertBeforeThisNode.Parent.Nodes, Add (InsertBeforeThisNode.Parent.Nodes, Item, InsertBeforeThisNode));
    }
     
    /// <summary>
    /// An image is stored under the hook's key only once, and all nodes with that key share it. The
    /// hook's node link set here is what Remove and FromTree use later.
    /// </summary>
    public int Add <T> (TreeNodeCollection Nodes, lannevikTreeViewHook <T> Hook, TreeNode InsertBeforeThisNode)
    {
      eve++;

      int index;
      TreeNode new_node = new TreeNode (Hook.ToString ());

      if (Hook.ImageKey.IsNotEmpty ())
      {
        if (!treeView.ImageList.Images.ContainsKey (Hook.ImageKey))
          treeView.ImageList.Images.Add (Hook.ImageKey, Hook.Image);

        new_node.ImageKey = Hook.ImageKey;
        new_node.SelectedImageKey = Hook.ImageKey;
      }

      new_node.Tag = Hook;
      Hook.node = new_node;

      if (InsertBeforeThisNode != null)
      {
        // Inserting at the anchor's index puts the new node just before the anchor, and that index
        // is returned.
        index = Nodes.IndexOf (InsertBeforeThisNode);
        Nodes.Insert (index, new_node);
      }
      else
        index = Nodes.Add (new_node);

      eve--;

      return index;
    }

    public void Clear ()
    {
      treeView.Nodes.Clear ();
    }

    public void Remove <T> (lannevikTreeViewHook <T> Hook)
    {
      // Hook.node must have been set, normally by Add.
      Hook.node.Remove ();
    }

    public void Remove ()
    {
      TreeNode node = treeView.SelectedNode;
      if (node == null)
        return;

      node.Remove ();
    }

    /// <summary>
    /// This requires a selected node. When the item has an image it is added on every call, and an
    /// empty key makes the node key the image count as text, for example "3" after the third image.
    /// </summary>
    public void UpdateSelectedItem <T> (lannevikTreeViewHook <T> Item)
    {
      string image_key;
      TreeNode node = treeView.SelectedNode;

      if (Item.Image != null)
      {
        treeView.ImageList.Images.Add (Item.ImageKey, Item.Image);
        image_key = Item.ImageKey.IsEmpty () ? treeView.ImageList.Images.Count.ToString () : Item.ImageKey;

        node.ImageKey = image_key;
        node.SelectedImageKey = image_key;
      }

      node.Text = Item.ToString ();
      node.Tag = Item;
    }

    /// <summary>
    /// Counts nodes at every depth, for example one root with two children gives 3.
    /// </summary>
    public int CountNodes ()
    {
      int count = 0;
      foreach (TreeNode node in treeView.Nodes)
        count += CountNodes (node);

      return count;
    }

    int CountNodes (TreeNode Node)
    {
      int count = 1;

      foreach (TreeNode node in Node.Nodes)
        count += CountNodes (node);

      return count;
    }

    /// <summary>
    /// Runs once per tree node, because each node's child collection gets one call, so done_nodes
    /// ends equal to total_nodes. For example, root A with child B has calls on B's children and
    /// then A's children, and the counter goes 1, 2 with a total of 2.
    /// </summary>
    List <T> AsTree <T> (TreeNodeCollection SubNodes, MinimalProgressDelegate Progress) where T : lannevikTreeViewItemInterface <T>
    {
      List <T> result = new List <T> ();

      T item;

      foreach (TreeNode node in SubNodes)
      {
        item = (node.Tag as lannevikTreeViewHook <T>).HookTag;
        result.Add (item);

        item.Items = AsTree <T> (node.Nodes, Progress);
      }

      done_nodes++;

      progress_callback?.Invoke (done_nodes, total_nodes);

      return result;
    }

    /// <summary>
    /// The counters are reset and (0, total) is reported before the walk starts.
    /// </summary>
    public List <T> AsTree <T> (MinimalProgressDelegate Progress = null) where T : lannevikTreeViewItemInterface <T>
    {
      progress_callback = Progress;

      total_nodes = CountNodes ();
      done_nodes = 0;

      progress_callback?.Invoke (done_nodes, total_nodes);

      List <T> result = new List <T> ();

      T item;

      foreach (TreeNode node in treeView.Nodes)
      {
        item = (node.Tag as lannevikTreeViewHook <T>).HookTag;
        result.Add (item);

        item.Items = AsTree <T> (node.Nodes, Progress);
      }

      return result;
    }

    /// <summary>
    /// Converts only RootNode's children, not RootNode itself.
    /// </summary>
    public List <T> AsTree <T> (TreeNode RootNode) where T : lannevikTreeViewItemInterface <T>
    {
      List <T> result = new List <T> ();

      T item;

      foreach (TreeNode node in RootNode.Nodes)
      {
        item = (node.Tag as lannevikTreeViewHook <T>).HookTag;
        result.Add (item);

        item.Items = AsTree <T> (node.Nodes, null);
      }

      return result;
    }

    /// <summary>
    /// Adds each non-null item under Hook.node, then recurses into its Items. Only this level uses
    /// the anchor; deeper levels are appended. Items inserted in turn before the same anchor keep
    /// their order: A then B before X gives A, B, X.
    /// </summary>
    public void FromTree <T> (lannevikTreeViewHook <T> Hook, List <T> Items, TreeNode InsertBeforeThisNode) where T : lannevikTreeViewItemInterface <T>
    {
      if (Items == null)
        return;

      lannevikTreeViewHook <T> childhook;
      foreach (T item in Items)
        if (item != null)
        {
          childhook = item.ToHook ();
          Add (Hook.node.Nodes, childhook, InsertBeforeThisNode);
          FromTree (childhook, item.Items, null);
        }
    }

    /// <summary>
    /// Top-level items go through the Add overload that picks a collection from the anchor. Null
    /// lists and null entries are skipped.
    /// </summary>
    public void FromTree <T> (List <T> Items, TreeNode InsertBeforeThisNode) where T : lannevikTreeViewItemInterface <T>
    {
      if (Items == null)
        return;

      lannevikTreeViewHook <T> hook;

      foreach (T item in Items)
        if (item != null)
        {
          hook = item.ToHook ();
          Add (hook, InsertBeforeThisNode);
          FromTree (hook, item.Items, null);
        }
    }

    /// <summary>
    /// Places Item as a sibling of RootNode. With a null or top-level RootNode it goes to the root;
    /// otherwise it goes under the parent's hook. Insert puts it before RootNode, and otherwise it
    /// goes to the end of that level.
    /// </summary>
    public void FromTree <T> (TreeNode RootNode, T Item, bool Insert) where T : lannevikTreeViewItemInterface <T>
    {
      lannevikTreeViewHook <T> hook;

      List <T> l = new List <T> ();
      l.Add (Item);

      TreeNode parent = null;
      if (RootNode != null)
        parent = RootNode.Parent;

      if (parent == null)
      {
        if (Insert)
          FromTree (l, RootNode);
        else
          FromTree (l, null);
      }
      else
      {
        hook = (lannevikTreeViewHook <T>) parent.Tag;
        if (Insert)
          FromTree (hook, l, RootNode);
        else
          FromTree (hook, l, null);
      }
    }

    /// <summary>
    /// Index counts only top-level nodes, and an out-of-range index is ignored.
    /// </summary>
    public void Focus (int Index)
    {
      try
      {
        TreeNode node = treeView.Nodes [Index];
        node.TreeView.SelectedNode = node;
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Unlike Focus(int), an out-of-range index here is not caught.
    /// </summary>
    public void Focus (TreeNodeCollection Nodes, int Index)
    {
      TreeNode node = Nodes [Index];
      node.TreeView.SelectedNode = node;
    }

    public bool Focused
    {
      get { return treeView.Focused; }
    }

    /// <summary>
    /// Counts every descendant of the collection, giving the same total as CountNodes.
    /// </summary>
    int CountSubNode (TreeNodeCollection SubNodes)
    {
      int count = SubNodes.Count;
      foreach (TreeNode node in SubNodes)
        count += CountSubNode (node.Nodes);

      return count;
    }

    public int Count
    {
      get { return CountSubNode (treeView.Nodes); }
    }

    public void SelectFirstNode ()
    {
      try
      {
        treeView.SelectedNode = treeView.Nodes [0];
      }
      catch (Exception)
      {
      }
    }

    public TreeNode Selected
    {
      get { return treeView.SelectedNode; }
      set
      {
        try
        {
          treeView.SelectedNode = value;
        }
        catch (Exception)
        {
        }
      }
    }

    public object SelectedItem ()
    {
      if (treeView.SelectedNode == null)
        return null;

      return treeView.SelectedNode.Tag;
    }

    /// <summary>
    /// The cast throws if the selected node's Tag is not a hook of T.
    /// </summary>
    public T SelectedItem <T>()
    {
      if (treeView.SelectedNode == null)
        return default (T);

      lannevikTreeViewHook <T> hook = (lannevikTreeViewHook <T>) treeView.SelectedNode.Tag;

      return hook.HookTag;
    }

    /// <summary>
    /// Refreshes the hook's node link from the selected node before returning the hook.
    /// </summary>
    public lannevikTreeViewHook <T> SelectedTreeItem <T> ()
    {
      if (eve != 0)
        return null;

      TreeNode tn = treeView.SelectedNode;
      if (tn == null)
        return null;

      lannevikTreeViewHook <T> hook = (tn.Tag as lannevikTreeViewHook <T>);
      hook.node = tn;

      return hook;
    }

    /// <summary>
    /// prev comes before node, so prev's index is unchanged by the removal. For example, [A,B,C]
    /// with C selected: prev B has index 1, removing C leaves [A,B], and inserting at 1 gives
    /// [A,C,B].
    /// </summary>
    public void MoveUp ()
    {
      TreeNode node = treeView.SelectedNode;
      if (node == null)
        return;

      TreeNode prev = node.PrevNode;
      if (prev == null)
        return;

      TreeNode parent;
      TreeNodeCollection nodes;

      parent = node.Parent;
      if (parent != null)
        nodes = parent.Nodes;
      else
        nodes = treeView.Nodes;

      eve++;
      
      node.Remove ();
      nodes.Insert (prev.Index, node);
      treeView.SelectedNode = node;

      eve--;
    }

    /// <summary>
    /// Removing node shifts next down by one, so +1 puts node after it. For example, [A,B,C] with A
    /// selected: removal leaves [B,C] with B at 0, and inserting at 1 gives [B,A,C].
    /// </summary>
    public void MoveDown ()
    {
      TreeNode node = treeView.SelectedNode;
      if (node == null)
        return;

      TreeNode next = node.NextNode;
      if (next == null)
        return;

      TreeNode parent;
      TreeNodeCollection nodes;

      parent = node.Parent;
      if (parent != null)
        nodes = parent.Nodes;
      else
        nodes = treeView.Nodes;

      eve++;

      node.Remove ();
      nodes.Insert (next.Index + 1, node);
      treeView.SelectedNode = node;

      eve--;
    }

    /// <summary>
    /// The former parent's index is read before moving up a level. With Insert, node lands right
    /// after its former parent among the grandparent's children; otherwise it goes to the end of
    /// that level.
    /// </summary>
    public void MoveLeft (bool Insert)
    {
      int index;

      TreeNode node = treeView.SelectedNode;
      if (node == null)
        return;

      TreeNode parent = node.Parent;
      if (parent == null)
        return;

      index = parent.Index;
      parent = parent.Parent;

      TreeNodeCollection nodes;

      if (parent != null)
        nodes = parent.Nodes;
      else
        nodes = treeView.Nodes;

      eve++;

      node.Remove ();

      if (Insert && index >= 0)
        nodes.Insert (index + 1, node);
      else
        nodes.Add (node);

      treeView.SelectedNode = node;

      eve--;
    }

    /// <summary>
    /// The node becomes the last child of its previous sibling, so the first node of a level cannot
    /// move right.
    /// </summary>
    public void MoveRight ()
    {
      TreeNode node = treeView.SelectedNode;
      if (node == null)
        return;

      TreeNode prev_node = node.PrevNode;
      if (prev_node == null)
        return;

      eve++;

      node.Remove ();
      prev_node.Nodes.Add (node);
      treeView.SelectedNode = node;

      eve--;
    }

    /// <summary>
    /// eve is raised so that any selection change during expansion does not reach BeforeSelect or
    /// AfterSelect.
    /// </summary>
    public void Expand ()
    {
      TreeNode tn = treeView.SelectedNode;
      if (tn == null)
        return;

      eve++;

      tn.Expand ();

      eve--;
    }

    public void Collapse ()
    {
      TreeNode tn = treeView.SelectedNode;
      if (tn == null)
        return;

      eve++;

      tn.Collapse ();

      eve--;
    }

    /// <summary>
    /// Walks in preorder: first child, else next sibling, else climbs through parents to find their
    /// next sibling, and after the last node it wraps to the first root. With Focus, each ancestor
    /// passed while climbing is selected and collapsed.
    /// </summary>
    public TreeNode LoopNext (bool Focus = false)
    {
      TreeNode node = treeView.SelectedNode;
      if (node == null)
        return null;

      TreeNode parent, next;

      if (node.Nodes.Count > 0)
      {
        next = node.Nodes [0];

        if (Focus)
          treeView.SelectedNode = next;

        return next;
      }

      while (true)
      {
        next = node.NextNode;
        if (next != null)
        {
          if (Focus)
            treeView.SelectedNode = next;

          return next;
        }

        parent = node.Parent;
        if (parent == null)
        {
          // The tree holds at least the current node, so Nodes[0] exists here.
          next = treeView.Nodes [0];
          if (Focus && next != null)
          {
            treeView.SelectedNode = next;
            next.Collapse ();
          }

          return next;
        }

        node = parent;

        if (Focus)
        {
          treeView.SelectedNode = node;
          node.Collapse ();
        }
      }
    }

    /// <summary>
    /// Returns null on an empty tree instead of throwing.
    /// </summary>
    public TreeNode FirstNode
    {
      get
      {
        if (treeView.Nodes.Count == 0)
          return null;

        return treeView.Nodes [0];
      }
    }

    public delegate void BeforeSelectDelegate (object sender, lannevikTreeViewEventArgs ea);
    public event BeforeSelectDelegate BeforeSelect;

    /// <summary>
    /// Passes the Tag of the node being left, not e.Node, and raises nothing when no node is
    /// selected yet. Subscribers cannot cancel the change.
    /// </summary>
    void treeView_BeforeSelect (object sender, TreeViewCancelEventArgs e)
    {
      if (eve != 0)
        return;

      if (treeView.SelectedNode == null)
        return;

      if (BeforeSelect != null)
      {
        lannevikTreeViewEventArgs ea = new lannevikTreeViewEventArgs ();
        ea.lannevikTreeViewItem = treeView.SelectedNode.Tag;

        BeforeSelect (sender, ea);
      }
    }

    public delegate void AfterSelectDelegate (object sender, lannevikTreeViewEventArgs ea);
    public event AfterSelectDelegate AfterSelect;

    /// <summary>
    /// Passes the Tag of the newly selected node.
    /// </summary>
    void treeView_AfterSelect (object sender, TreeViewEventArgs e)
    {
      if (eve != 0)
        return;

      if (AfterSelect != null)
      {
        lannevikTreeViewEventArgs ea = new lannevikTreeViewEventArgs ();
        ea.lannevikTreeViewItem = treeView.SelectedNode.Tag;

        AfterSelect (sender, ea);
      }
    }

    [DefaultValue (typeof(ExtendedImageList))]
    public ExtendedImageList Images { get; set; }
  }

  /// <summary>
  /// Carries a node Tag, which is a hook for nodes added through Add or FromTree.
  /// </summary>
  public class lannevikTreeViewEventArgs
  {
    public object lannevikTreeViewItem;
  }
}
