/*
 * Modal, always-on-top notice window that shows an RTF file and a "show again" checkbox; the
 * dialog result tells the caller whether to keep showing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using lannevik.Framework;
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.IO;
		

namespace lannevik.Dialog
{
   public partial class ApplicationFirstRun : Form
   {
      public ApplicationFirstRun()
      {
         InitializeComponent();
         Language.Paint(this);
         DialogScaling.ScaleDialog(this);
      }

      private void lannevik_dialog_first_run_Load(object sender, EventArgs e)
      {
         this.Text = Credits.Name;
         Icon = Credits.Icon;
      }


      public void Init(string Filename, bool ShowAlwaysEnabled)
      {
         string filename = SpecialPathes.AutoPath(Filename);
         // The name is resolved by SpecialPathes.AutoPath before LoadFile reads it as rich text.
         richTextBoxInfos.LoadFile(filename);
         checkBox_ShowAgain.Checked = ShowAlwaysEnabled;
      }

      private void okCancel_Choosen(OkCancelResults Result)
      {
         switch (Result)
         {
            case OkCancelResults.Ok:
               DialogResult dialogresult = DialogResult.OK;
               if (!checkBox_ShowAgain.Checked) dialogresult = DialogResult.No;
               // Setting DialogResult closes the modal form; OK means show again, No means the
               // checkbox was cleared.
               DialogResult = dialogresult;
               break;

            // Cancel leaves the form open, since CloseFormOn is None.
            case OkCancelResults.Cancel:
               break;

            default:
               break;
         }
      }
      public static DialogResult DiaplayDialog(Form Owner)
      {
         ApplicationFirstRun f = new ApplicationFirstRun();
         // The stored FirstRun flag sets the checkbox's starting state.
         f.Init("firstrun.rtf", Persistence.Data.FirstRun);

         return f.ShowDialog(Owner);
      } 
   }
}
