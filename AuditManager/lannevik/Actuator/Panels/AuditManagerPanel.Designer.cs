namespace lannevik.Actuator.Panels
{
    using Text = lannevik.Types.Text;
    using System;
    using System.Windows.Forms;
    using lannevik.Dialog;
    using lannevik.IO;
    using lannevik.IO.Http;
    using lannevik.Generics.Sort;
    using lannevik.Threads;
    using lannevik.Types;
    using AuditManager.Dialog;
    using AuditManager.Structure;
	using lannevik.Interface;
	using lannevik.Properties;

    public partial class AuditManagerPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private ProgressDialog progress = null;
        private Form parent = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            SelectionListColumnItem selectionListColumnItem1 = new SelectionListColumnItem();
            SelectionListColumnItem selectionListColumnItem2 = new SelectionListColumnItem();
            SelectionListColumnItem selectionListColumnItem3 = new SelectionListColumnItem();
            SelectionListColumnItem selectionListColumnItem4 = new SelectionListColumnItem();
            this.label_Application = new System.Windows.Forms.Label();
            this.label_LogFile = new System.Windows.Forms.Label();
            this.button_Upload = new System.Windows.Forms.Button();
            this.iconButton_Refresh = new lannevik.Actuator.IconButton();
            this.selectionList_Logfile = new lannevik.Actuator.SelectionList();
            this.selectionList_Application = new lannevik.Actuator.SelectionList();
            this.SuspendLayout();
            // 
            // label_Application
            // 
            this.label_Application.AutoSize = true;
            this.label_Application.Location = new System.Drawing.Point(-1, 6);
            this.label_Application.Name = "label_Application";
            this.label_Application.Size = new System.Drawing.Size(26, 13);
            this.label_Application.TabIndex = 0;
            this.label_Application.Text = "App";
            // 
            // label_LogFile
            // 
            this.label_LogFile.AutoSize = true;
            this.label_LogFile.Location = new System.Drawing.Point(207, 4);
            this.label_LogFile.Name = "label_LogFile";
            this.label_LogFile.Size = new System.Drawing.Size(23, 13);
            this.label_LogFile.TabIndex = 3;
            this.label_LogFile.Text = "File";
            // 
            // button_Upload
            // 
            this.button_Upload.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.button_Upload.Enabled = false;
            this.button_Upload.Location = new System.Drawing.Point(209, 218);
            this.button_Upload.Name = "button_Upload";
            this.button_Upload.Size = new System.Drawing.Size(75, 23);
            this.button_Upload.TabIndex = 5;
            this.button_Upload.Text = "&Upload";
            this.button_Upload.UseVisualStyleBackColor = true;
            this.button_Upload.Click += new System.EventHandler(this.button_Upload_Click);
            // 
            // iconButton_Refresh
            // 
            this.iconButton_Refresh.FlatAppearance.BorderSize = 0;
            this.iconButton_Refresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton_Refresh.Image = global::lannevik.Properties.Resources.arrow_refresh_small;
            this.iconButton_Refresh.Location = new System.Drawing.Point(163, 1);
            this.iconButton_Refresh.Name = "iconButton_Refresh";
            this.iconButton_Refresh.Size = new System.Drawing.Size(18, 18);
            this.iconButton_Refresh.TabIndex = 2;
            this.iconButton_Refresh.Text = "i";
            this.iconButton_Refresh.UseVisualStyleBackColor = true;
            this.iconButton_Refresh.Click += new System.EventHandler(this.iconButton_Refresh_Click);
            // 
            // selectionList_Logfile
            // 
            this.selectionList_Logfile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            selectionListColumnItem1.Format = null;
            selectionListColumnItem1.Image = null;
            selectionListColumnItem1.LanguagePrefix = null;
            selectionListColumnItem1.Name = "Name";
            selectionListColumnItem1.ShowItemsAsImage = false;
            selectionListColumnItem1.Text = "Filelist";
            selectionListColumnItem1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            selectionListColumnItem1.Width = "F4233B60_TaxiLogbuch_CrashLog_2018-03-04_12.23.46.log";
            selectionListColumnItem2.Format = null;
            selectionListColumnItem2.Image = null;
            selectionListColumnItem2.LanguagePrefix = null;
            selectionListColumnItem2.Name = "LastWriteTime";
            selectionListColumnItem2.ShowItemsAsImage = false;
            selectionListColumnItem2.Text = "Zeitstempel";
            selectionListColumnItem2.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            selectionListColumnItem2.Width = "19.03.2018 12:00.00";
            selectionListColumnItem3.Format = null;
            selectionListColumnItem3.Image = null;
            selectionListColumnItem3.LanguagePrefix = null;
            selectionListColumnItem3.Name = "Size";
            selectionListColumnItem3.ShowItemsAsImage = false;
            selectionListColumnItem3.Text = "Größe";
            selectionListColumnItem3.TextAlignment = System.Windows.Forms.HorizontalAlignment.Right;
            selectionListColumnItem3.Width = "############";
            this.selectionList_Logfile.ColumnItems.Add(selectionListColumnItem1);
            this.selectionList_Logfile.ColumnItems.Add(selectionListColumnItem2);
            this.selectionList_Logfile.ColumnItems.Add(selectionListColumnItem3);
            this.selectionList_Logfile.LanguagePrefix = "";
            this.selectionList_Logfile.Location = new System.Drawing.Point(209, 20);
            this.selectionList_Logfile.Name = "selectionList_Logfile";
            this.selectionList_Logfile.Selected = -1;
            this.selectionList_Logfile.Size = new System.Drawing.Size(670, 193);
            this.selectionList_Logfile.TabIndex = 4;
            this.selectionList_Logfile.SelectionChanged += new System.EventHandler(this.selectionList_Logfile_SelectionChanged);
            // 
            // selectionList_Application
            // 
            this.selectionList_Application.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            selectionListColumnItem4.Format = null;
            selectionListColumnItem4.Image = null;
            selectionListColumnItem4.LanguagePrefix = null;
            selectionListColumnItem4.Name = "app_name";
            selectionListColumnItem4.ShowItemsAsImage = false;
            selectionListColumnItem4.Text = "Name";
            selectionListColumnItem4.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            selectionListColumnItem4.Width = null;
            this.selectionList_Application.ColumnItems.Add(selectionListColumnItem4);
            this.selectionList_Application.LanguagePrefix = "";
            this.selectionList_Application.Location = new System.Drawing.Point(0, 20);
            this.selectionList_Application.Name = "selectionList_Application";
            this.selectionList_Application.Selected = -1;
            this.selectionList_Application.Size = new System.Drawing.Size(190, 193);
            this.selectionList_Application.TabIndex = 1;
            this.selectionList_Application.SelectionChanged += new System.EventHandler(this.selectionList_Application_SelectionChanged);
            // 
            // AuditManagerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.button_Upload);
            this.Controls.Add(this.iconButton_Refresh);
            this.Controls.Add(this.selectionList_Logfile);
            this.Controls.Add(this.label_LogFile);
            this.Controls.Add(this.selectionList_Application);
            this.Controls.Add(this.label_Application);
            this.Name = "AuditManagerPanel";
            this.Size = new System.Drawing.Size(879, 240);
            this.Load += new System.EventHandler(this.AuditManagerPanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Application;
        private SelectionList selectionList_Application;
        private System.Windows.Forms.Label label_LogFile;
        private SelectionList selectionList_Logfile;
        private IconButton iconButton_Refresh;
        private System.Windows.Forms.Button button_Upload;



    }
}
