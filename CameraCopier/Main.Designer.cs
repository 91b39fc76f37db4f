namespace CameraCopier
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.statusBar1 = new lannevik.Actuator.StatusBar();
            this.label_SourcePath = new System.Windows.Forms.Label();
            this.label_TargetPath = new System.Windows.Forms.Label();
            this.folderSelection_SourcePath = new lannevik.Actuator.Dialog.FolderSelection();
            this.folderSelection_TargetPath = new lannevik.Actuator.Dialog.FolderSelection();
            this.button_Start = new System.Windows.Forms.Button();
            this.button_Stop = new System.Windows.Forms.Button();
            this.logList = new lannevik.Actuator.LogList();
            this.progressBeam = new lannevik.Actuator.ProgressBeam();
            this.MenuStrip = new lannevik.Actuator.MenuStrap();
            this.MenuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBar1
            // 
            this.statusBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBar1.Location = new System.Drawing.Point(0, 355);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(800, 25);
            this.statusBar1.TabIndex = 0;
            // 
            // label_SourcePath
            // 
            this.label_SourcePath.AutoSize = true;
            this.label_SourcePath.Location = new System.Drawing.Point(12, 29);
            this.label_SourcePath.Name = "label_SourcePath";
            this.label_SourcePath.Size = new System.Drawing.Size(40, 13);
            this.label_SourcePath.TabIndex = 1;
            this.label_SourcePath.Text = "Quelle:";
            // 
            // label_TargetPath
            // 
            this.label_TargetPath.AutoSize = true;
            this.label_TargetPath.Location = new System.Drawing.Point(12, 63);
            this.label_TargetPath.Name = "label_TargetPath";
            this.label_TargetPath.Size = new System.Drawing.Size(27, 13);
            this.label_TargetPath.TabIndex = 2;
            this.label_TargetPath.Text = "Ziel:";
            // 
            // folderSelection_SourcePath
            // 
            this.folderSelection_SourcePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderSelection_SourcePath.Location = new System.Drawing.Point(76, 27);
            this.folderSelection_SourcePath.Mode = lannevik.Dialog.FileFolderSelectionDialog.Modes.Open;
            this.folderSelection_SourcePath.Name = "folderSelection_SourcePath";
            this.folderSelection_SourcePath.Size = new System.Drawing.Size(712, 22);
            this.folderSelection_SourcePath.TabIndex = 3;
            this.folderSelection_SourcePath.TabsShown = lannevik.Actuator.FileFolderSelectionList.ListModes.PortableDevices;
            this.folderSelection_SourcePath.Value = "";
            this.folderSelection_SourcePath.ValueChanged += new System.EventHandler(this.folderSelection_SourcePath_ValueChanged);
            // 
            // folderSelection_TargetPath
            // 
            this.folderSelection_TargetPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderSelection_TargetPath.Location = new System.Drawing.Point(76, 61);
            this.folderSelection_TargetPath.Mode = lannevik.Dialog.FileFolderSelectionDialog.Modes.Save;
            this.folderSelection_TargetPath.Name = "folderSelection_TargetPath";
            this.folderSelection_TargetPath.Size = new System.Drawing.Size(712, 22);
            this.folderSelection_TargetPath.TabIndex = 4;
            this.folderSelection_TargetPath.TabsShown = lannevik.Actuator.FileFolderSelectionList.ListModes.Drives | lannevik.Actuator.FileFolderSelectionList.ListModes.SpecialFolders | lannevik.Actuator.FileFolderSelectionList.ListModes.History;
            this.folderSelection_TargetPath.Value = "";
            // 
            // button_Start
            // 
            this.button_Start.Location = new System.Drawing.Point(76, 89);
            this.button_Start.Name = "button_Start";
            this.button_Start.Size = new System.Drawing.Size(117, 23);
            this.button_Start.TabIndex = 5;
            this.button_Start.Text = "&Start";
            this.button_Start.UseVisualStyleBackColor = true;
            this.button_Start.Click += new System.EventHandler(this.button_Start_Click);
            // 
            // button_Stop
            // 
            this.button_Stop.Enabled = false;
            this.button_Stop.Location = new System.Drawing.Point(236, 89);
            this.button_Stop.Name = "button_Stop";
            this.button_Stop.Size = new System.Drawing.Size(117, 23);
            this.button_Stop.TabIndex = 6;
            this.button_Stop.Text = "S&topp";
            this.button_Stop.UseVisualStyleBackColor = true;
            this.button_Stop.Click += new System.EventHandler(this.button_Stop_Click);
            // 
            // logList
            // 
            this.logList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logList.FullRowSelect = true;
            this.logList.HideSelection = false;
            this.logList.LanguagePrefix = "LogList";
            this.logList.Location = new System.Drawing.Point(15, 117);
            this.logList.Name = "logList";
            this.logList.Selected = -1;
            this.logList.Size = new System.Drawing.Size(773, 202);
            this.logList.TabIndex = 7;
            this.logList.View = System.Windows.Forms.View.Details;
            // 
            // progressBeam
            // 
            this.progressBeam.AlertColor = System.Drawing.Color.Red;
            this.progressBeam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBeam.Location = new System.Drawing.Point(15, 327);
            this.progressBeam.Maximum = 100L;
            this.progressBeam.Minimum = 0L;
            this.progressBeam.Name = "progressBeam";
            this.progressBeam.ProgressColor = System.Drawing.Color.Lime;
            this.progressBeam.Size = new System.Drawing.Size(773, 22);
            this.progressBeam.TabIndex = 8;
            this.progressBeam.Text = "progressBeam1";
            this.progressBeam.Value = 0L;
            // 
            // MenuStrip
            // 
            this.MenuStrip.AutoSize = false;
            this.MenuStrip.ImageScalingSize = new System.Drawing.Size(14, 14);
            this.MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFile});
            this.MenuStrip.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip.Name = "MenuStrip";
            this.MenuStrip.Size = new System.Drawing.Size(800, 24);
            this.MenuStrip.TabIndex = 9;
            // 
            // MenuFile
            // 
            this.MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileExit});
            this.MenuFile.Name = "MenuFile";
            this.MenuFile.Size = new System.Drawing.Size(37, 20);
            this.MenuFile.Text = "File";
            // 
            // MenuFileExit
            // 
            this.MenuFileExit.Image = global::CameraCopier.Properties.Resources.on_off;
            this.MenuFileExit.Name = "MenuFileExit";
            this.MenuFileExit.Size = new System.Drawing.Size(180, 22);
            this.MenuFileExit.Text = "E&xit";
            this.MenuFileExit.Click += new System.EventHandler(this.MenuFileExit_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 380);
            this.Controls.Add(this.progressBeam);
            this.Controls.Add(this.logList);
            this.Controls.Add(this.button_Stop);
            this.Controls.Add(this.button_Start);
            this.Controls.Add(this.folderSelection_TargetPath);
            this.Controls.Add(this.folderSelection_SourcePath);
            this.Controls.Add(this.label_TargetPath);
            this.Controls.Add(this.label_SourcePath);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.MenuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MenuStrip;
            this.Name = "Main";
            this.Text = "CameraCopier";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.Shown += new System.EventHandler(this.Main_Shown);
            this.MenuStrip.ResumeLayout(false);
            this.MenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private lannevik.Actuator.StatusBar statusBar1;
        private System.Windows.Forms.Label label_SourcePath;
        private System.Windows.Forms.Label label_TargetPath;
        private lannevik.Actuator.Dialog.FolderSelection folderSelection_SourcePath;
        private lannevik.Actuator.Dialog.FolderSelection folderSelection_TargetPath;
        private System.Windows.Forms.Button button_Start;
        private System.Windows.Forms.Button button_Stop;
        private lannevik.Actuator.LogList logList;
        private lannevik.Actuator.ProgressBeam progressBeam;
        private lannevik.Actuator.MenuStrap MenuStrip;
        private System.Windows.Forms.ToolStripMenuItem MenuFile;
        private System.Windows.Forms.ToolStripMenuItem MenuFileExit;
    }
}
