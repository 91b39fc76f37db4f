/*
 * Holds shared UI colours as public static members, mostly taken from SystemColors and a default
 * DataGridTableStyle, with a few derived through ColorAction. Fields get their values once, when
 * the class is first initialised, in textual order. Members written with => are read again on
 * every access, so they follow later system colour changes.
 */
using lannevik;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Basic.Colors
{
 public class Const
 {
  public static Color FailureColor = Color.OrangeRed;
  public static Color RegularTextColor  = SystemColors.MenuText;
  public static Color RegularBackColor = SystemColors.Window;
  public static Color EnabledBackColor = SystemColors.ControlLightLight;
  public static Color DisabledBackColor = SystemColors.ControlLight;
  public static Color ActiveTextColor  = SystemColors.MenuText;
  public static Color ActiveBackColor = SystemColors.ActiveCaption;

  public static Color HighlightTextColor = SystemColors.HighlightText;
  public static Color HighlightBackColor = SystemColors.Highlight;

  public static Color HighlightActiveTextColor = SystemColors.ActiveCaptionText;
  public static Color HighlightActiveBackColor = SystemColors.MenuHighlight;

  public static Color InactiveTextColor => SystemColors.ActiveCaption;
  
  public static Color RegularBorderColor = SystemColors.ActiveBorder;
  public static Color ActiveBorderColor = SystemColors.MenuText;

  public static Color BackgroundActiveColor => SystemColors.ScrollBar;
  /// <summary>
  /// Computed on each read from BackgroundActiveColor with an opacity argument of 50, so it tracks
  /// that property rather than a stored value.
  /// </summary>
  public static Color BackgroundInactiveColor => ColorAction.Opacity(BackgroundActiveColor, 50);

  public static Color FocusedFrameColor = DataGridTableStyle.DefaultTableStyle.SelectionBackColor;

  // From a new style: Mono builds DataGridTableStyle.DefaultTableStyle before its default colours (all Empty).
  public static Color GridViewDefaultHeaderBackground = new DataGridTableStyle().HeaderBackColor;
  /// <summary>
  /// Static initialisers run top to bottom, so this must stay below
  /// GridViewDefaultHeaderBackground; placed above it, it would be derived from Color.Empty.
  /// </summary>
  public static Color GridViewMarkedHeaderBackground = ColorAction.Lighting(GridViewDefaultHeaderBackground, .8f);
  public static Color GridViewDefaultBackColor = new DataGridTableStyle().BackColor;
  public static Color GridViewDefaultSelectionBackColor = new DataGridTableStyle().SelectionBackColor;

  public static Color GridViewDefaultCommentBackColor = ColorAction.Lighting(GridViewDefaultBackColor, .8f);
  public static Color GridViewDefaultCommentSelectionBackColor = ColorAction.Lighting(GridViewDefaultSelectionBackColor, .8f);

  /// <summary>
  /// Copies RegularBorderColor once at initialisation; assigning RegularBorderColor later leaves
  /// this field unchanged.
  /// </summary>
  public static Color GridLineColor = RegularBorderColor;
 }
}
