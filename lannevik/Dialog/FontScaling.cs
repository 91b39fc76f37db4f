/*
 * Scales pixel values and fonts per form against the form's auto-scale dimensions as first
 * recorded. SetBaseValues stores those dimensions once per form; the ScaleWidth/ScaleHeight pairs
 * and ScaleFactor compare them with the current AutoScaleBaseSize and apply the ScreenSacling
 * factors. The AdaptedFont overloads rebuild a font at a bounded size, and AppropriateFont fits a
 * string into a box by its font size.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using lannevik.Basic;
using lannevik.Framework;

namespace lannevik.Dialog
{
   public static class FontScaling
   {
      /// <summary>
      /// Keyed by form instance; an entry is added once and not replaced, so the first recorded
      /// dimensions stay the reference.
      /// </summary>
      static Dictionary<Form, SizeF> base_values = new Dictionary<Form, SizeF>();
      public static void SetBaseValues(this Form Form)
      {
         if (base_values.ContainsKey(Form))
         {
            return;
         }

         base_values.Add(Form, new SizeF(Form.AutoScaleDimensions.Width, Form.AutoScaleDimensions.Height));
      }

      public static int ScaleWidth(this int Value, Form Form)
      {
         if (Form == null)
         {
            return Value;
         }
         else
         {
            // Converts a base-unit value to current units: base width 6, current width 7 and
            // screen factor 1 turn 60 into 70. Throws if SetBaseValues was never called for this
            // form.
            return (int) ((float)Value * Form.AutoScaleBaseSize.Width / base_values[Form].Width * ScreenSacling.ScreenScaleFactorX);
         }
      }
      public static int ScaleHeight(this int Value, Form Form)
      {
         if (Form == null)
         {
            return Value;
         }
         else
         {
            return (int)((float)Value * Form.AutoScaleBaseSize.Height / base_values[Form].Height * ScreenSacling.ScreenScaleFactorY);
         }
      }

      public static int ScaleWidth(this Form Form, int Value)
      {
         if (Form == null)
         {
            return Value;
         }
         else
         {
            // Goes in the opposite direction to the int extension: with the same numbers 70
            // becomes 60. The float result is truncated, not rounded.
            return (int)(Value * base_values[Form].Width / Form.AutoScaleBaseSize.Width * ScreenSacling.ScreenScaleFactorX);
         }
      }
      public static int ScaleHeight(this Form Form, int Value)
      {
         if (Form == null)
         {
            return Value;
         }
         else
         {
            return (int)(Value * base_values[Form].Height / Form.AutoScaleBaseSize.Height * ScreenSacling.ScreenScaleFactorY);
         }
      }

      public static SizeF ScaleFactor(this Form Form)
      {
         if (Form == null)
         {
            return new SizeF(1, 1);
         }
         else
         {
            try
            {
               // Any exception here, such as a form missing from base_values, yields the neutral
               // factor 1,1.
               return new SizeF(base_values[Form].Width / Form.AutoScaleBaseSize.Width, base_values[Form].Height / Form.AutoScaleBaseSize.Height);
            }
            catch (System.Exception)
            {
               return new SizeF(1, 1);
            }
         }
      }

      public static Font AdaptedFont(this Form Form)
      {
         return AdaptedFont(Form, Handles.FontSize);
      }

      public static Font AdaptedFont(this Form Form, decimal Size)
      {
         return AdaptedFont(Form, (float)Size);
      }

      public static Font AdaptedFont(this Form Form, float Size)
      {
         return AdaptedFont(Form.Font, Size);
      }

      public static Font AdaptedFont(this Font Font, float Size)
      {
         // Numeric.MinMax receives the bounds 8.25 and 32; family and style are kept from the
         // source font.
         Size = Numeric.MinMax(Size, 8.25f, 32f);
         return new Font(Font.FontFamily, Size, Font.Style);
      }

      public static Font AppropriateFont(Graphics g, float minFontSize, float maxFontSize, Size layoutSize,
                                         string s, Font f, out SizeF extent)
      {
         // If we have an unresizable font. Do not do the other stuff 
         if (maxFontSize == minFontSize)
         {
            f = new Font(f.FontFamily, minFontSize, f.Style);
         }

         extent = g.MeasureString(s, f);

         // When max is below min no fitting is attempted and the measured font is returned; equal
         // bounds also end here, after the font was forced to that size.
         if (maxFontSize <= minFontSize)
            return f;

         float hRatio = layoutSize.Height / extent.Height;
         float wRatio = layoutSize.Width / extent.Width;
         // The smaller ratio wins so the text fits both ways: a 200x40 box and text measuring
         // 100x10 at size 10 give ratios 4 and 2, so size 20, which is then clamped to the bounds.
         float ratio = (hRatio < wRatio) ? hRatio : wRatio;

         float newSize = f.Size * ratio;

         if (newSize < minFontSize)
            newSize = minFontSize;
         else if (newSize > maxFontSize)
            newSize = maxFontSize;

         f = new Font(f.FontFamily, newSize, f.Style);
         // Measured again so extent matches the font actually returned.
         extent = g.MeasureString(s, f);
         return f;
      }
   }

}
