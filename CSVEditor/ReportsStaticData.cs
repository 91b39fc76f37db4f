/*
 * Holds one text field, SenderTopLine, for report data.
 */
using System.Windows.Forms;

namespace CSVEditor
{
    public class ReportsStaticData
    {
        public string SenderTopLine;        
    }
}
