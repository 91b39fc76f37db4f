/*
 * A UserControl that moves and sizes its children by hand on every size change and counts nested
 * layout suspensions. Unlike EnhancedControl, the baseline starts at the current size, and each
 * child goes through both the dock switch and the anchor switch. Anchors are matched as whole
 * values, and Right or Bottom children move by the size change instead of being pinned to the
 * edge. Suspend and resume also cascade to the direct children that are EnhancedControl.
 */
using System;
using System.Windows.Forms;


namespace lannevik.Actuator
{
    public class EnhancedUserControl : UserControl
    {
        private int suspended = 0;
        private int last_width = 0;
        private int last_height = 0;

        public EnhancedUserControl()
        {
            // The baseline starts at the control's size at construction time.
            last_width = this.Width;
            last_height = this.Height;

            this.SizeChanged += new EventHandler(EnhancedControl_SizeChanged);
        }

        void EnhancedControl_Onload(object sender, EventArgs e)
        {
        }

        void EnhancedControl_SizeChanged(object sender, EventArgs e)
        {
            foreach (Control C in this.Controls)
            {
                // No Fill case exists, so Fill and None children are placed only by the anchor
                // switch below.
                switch (C.Dock)
                {
                    case DockStyle.Bottom:

                        C.Top = this.Height - C.Height;
                        C.Left = 0;
                        C.Width = this.Width;

                        break;

                    case DockStyle.Top:

                        C.Top = 0;
                        C.Left = 0;
                        C.Width = this.Width;

                        break;

                    case DockStyle.Left:

                        C.Top = 0;
                        C.Left = 0;
                        C.Height = this.Height;

                        break;

                    case DockStyle.Right:

                        C.Top = 0;
                        C.Left = this.Width - C.Width;
                        C.Height = this.Height;

                        break;
                }

                // The full Anchor value is compared, so only the exact combinations listed act;
                // Top|Right, for example, matches no case.
                switch (C.Anchor)
                {
                    case AnchorStyles.Right:

                        // This keeps the right margin: a baseline of 300 and a Width of 340 move
                        // the child 40 to the right.
                        C.Left += (this.Width - last_width);

                        break;

                    case AnchorStyles.Left | AnchorStyles.Right:

                        // The width grows or shrinks by the change in this control's width since
                        // the last pass.
                        C.Width += (this.Width - last_width);

                        break;

                    case AnchorStyles.Bottom:

                        // The child moves down or up by the change in height, keeping its bottom
                        // margin.
                        C.Top += (this.Height - last_height);

                        break;

                    case AnchorStyles.Top | AnchorStyles.Bottom:

                        // The height grows or shrinks by the change in this control's height since
                        // the last pass.
                        C.Height += (this.Height - last_height);

                        break;

                    // These Left and Top combinations leave the child untouched.
                    case AnchorStyles.Top:

                        break;

                    case AnchorStyles.Left:

                        break;

                    case AnchorStyles.Left | AnchorStyles.Top:

                        break;

                    case AnchorStyles.Left | AnchorStyles.Bottom:

                        break;

                    case AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom:

                        break;
                }
            }

            last_width = this.Width;
            last_height = this.Height;
        }

        public new void SuspendLayout()
        {
            // Only the outermost call suspends the base, the drawing and each child
            // EnhancedControl, one level each.
            if (suspended == 0)
            {
                base.SuspendLayout();

                lannevik.Sys.DrawingControl.Suspend(this);

                foreach (Control C in this.Controls)
                {
                    // Only EnhancedControl children are cascaded; nested EnhancedUserControl
                    // children are not.
                    if (C is lannevik.Actuator.EnhancedControl)
                    {
                        (C as lannevik.Actuator.EnhancedControl).SuspendLayout();
                    }
                }
            }

            suspended++;
        }

        public new void ResumeLayout()
        {
            this.ResumeLayout(true);
        }

        public new void ResumeLayout(bool PerformLayout)
        {
            if (suspended > 0) suspended--;

            // Children resume first, then this control's drawing and base layout, the reverse of
            // the suspend order.
            if (suspended == 0)
            {
                foreach (Control C in this.Controls)
                {
                    // A child that was also suspended on its own stays suspended until its own
                    // matching resume.
                    if (C is lannevik.Actuator.EnhancedControl)
                    {
                        (C as lannevik.Actuator.EnhancedControl).ResumeLayout(PerformLayout);
                    }
                }

                lannevik.Sys.DrawingControl.Resume(this);

                base.ResumeLayout(PerformLayout);
            }
        }

        /// <summary>
        /// True while at least one SuspendLayout is still unmatched; IsActive is its negation.
        /// </summary>
        public bool IsSuspended
        {
            get { return (suspended != 0); }
        }

        public bool IsActive
        {
            get { return (suspended == 0); }
        }
    }
}
