namespace lannevik.Actuator
{
  partial class TreeViewer
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose ();
      }
      base.Dispose (disposing);
    }

    private void InitializeComponent ()
    {
      this.treeView = new PatchedTreeView ();
      this.SuspendLayout ();
      // 
      // treeView
      // 
      this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.treeView.Location = new System.Drawing.Point (0, 0);
      this.treeView.Margin = new System.Windows.Forms.Padding (0);
      this.treeView.Name = "treeView";
      this.treeView.Size = new System.Drawing.Size (150, 150);
      this.treeView.TabIndex = 0;
      this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler (this.treeView_BeforeSelect);
      this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler (this.treeView_AfterSelect);
      // 
      // TreeViewer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add (this.treeView);
      this.Name = "TreeViewer";
      this.Load += new System.EventHandler (this.TreeViewer_Load);
      this.ResumeLayout (false);
    }

    private PatchedTreeView treeView;
  }
}
