/*
 * Applies the configured font size to a form at run time: records the form's base scaling values,
 * then sets the adapted font on the form and on direct MenuStrip or ToolStrip children.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using lannevik.Basic;
using lannevik.Framework;

namespace lannevik.Dialog
{
   public static class DialogScaling
   {
      public static void ScaleDialog(this Form Form)
      {
         ScaleDialog(Form, Handles.FontSize);
      }
      public static void ScaleDialog(this Form Form, decimal FontSize)
      {
         ScaleDialog(Form, (float)FontSize);
      }
      public static void ScaleDialog(this Form Form, double FontSize)
      {
         ScaleDialog(Form, (float)FontSize);
      }
      public static void ScaleDialog(this Form Form, float FontSize)
      {
         bool is_designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
         if (is_designtime)
         {
            return;
         }

         // Must come before the font change so the stored base values are the ones from before
         // scaling; later calls for the same form keep the first record.
         FontScaling.SetBaseValues(Form);

         // http://stackoverflow.com/questions/2159068/why-does-form-font-have-no-effect
         Form.Font = FontScaling.AdaptedFont(Form, FontSize);

         foreach (Control control in Form.Controls)
         {
            // Exact type names are compared, so subclasses and nested strips are not reached;
            // other controls are left to the form's font.
            switch (control.GetType().ToString())
            {
               case "System.Windows.Forms.MenuStrip":
                  {
                     control.Font = FontScaling.AdaptedFont(control.Font, FontSize);
                     break;
                  }
               case "System.Windows.Forms.ToolStrip":
                  {
                     control.Font = FontScaling.AdaptedFont(control.Font, FontSize);
                     break;
                  }

               default:
                  break;
            }
         }
      }
   }
}
