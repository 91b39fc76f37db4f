/*
 * Formats a color's RGB channels, ignoring alpha, as a '#'-prefixed hex string or as an
 * {rgb}{r,g,b} token with channels scaled to 0–1.
 */
using System;
using System.Drawing;

namespace lannevik.Transform
{
  public static class TransformColor
  {
    /// <summary>
    /// The invariant culture keeps '.' as the decimal mark, so values don't collide with the commas
    /// that separate channels.
    /// </summary>
    static IFormatProvider provider = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
    //
    public static string ToHexString(this Color Color)
    {
      return (string)new lannevik.Types.Text('#', Color.R.ByteToHexString(), Color.G.ByteToHexString(), Color.B.ByteToHexString());
    }
    public static string ToTexToken(this Color Color)
    {
      // Example: R 128 gives 0.502, written as "0.50".
      var r = Color.R / 255f;
      var g = Color.G / 255f;
      var b = Color.B / 255f;
      return (string)new lannevik.Types.Text("{rgb}{", r.ToString("0.00", provider), ',', g.ToString("0.00", provider), ',', b.ToString("0.00", provider), "}");
    }
  }
}
