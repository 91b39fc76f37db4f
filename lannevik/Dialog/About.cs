/*
 * Shows a modal, fixed-size credits box: the constructor scales fonts, the Load handler fills the
 * read-only rich text, caption and icon from Credits, and Display shows it owned by the caller's
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using lannevik.Framework;
using lannevik.Actuator;
using lannevik.Structure;

namespace lannevik.Dialog
{
   public partial class About : xForm
   {
      //
      // -------------------------------------------------------------------------------------------
      //
      public About()
      {
         InitializeComponent();
         // Scaling runs after InitializeComponent so the designer's controls already exist and
         // receive the adapted font.
         DialogScaling.ScaleDialog(this);
      }

      //
      // -------------------------------------------------------------------------------------------
      //
      private void btnOkClick(object sender, EventArgs e)
      {
         Close();
      }

      private void on_load(object sender, EventArgs e)
      {
         Language.Paint(this);
         richTextBox.Rtf = Credits.About;
         this.Text = Credits.Name;
         this.Icon = Credits.Icon;
      }

      public static void Display(Form Owner)
      {
         About f = new About();
         DialogResult result = f.ShowDialog(Owner);
      }
   }
}
