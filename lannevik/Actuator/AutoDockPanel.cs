/*
 * Panel that makes each added child fill it. An added child is docked to Fill and given the
 * panel's minimum size, becoming visible docks every child to Fill again, and with ForceSizing
 * every resize copies the panel's size to the children. When SettingBase.Designtime is set,
 * children stay undocked and the resize and visibility handlers are never attached.
 */
using System;
using lannevik.Framework;
using System.Windows.Forms;
using System.Drawing;

namespace lannevik.Actuator
{

    public class AutoDockPanel : Panel
    {
        /// <summary>
        /// 100×100 size used as the panel's minimum and, under ForceSizing, as the value a taller
        /// minimum height is reset to.
        /// </summary>
        Size min_size = new Size(100, 100);

        public AutoDockPanel()
        {
            MinimumSize = min_size;
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            ControlAdded += Load;

            // At design time only ControlAdded is hooked, so Load can still undock children while
            // resizing and visibility changes do nothing.
            if (SettingBase.Designtime) return;

            SizeChanged += AutoDockPanel_SizeChanged;
            VisibleChanged += AutoDockPanel_VisibleChanged;
        }

        void AutoDockPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (DesignMode || SettingBase.Designtime)
            {
                foreach (Control control in Controls)
                {
                    control.Dock = DockStyle.None;
                }
                return;
            }

            if (Visible)
            {
                foreach (Control control in Controls)
                {
                    control.Dock = DockStyle.Fill;
                }
            }
        }

        public void Load(object obj, ControlEventArgs e)
        {
            MinimumSize = min_size;
            e.Control.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            if (SettingBase.Designtime)
            {
                e.Control.Dock = DockStyle.None;
                return;
            }

            Controls.Add(e.Control);
            e.Control.MinimumSize = base.MinimumSize;
            e.Control.Dock = DockStyle.Fill;
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool ForceSizing { get; set; }


        private void AutoDockPanel_SizeChanged(object sender, EventArgs e)
        {
            if (!ForceSizing || SettingBase.Designtime) return;

            // Example: a minimum of 100×150 is reset to 100×100, width included, so the panel and
            // its children can shrink to 100 pixels high.
            if (base.MinimumSize.Height > min_size.Height) base.MinimumSize = min_size;

            foreach (Control control in Controls)
            {
                if (control.MinimumSize.Height > min_size.Height) control.MinimumSize = min_size;
                control.Size = this.Size;
            }
        }
    }
}
