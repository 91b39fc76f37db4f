/*
 * Runs a find and replace form whose actual searching and replacing is done by delegates supplied
 * by the caller. Callers set histories, callbacks and option states through the Init overloads
 * before the form loads. Load then creates the one SearchAndReplaceInfos object that every button
 * fills and passes to the callbacks. The callbacks report success through that object, and the
 * dialog uses the result to decide whether the next search restarts and whether Replace is
 * enabled. Text edits, deactivation and closing call the clear callback; closing also stores the
 * entered texts in the histories and saves the window position.
 */
using System;
using System.Windows.Forms;

using lannevik.Framework;

namespace lannevik.Dialog
{
    using lannevik.Generics.Actuator;
    using lannevik.Actuator;

    using lannevik.Types;
    using lannevik.Structure;
    using lannevik.Media.Audio;

    public partial class SearchAndReplaceDialog : xForm
    {
        public SearchAndReplaceDialog()
        {
            InitializeComponent();          
            
            comboBoxSearch.Items.Limit = 20;
            comboBoxReplace.Items.Limit = 20;

        }

        Framework.Persistence.TimedList<string> find_items;
        Framework.Persistence.TimedList<string> replace_items;

        /// <summary>
        /// Both histories are only read in Load and written in UpdateComboBoxLists, so this must be
        /// called before the form is shown; a null list leaves that history unused.
        /// </summary>
        public void Init(Framework.Persistence.TimedList<string> SearchItems,
                         Framework.Persistence.TimedList<string> ReplaceItems
                        )
        {
            find_items = SearchItems;
            replace_items = ReplaceItems;
        }

        lannevik.Basic.SmartTextCollection search_values;
        lannevik.Basic.SmartTextCollection replace_values;

        /// <summary>
        /// The collections become the combo boxes' histories and are updated in place.
        /// </summary>
        public void Init(lannevik.Basic.SmartTextCollection SearchValues, lannevik.Basic.SmartTextCollection ReplaceValues)
        {
            search_values = SearchValues;
            replace_values = ReplaceValues;
        }

        /// <summary>
        /// callback_search must be set before Search or Replace is pressed. A null replace or
        /// replace-all callback instead disables the matching controls in CheckInput.
        /// </summary>
        SearchDelegate callback_search;
        ReplaceDelegate callback_replace;
        SearchDelegate callback_replace_all;
        ReplaceDelegate callback_clear;

        public void Init(SearchDelegate SearchCallback,
                         ReplaceDelegate ReplaceCallback,
                         SearchDelegate ReplaceAllCallback,
                         ReplaceDelegate ClearCallback
                        ) 
        {
            callback_search = SearchCallback;
            callback_replace = ReplaceCallback;
            callback_replace_all = ReplaceAllCallback;
            callback_clear = ClearCallback;
        }
        
        /// <summary>
        /// The regex box is checked only when both flags are true. For example, RegularExpression
        /// true with RegularExpressionEnabled false leaves it unchecked and disabled. StartAt
        /// selects the matching radio button.
        /// </summary>
        public void Init(bool CaseSensitive, 
                         bool RegularExpression,
                         Structure.SearchAndReplace.StartPointTypes StartAt,
                         bool RegularExpressionEnabled
                        )
        {
            checkBoxCaseSensitive.Checked = CaseSensitive;
            checkBoxRegularExpression.Checked = RegularExpression & RegularExpressionEnabled;
            checkBoxRegularExpression.Enabled = RegularExpressionEnabled;

            RadioButtons.SetChecked(this, StartAt);
        }

        /// <summary>
        /// Created in Load and reused for every call, so IsFirstCall and WasSuccessfull carry over
        /// from one button press to the next. The dialog itself only ever sets WasSuccessfull to
        /// false, so a true value comes from the callbacks.
        /// </summary>
        Structure.SearchAndReplace.SearchAndReplaceInfos ri;

        private void ReplaceDialog_Load(object sender, System.EventArgs e)
        {
            Language.Paint(this);
            Scale(Setting.FontSize, true);
            Framework.Persistence.FormAndControls.FormPosRestore(this, Framework.Persistence.FormAndControls.FormResizeMode.Disabled);

            // Must exist before CheckInput at the end of Load, which reads ri.WasSuccessfull.
            ri = new Structure.SearchAndReplace.SearchAndReplaceInfos();
            ri.IsFirstCall = true;

            if (find_items != null)
            {
                comboBoxSearch.Init(find_items.List(), null, 3, 6, 20);
            }

            if (replace_items != null)
            {
                comboBoxReplace.Init(replace_items.List(), null, 3, 5, 20);
            }
            // These run after the TimedList calls, so when both kinds of history are set, the
            // SmartTextCollection is the one passed to Init last.
            if (search_values != null)
                comboBoxSearch.Init(search_values, null, 3, 6, 20);
            if (replace_values != null)
                comboBoxReplace.Init(replace_values, null, 3, 5, 20);

            CheckInput();
        }
        
