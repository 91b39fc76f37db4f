/*
 * A panel that makes each control added to it at run time fill its whole client area, while the
 * panel itself is anchored on all sides so it resizes with its parent.
 */
using System;
using lannevik.Interface;
using System.Windows.Forms;
using System.ComponentModel;
using lannevik.Dialog;

namespace lannevik.Actuator
{
    public class AutoDockPanel : Panel
    {

        private bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private bool Runtime = LicenseManager.UsageMode == LicenseUsageMode.Runtime;

        public AutoDockPanel()
        {
            this.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.ControlAdded += new ControlEventHandler(Load);
        }

        public void Load(Object obj, ControlEventArgs e)
        {
            // In the designer, children keep the layout they are given.
            if (Designtime)
                return;

            this.Controls.Add(e.Control);

            e.Control.Dock = DockStyle.Fill;
            e.Control.Top = 0;
            e.Control.Left = 0;
            e.Control.Width = Width;
            e.Control.Height = Height;

        }
    }
}
