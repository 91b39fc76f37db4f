/*
 * Shared UI palette, mostly read from Windows system colors and the default DataGrid table style.
 * Fields are set once when the class is first used, while the three properties re-read system
 * colors on each access. Several entries are derived through ColorAction: a translucent inactive
 * background and grid shades scaled to 80% per channel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Basic.Colors
{
  public class ColorsConst
  {
    public static Color FailureColor = Color.OrangeRed;
    //
    public static Color RegularTextColor = SystemColors.MenuText;
    public static Color RegularBackColor = SystemColors.Window;
    public static Color EnabledBackColor = SystemColors.ControlLightLight;
    public static Color DisabledBackColor = SystemColors.ControlLight;
    public static Color ActiveTextColor = SystemColors.MenuText;
    public static Color ActiveBackColor = SystemColors.ActiveCaption;
    public static Color InactiveTextColor { get {return SystemColors.ActiveCaption;} }

    public static Color HighlightTextColor = SystemColors.HighlightText;
    public static Color HighlightBackColor = SystemColors.Highlight;
    public static Color HighlightActiveTextColor = SystemColors.ActiveCaptionText;
    public static Color HighlightActiveBackColor = SystemColors.MenuHighlight;
    public static Color BackgroundActiveColor { get { return SystemColors.ScrollBar; } }
    /// <summary>
    /// Alpha 50 out of 255 leaves the color about 20% opaque.
    /// </summary>
    public static Color BackgroundInactiveColor { get { return ColorAction.Opacity(BackgroundActiveColor, 50); } }

    public static Color RegularBorderColor = SystemColors.ActiveBorder;
    public static Color ActiveBorderColor = SystemColors.MenuText;

    public static Color FocusedFrameColor = DataGridTableStyle.DefaultTableStyle.SelectionBackColor;

    public static Color GridViewDefaultHeaderBackground = DataGridTableStyle.DefaultTableStyle.HeaderBackColor;
    /// <summary>
    /// Static initializers run in textual order, so the header color above is already set here.
    /// Each channel is scaled by 0.8, e.g. 200 → 160, while 0 becomes 1 and then truncates back to
    /// 0.
    /// </summary>
    public static Color GridViewMarkedHeaderBackground = ColorAction.Lighting(GridViewDefaultHeaderBackground, 0.8f);

    public static Color GridViewDefaultBackColor = DataGridTableStyle.DefaultTableStyle.BackColor;
    public static Color GridViewDefaultSelectionBackColor = DataGridTableStyle.DefaultTableStyle.SelectionBackColor;
    public static Color GridViewDefaultCommentBackColor = ColorAction.Lighting(GridViewDefaultBackColor, 0.8f);
    public static Color GridViewDefaultCommentSelectionBackColor = ColorAction.Lighting(GridViewDefaultSelectionBackColor, 0.8f);
    /// <summary>
    /// Color is a struct copied when this initializer runs, so reassigning RegularBorderColor later
    /// leaves GridLineColor unchanged.
    /// </summary>
    public static Color GridLineColor = RegularBorderColor;
  }
}
