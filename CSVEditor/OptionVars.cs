/*
 * Plain container for user options; only LastReportUsed has an initial value, so Font and the
 * three lists stay null until filled.
 */
using System.Collections.Generic;

namespace CSVEditor
{
    public class OptionVars
    {
        public bool SplittingAutomaticSize;

        public bool SplittingShowData;

        public bool ZoomEditor;

        public System.Drawing.Font Font;

        public List<string> FindItems;

        public List<lannevik.Basic.SmartTextItem> SearchItems;

        public List<lannevik.Basic.SmartTextItem> ReplaceItems;

        public string LastReportUsed = "";

        public bool MenuOpRegisterCSV;

        public Enumerations.PrintingFormats LastPrintigFormat;
    }
}
