/*
 * Non-modal find/replace window with no search logic of its own: each button fills one shared
 * Infos object from the controls and hands it to a delegate from the owner. The Init overloads
 * must run before showing it, since Load reads the history lists and the handlers call the
 * delegates without null checks. Success reported back in Infos decides whether the next search
 * continues or restarts and whether Replace is enabled.
 */
using System;
using System.Windows.Forms;

using lannevik.Framework;
using lannevik.Basic;
using lannevik.Actuator;
using lannevik.Generic.Actuator;
using lannevik.Media.Audio;
using lannevik.Structure;
using lannevik.Structure.SerachAndReplace;

namespace lannevik.Dialog
{
   public partial class SearchAndReplace : Form
   {
      SmartTextCollection search_values;
      SmartTextCollection replace_values;

      SearchReplaceDelegate callback_search;
      SearchReplaceDelegate callback_replace;
      SearchReplaceDelegate callback_replace_all;
      SearchReplaceDelegate callback_clear;

      /// <summary>
      /// Created in Load and reused for all calls, so first_call and successfull carry over from
      /// one button press to the next.
      /// </summary>
      Infos ri;


      public SearchAndReplace()
      {
         InitializeComponent();
         DialogScaling.ScaleDialog(this);
         Language.Paint(this);

         // Both history lists get a Limit of 20.
         comboBoxSearch.Items.Limit = 20;
         comboBoxReplace.Items.Limit = 20;
      }

      //
      // -------------------------------------------------------------------------------------------
      //
      public void Init(PersistenceData PersistenceData)
      {
         // Restores the saved window position through Persistence, the counterpart of FormPosSave
         // in FormClosing.
         Persistence.FormPosRestore(this, false);
      }

      public void Init(SmartTextCollection SearchValues, SmartTextCollection ReplaceValues)
      {
         search_values = SearchValues;
         replace_values = ReplaceValues;
      }

      public void Init(SearchReplaceDelegate SearchCallback, SearchReplaceDelegate ReplaceCallback, SearchReplaceDelegate ReplaceAllCallback, SearchReplaceDelegate ClearCallback)
      {
         callback_search = SearchCallback;
         callback_replace = ReplaceCallback;
         callback_replace_all = ReplaceAllCallback;
         callback_clear = ClearCallback;
      }

      public void Init(bool CaseSensitive, bool RegularExpression, StartPoints StartAt)
      {
         checkBoxCaseSensitive.Checked = CaseSensitive;
         checkBoxRegularExpression.Checked = RegularExpression;

         RadioButtons.SetChecked(this, StartAt);
      }

      //
      // -------------------------------------------------------------------------------------------
      //
      private void ReplaceDialog_Load(object sender, EventArgs e)
      {
         ri = new Infos();
         ri.first_call = true;

         // The boxes are only initialised when the owner passed lists through Init before the form
         // loaded.
         if (search_values != null) comboBoxSearch.Init(search_values, null, 3, 10, 20);
         if (replace_values != null) comboBoxReplace.Init(replace_values, null, 3, 5, 20);


         // With an empty search text, Search, Replace and Replace All start disabled.
         CheckInput();
      }

      //
      // -------------------------------------------------------------------------------------------
      //

      private void UpdateComboBoxLists()
      {
         comboBoxSearch.Items.Update(comboBoxSearch.Text, null);
         comboBoxReplace.Items.Update(comboBoxReplace.Text, null);
      }
      //
      // -------------------------------------------------------------------------------------------
      //
      private Infos BuildInfos(Modes Mode)
      {
         ri.Mode = Mode;

         ri.search_for = comboBoxSearch.Text;
         ri.replace_with = comboBoxReplace.Text;

         RadioButtons.GetChecked(this, out ri.start_at);

         ri.case_sensitive = checkBoxCaseSensitive.Checked;
         ri.regular_expression = checkBoxRegularExpression.Checked;

         return ri;
      }

      private void buttonCancel_Click(object sender, EventArgs e)
      {
         Close();
      }

      private void buttonSearch_Click(object sender, EventArgs e)
      {
         BuildInfos(Modes.Search);
         callback_search(ri);

         // A hit lets the next click continue from it; a miss plays a warning and makes the next
         // click start over.
         ri.first_call = !ri.successfull;
         if (!ri.successfull) Sound.Warn();

         CheckInput();
         UpdateComboBoxLists();
      }
      private void buttonReplace_Click(object sender, EventArgs e)
      {
         BuildInfos(Modes.Replace);
         // Replaces the current hit, then searches straight away for the next one, continuing only
         // if the replace succeeded.
         callback_replace(ri);

         ri.first_call = !ri.successfull;
         callback_search(ri);

         CheckInput();
      }
      private void buttonReplaceAll_Click(object sender, EventArgs e)
      {
         BuildInfos(Modes.ReplaceAll);
         // first_call is true only for the duration of the callback.
         ri.first_call = true;
         callback_replace_all(ri);
         ri.first_call = false;

         UpdateComboBoxLists();
      }
      private void CheckInput()
      {
         bool enable = comboBoxSearch.Text != null && comboBoxSearch.Text != "";

         buttonSearch.Enabled = enable;
         // Replace needs a current hit: successfull, which this dialog only ever clears, must have
         // been set by a callback.
         buttonReplace.Enabled = enable && ri.successfull;
         buttonReplaceAll.Enabled = enable;
      }

      private void comboBoxSearch_TextChanged(object sender, EventArgs e)
      {
         // A changed search text drops the current hit, so the next search restarts and Replace is
         // disabled.
         ri.successfull = false;
         ri.first_call = true;
         CheckInput();
         callback_clear(ri);
      }

      private void ReplaceDialog_FormClosing(object sender, FormClosingEventArgs e)
      {
         // The current texts go into the history before the clear callback runs and the position
         // is saved.
         UpdateComboBoxLists();
         callback_clear(ri);

         Persistence.FormPosSave(this, false);

         search_values = comboBoxSearch.Items;
         replace_values = comboBoxReplace.Items;
      }

      private void ReplaceDialog_Activated(object sender, EventArgs e)
      {
         // ri is null until Load has run, hence the guard; each reactivation makes the next search
         // restart.
         if (ri != null)
         {
            ri.first_call = true;

            // New Feature: every time the dialog gets activated, eg. User changes window
            //              the language pack may have changed that the texts need to be 
            //              updated
            Language.Paint(this);
         }
      }

      private void ReplaceDialog_Deactivate(object sender, EventArgs e)
      {
         // Runs on every focus loss, passing ri as it stands.
         callback_clear(ri);
      }
   }
}
