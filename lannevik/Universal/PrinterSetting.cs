/*
 * Holds only the name of a printer.
 */
using lannevik.Dialog;
using lannevik.Types;

namespace lannevik.Universal
{
    public class PrinterSetting 
    {
        public string PrinterName;
    }
}
