/*
 * Gathers the application's shared state in one object: the log, the last-used file record, text
 * coding and encoding, the line and data grids, search and replace histories, options, colours,
 * font and event counters. The constructor sets only the defaults shown, so Lines, Data, Options,
 * font, Encoding and the search collections stay null until assigned.
 */
using System.Windows.Forms;

using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Structure;

namespace CSVEditor
{
    public class GlobalVars
    {
        public FormsCSV csv;

        /// <summary>
        /// Created by the field initializer, so it already exists when the constructor body runs.
        /// </summary>
        public lannevik.Sys.Log.Logfile log = new lannevik.Sys.Log.Logfile("CSVEditor", false);

        public PersistenceLastUsed current_using_data;

        public bool prepare_start_up;

        public lannevik.Basic.LimitedStringItemization FindItemization;

        public lannevik.Basic.SmartTextCollection SearchValues;

        public lannevik.Basic.SmartTextCollection ReplaceValues;

        public TextFileCoding CodingData;

        public System.Text.Encoding Encoding;

        public GridView Lines;

        public GridView Data;

        public bool well_typed;

        public int app_options_version;

        public bool prompt;

        public int in_event;

        public int auto_size_event;

        public int last_undo_counter;

        public System.Drawing.Color active_cell;

        public System.Drawing.Color inactive_cell;

        public OptionVars Options;

        public System.Drawing.Font font;

        internal Dialog.ZoomEdit zoom_edit;
        


        public GlobalVars(Form Root)
        {
            Credits.MasterKey = "<MASTER_KEY>";
            Credits.Scramble =  "<SCRAMBLE_KEY>";

            // Version number of the stored options layout, fixed at 2 here.
            app_options_version = 2;

            // The last-used record starts with empty strings and the BIN file type.
            current_using_data = new PersistenceLastUsed("", lannevik.IO.File.FileTypes.BIN, "");

            CodingData = new TextFileCoding();

            prepare_start_up = true;

            prompt = true;

            // Event and undo counters all start at zero.
            in_event = 0;

            auto_size_event = 0;

            last_undo_counter = 0;
        }
    }
}
