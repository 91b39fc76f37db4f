/*
 * A WinForms control that places its own child controls each time its size changes, copying dock
 * and anchor placement by hand. It also counts nested layout suspensions. The SizeChanged handler
 * is hooked in the constructor. It walks Controls, pins docked children to the matching edge, and
 * shifts or stretches anchored ones. It then stores the current size in last_width and
 * last_height, which the next pass uses to work out how far stretched children grow. SuspendLayout
 * and ResumeLayout keep a counter, so only the outermost balanced pair calls the base methods and
 * lannevik.Sys.DrawingControl.
 */
using System;
using System.Windows.Forms;


namespace lannevik.Actuator
{
    public class EnhancedControl : Control
    {
        /// <summary>
        /// Nesting depth of SuspendLayout calls; 0 means layout is active.
        /// </summary>
        private int suspended = 0;
        /// <summary>
        /// Size at the end of the previous resize pass, used as the baseline for stretch deltas.
        /// </summary>
        private int last_width = 0;
        private int last_height = 0;

        public EnhancedControl()
        {
            // The baseline starts at DefaultSize, so the first resize stretches children by Width
            // minus DefaultSize.Width.
            last_width = this.DefaultSize.Width;
            last_height = this.DefaultSize.Height;

            SizeChanged += new EventHandler(EnhancedControl_SizeChanged);
        }

        void EnhancedControl_SizeChanged(object sender, EventArgs e)
        {
            // Docked children are placed only against this control's edges, without subtracting
            // space taken by siblings, so Top and Fill children both start at (0,0).
            foreach (Control C in this.Controls)
            {
                if (C.Dock != DockStyle.None)
                {
                    switch (C.Dock)
                    {
                        case DockStyle.Bottom:

                            // For example, Height 200 and a child Height of 30 gives Top 170.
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
                            // For example, Width 300 and a child Width of 50 gives Left 250.
                            C.Left = this.Width - C.Width;
                            C.Height = this.Height;

                            break;

                        case DockStyle.Fill:

                            C.Top = 0;
                            C.Left = 0;
                            C.Width = this.Width;
                            C.Height = this.Height;

                            break;
                    }
                }
                else
                {
                    // Only the horizontal bits are kept; a child anchored to neither Left nor
                    // Right matches no case and stays put.
                    var A = C.Anchor & (AnchorStyles.Left | AnchorStyles.Right);

                    switch (A)
                    {

                        case AnchorStyles.Right:

                            // The child is pinned flush to the right edge, not moved by the size
                            // change, so any right margin drops to zero.
                            C.Left = (this.Width - C.Width);

                            break;

                        case AnchorStyles.Left | AnchorStyles.Right:

                            // For example, a baseline of 300 and a Width of 350 widen the child by
                            // 50.
                            var DiffW = this.Width - last_width;

                            if (DiffW != 0) C.Width = C.Width + DiffW;

                            break;

                        case AnchorStyles.Left:

                            break;
                    }

                    A = C.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom);

                    switch (A)
                    {

                        case AnchorStyles.Bottom:

                            C.Top = (this.Height - C.Height);

                            break;

                        case AnchorStyles.Top | AnchorStyles.Bottom:

                            var DiffH = this.Height - last_height;

                            if (DiffH != 0) C.Height = C.Height + DiffH;

                            break;

                        case AnchorStyles.Top:

                            break;
                    }
                }
            }

            // Stored after the loop, so every child in one pass uses the same baseline.
            last_width = this.Width;
            last_height = this.Height;
        }

        /// <summary>
        /// Hides Control.SuspendLayout; a call made through a Control reference skips this counter.
        /// </summary>
        public new void SuspendLayout()
        {
            if (suspended == 0)
            {
                base.SuspendLayout();

                lannevik.Sys.DrawingControl.Suspend(this);
            }

            suspended++;
        }

        public new void ResumeLayout()
        {
            // Defaults to performing layout, as the base overload does.
            this.ResumeLayout(true);
        }

        public new void ResumeLayout(bool PerformLayout)
        {
            // An unmatched resume leaves the count at 0 and runs the resume calls again.
            if (suspended > 0) suspended--;

            if (suspended == 0)
            {
                lannevik.Sys.DrawingControl.Resume(this);

                base.ResumeLayout(PerformLayout);
            }
        }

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
