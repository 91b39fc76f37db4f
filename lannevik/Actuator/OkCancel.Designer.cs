using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Types;

namespace lannevik.Actuator
{
    public partial class OkCancel : UserControl
    {
        private MenuStrip MenuStrap;
        private ToolStripMenuItem MenuOk;
        private ToolStripMenuItem MenuYes;
        private ToolStripMenuItem MenuSave;
        private ToolStripMenuItem MenuNo;
        private ToolStripMenuItem MenuIgnore;
        private ToolStripMenuItem MenuAbort;
        private ToolStripMenuItem MenuCancel;
        private ToolStripMenuItem MenuHelp;

        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MenuStrap = new System.Windows.Forms.MenuStrip();
            this.MenuOk = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuYes = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNo = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuIgnore = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAbort = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuCancel = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.Panel = new System.Windows.Forms.Panel();
            this.MenuStrap.SuspendLayout();
            this.Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MenuStrap
            // 
            this.MenuStrap.AutoSize = false;
            this.MenuStrap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MenuStrap.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.MenuStrap.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuOk,
            this.MenuYes,
            this.MenuSave,
            this.MenuNo,
            this.MenuIgnore,
            this.MenuAbort,
            this.MenuCancel,
            this.MenuHelp});
            this.MenuStrap.Location = new System.Drawing.Point(0, 0);
            this.MenuStrap.Name = "MenuStrap";
            this.MenuStrap.Padding = new System.Windows.Forms.Padding(0);
            this.MenuStrap.Size = new System.Drawing.Size(699, 22);
            this.MenuStrap.TabIndex = 11;
            this.MenuStrap.Paint += new System.Windows.Forms.PaintEventHandler(this.Menu_Paint);
            this.MenuStrap.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Menu_KeyDown);
            this.MenuStrap.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Menu_KeyPress);
            // 
            // MenuOk
            // 
            this.MenuOk.Image = global::lannevik.Properties.Resources.accept;
            this.MenuOk.Name = "MenuOk";
            this.MenuOk.Size = new System.Drawing.Size(59, 22);
            this.MenuOk.Text = "&Ok";
            this.MenuOk.Click += new System.EventHandler(this.MenuOk_Click);
            // 
            // MenuYes
            // 
            this.MenuYes.Image = global::lannevik.Properties.Resources.accept;
            this.MenuYes.Name = "MenuYes";
            this.MenuYes.Size = new System.Drawing.Size(53, 22);
            this.MenuYes.Text = "&Ja";
            this.MenuYes.Click += new System.EventHandler(this.MenuYes_Click);
            // 
            // MenuSave
            // 
            this.MenuSave.Image = global::lannevik.Properties.Resources.disk;
            this.MenuSave.Name = "MenuSave";
            this.MenuSave.Size = new System.Drawing.Size(100, 22);
            this.MenuSave.Text = "&Speichern";
            this.MenuSave.Click += new System.EventHandler(this.MenuSave_Click);
            // 
            // MenuNo
            // 
            this.MenuNo.Image = global::lannevik.Properties.Resources.delete;
            this.MenuNo.Name = "MenuNo";
            this.MenuNo.Size = new System.Drawing.Size(69, 22);
            this.MenuNo.Text = "&Nein";
            this.MenuNo.Click += new System.EventHandler(this.MenuNo_Click);
            // 
            // MenuIgnore
            // 
            this.MenuIgnore.Image = global::lannevik.Properties.Resources.checkbox_undecided_big;
            this.MenuIgnore.Name = "MenuIgnore";
            this.MenuIgnore.Size = new System.Drawing.Size(104, 22);
            this.MenuIgnore.Text = "&Ignorieren";
            this.MenuIgnore.Click += new System.EventHandler(this.MenuIgnore_Click);
            // 
            // MenuAbort
            // 
            this.MenuAbort.Image = global::lannevik.Properties.Resources.keyboard;
            this.MenuAbort.Name = "MenuAbort";
            this.MenuAbort.Size = new System.Drawing.Size(83, 22);
            this.MenuAbort.Text = "&Zurück";
            this.MenuAbort.Click += new System.EventHandler(this.MenuAbort_Click);
            // 
            // MenuCancel
            // 
            this.MenuCancel.Image = global::lannevik.Properties.Resources.cross;
            this.MenuCancel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.MenuCancel.Name = "MenuCancel";
            this.MenuCancel.ShortcutKeys = Keys.F18;
            this.MenuCancel.Size = new System.Drawing.Size(105, 22);
            this.MenuCancel.Text = "Abbrechen";
            this.MenuCancel.Click += new System.EventHandler(this.MenuCancel_Click);
            // 
            // MenuHelp
            // 
            this.MenuHelp.Image = global::lannevik.Properties.Resources.help;
            this.MenuHelp.Name = "MenuHelp";
            this.MenuHelp.ShortcutKeys = Keys.F18;
            this.MenuHelp.Size = new System.Drawing.Size(68, 22);
            this.MenuHelp.Text = "&Hilfe";
            this.MenuHelp.Click += new System.EventHandler(this.MenuHelp_Click);
            // 
            // Panel
            // 
            this.Panel.Controls.Add(this.MenuStrap);
            this.Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel.Location = new System.Drawing.Point(0, 0);
            this.Panel.Name = "Panel";
            this.Panel.Size = new System.Drawing.Size(699, 22);
            this.Panel.TabIndex = 12;
            // 
            // OkCancel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.Panel);
            this.Name = "OkCancel";
            this.Size = new System.Drawing.Size(699, 22);
            this.FontChanged += OkCancel_FontChanged;
            this.MenuStrap.ResumeLayout(false);
            this.MenuStrap.PerformLayout();
            this.Panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private System.Windows.Forms.Panel Panel;
    }
}
