/*
 * Static helpers for System.Drawing colors. They compare colors by ARGB value, set alpha, scale
 * the RGB channels, and blend toward a second color. ColorsConst uses Opacity and Lighting to
 * derive its shaded entries.
 */
using System.Drawing;

namespace lannevik.Basic.Colors
{
  public class ColorAction
  {
    public static bool Compare(Color Left, Color Right)
    {
      // Compares the packed ARGB integers, so a named color and a FromArgb color with the same
      // components count as equal.
      return Left.ToArgb() == Right.ToArgb();
    }

    public static Color Opacity(Color BaseColor, int Factor)
    {
      // Factor becomes the alpha channel, from 0 (transparent) to 255 (opaque).
      return Color.FromArgb(Factor, BaseColor);
    }

    public static Color Lighting(Color BaseColor, float Factor)
    {
      int R = BaseColor.R;
      int G = BaseColor.G;
      int B = BaseColor.B;
      // A zero channel is raised to 1 first so that black can still brighten when Factor exceeds
      // 1, e.g. 0 → 1 → 2 at Factor 2. Results are capped at 255, and the returned color always
      // has full alpha.
      if (R == 0)
        R = 1;
      R = (int)(R * Factor); // promote black...
      if (R > 255)
        R = 255;

      if (G == 0)
        G = 1;
      G = (int)(G * Factor); // promote black...
      if (G > 255)
        G = 255;

      if (B == 0)
        B = 1;
      B = (int)(B * Factor); // promote black...
      if (B > 255)
        B = 255;

      return Color.FromArgb(R, G, B);
    }

    public static Color Fading(Color BaseColor, Color TargetColor, float Percent)
    {
      int R = BaseColor.R;
      int G = BaseColor.G;
      int B = BaseColor.B;

      // Moves each channel the given fraction toward the target and truncates the result, e.g. 100
      // toward 200 at 0.25 gives 125.
      R += (int)((TargetColor.R - R) * Percent);
      G += (int)((TargetColor.G - G) * Percent);
      B += (int)((TargetColor.B - B) * Percent);

      return Color.FromArgb(R, G, B);
    }
  }
}