        /// <summary>
        /// Records the current texts in the TimedList histories and in the combo boxes' own items.
        /// Called after Search, Replace All and on closing, but not after Replace.
        /// </summary>
        void UpdateComboBoxLists()
        {
            if (find_items != null)
                find_items.Put(comboBoxSearch.Text);
            if (replace_items != null)
                replace_items.Put(comboBoxReplace.Text);

            comboBoxSearch.Items.Update(comboBoxSearch.Text, null);
            comboBoxReplace.Items.Update(comboBoxReplace.Text, null);
        }

        /// <summary>
        /// Copies the current inputs and the checked start-point radio button into the shared ri;
        /// callers ignore the return value and use the field.
        /// </summary>
        Structure.SearchAndReplace.SearchAndReplaceInfos BuildInfos(Structure.SearchAndReplace.Modes Mode)
        {
            ri.Mode = Mode;
            ri.Find = comboBoxSearch.Text;
            ri.Replacement = comboBoxReplace.Text;

            RadioButtons.GetChecked(this, out ri.StartPointType);

            ri.CaseSensitive = checkBoxCaseSensitive.Checked;
            ri.IsRegularExpression = checkBoxRegularExpression.Checked;

            return ri;
	    }


        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void buttonSearch_Click(object sender, System.EventArgs e)
        {
            BuildInfos(Structure.SearchAndReplace.Modes.Search);
            callback_search(ri, true);
            // After a hit the next search continues (IsFirstCall false); after a miss it restarts
            // and a warning sound plays.
            ri.IsFirstCall = !ri.WasSuccessfull;

            if (!ri.WasSuccessfull)
                Sound.Warn();

            CheckInput();
            UpdateComboBoxLists();
	    }

        private void buttonReplace_Click(object sender, System.EventArgs e)
        {
            BuildInfos(Structure.SearchAndReplace.Modes.Replace);
            callback_replace(ri);
            // Enter also lands here, because buttonReplace is the form's AcceptButton. After
            // replacing, the search callback runs at once to find the next match, and its result
            // in ri decides in CheckInput whether Replace stays enabled.
            ri.IsFirstCall = !ri.WasSuccessfull;

            // automatischer Aufruf der Suche
            callback_search(ri, true);
            CheckInput();
	    }

        private void buttonReplaceAll_Click(object sender, System.EventArgs e)
        {
            BuildInfos(Structure.SearchAndReplace.Modes.ReplaceAll);

            // Forces a fresh start for the replace-all pass, then marks the search as continuing.
            ri.IsFirstCall = true;
            callback_replace_all(ri, true);
            ri.IsFirstCall = false;

            UpdateComboBoxLists();
	    }


        /// <summary>
        /// Search needs non-empty text. Replace also needs a replace callback and a successful last
        /// search. Replace All needs its callback and non-empty text. Without a replace callback,
        /// the replace label, text box and button all stay disabled.
        /// </summary>
        private void CheckInput()
        {
            bool ok = comboBoxSearch.Text != null && comboBoxSearch.Text != "";

            buttonSearch.Enabled = ok;

            if (callback_replace == null)
            {
                labelReplace.Enabled = false;
                comboBoxReplace.Enabled = false;
                buttonReplace.Enabled = false;
            }
            else
            {
                buttonReplace.Enabled = ok && ri.WasSuccessfull;
            }

            if (callback_replace_all == null)
            {
                buttonReplaceAll.Enabled = false;
            }
            else
            {
                buttonReplaceAll.Enabled = ok;
            }
        }

        /// <summary>
        /// Wired to the search box's ValueChanged. Any edit invalidates the last hit, so Replace
        /// stays disabled until a new search succeeds, and the next search restarts.
        /// </summary>
        private void comboBoxSearch_TextChanged(object sender, System.EventArgs e)
        {
            ri.WasSuccessfull = false;
            ri.IsFirstCall = true;
            CheckInput();

            if (callback_clear != null)
            {
                callback_clear(ri);
            }
        }

        
        /// <summary>
        /// Stores the histories before calling the clear callback, then saves the window position,
        /// which Load restores with resizing disabled.
        /// </summary>
        private void ReplaceDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            UpdateComboBoxLists();

            if (callback_clear != null)
            {
                callback_clear(ri);
            }

            Framework.Persistence.FormAndControls.FormPosSave(this);
        }

        /// <summary>
        /// ri is null until Load has run, so an earlier activation is skipped. Otherwise the next
        /// search restarts and Language.Paint runs again.
        /// </summary>
        private void ReplaceDialog_Activated(object sender, EventArgs e)
        {
            if (ri != null)
            {
                ri.IsFirstCall = true;
                Language.Paint(this);
            }
        }

        /// <summary>
        /// Calls the clear callback whenever focus leaves the dialog.
        /// </summary>
        private void ReplaceDialog_Deactivate(object sender, EventArgs e)
        {
            if (callback_clear != null)
            {
                callback_clear(ri);      
            }
        }

    }//class
}// namespace
