namespace lannevik.Actuator {
  using System;
  using System.Reflection;
  using System.Windows.Forms;

  /// <summary>
  /// The print preview with the scroll handlers WmVScroll and WmHScroll that the Preview dialog
  /// calls for the arrow keys. Where the base class keeps its scroll bars as controls (Mono:
  /// vbar/hbar) the message moves them; elsewhere the base window procedure scrolls.
  /// </summary>
  public class PrintPreviewControl : System.Windows.Forms.PrintPreviewControl {
    private const int SB_LINEUP   = 0;
    private const int SB_LINEDOWN = 1;
    private const int SB_PAGEUP   = 2;
    private const int SB_PAGEDOWN = 3;

    /// <summary>
    /// The preview is made while painting; the document's own print controller is kept, so a
    /// later Print of the document goes to the printer (Mono leaves its preview controller set).
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
      System.Drawing.Printing.PrintController controller = Document == null ? null : Document.PrintController;
      base.OnPaint(e);
      if (Document != null && controller != null)
        Document.PrintController = controller;
    }

    private void WmVScroll(ref Message m) {
      ScrollBy(ref m, "vbar");
    }

    private void WmHScroll(ref Message m) {
      ScrollBy(ref m, "hbar");
    }

    private void ScrollBy(ref Message m, string BarName) {
      FieldInfo field = typeof(System.Windows.Forms.PrintPreviewControl).GetField(BarName, BindingFlags.NonPublic | BindingFlags.Instance);
      ScrollBar bar = field == null ? null : field.GetValue(this) as ScrollBar;
      if (bar == null) {
        base.WndProc(ref m);
        return;
      }
      if (!bar.Visible)
        return;
      int value = bar.Value;
      switch ((int)m.WParam & 0xFFFF) {
        case SB_LINEUP:   value -= bar.SmallChange; break;
        case SB_LINEDOWN: value += bar.SmallChange; break;
        case SB_PAGEUP:   value -= bar.LargeChange; break;
        case SB_PAGEDOWN: value += bar.LargeChange; break;
      }
      // The largest value a user can reach is Maximum - LargeChange + 1.
      bar.Value = Math.Max(bar.Minimum, Math.Min(value, bar.Maximum - bar.LargeChange + 1));
    }
  } // End of class PrintPreviewControl
} // End of namespace lannevik.Actuator
