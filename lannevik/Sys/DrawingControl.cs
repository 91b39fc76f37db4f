using System.Windows.Forms;

namespace lannevik.Sys
{
    /// <summary>
    /// Brackets a batch of changes to a control: Resume repaints the control and its children once.
    /// Managed code has no switch that stops a control from painting in between, so Suspend only
    /// marks the start of the batch.
    /// </summary>
    public static class DrawingControl
    {
        public static void Suspend(Control Control)
        {
        }

        public static void Resume(Control Control)
        {
            Control.Invalidate(true);
        }
    }
}
