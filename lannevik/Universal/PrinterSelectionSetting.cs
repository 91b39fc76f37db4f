/*
 * Record of print output choices: output type, PDF target folder defaulting to the application
 * documents path, PDF tool path and preselected printer.
 */
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.IO;
using lannevik.Sys;
using lannevik.Threads;

namespace lannevik.Universal
{
    public class PrinterSelectionSetting : Database.RecordBase
    {
        public PrintingOutputType OutputType;
        public string PdfOutputPath = SpecialPathes.DocumentsLannevikAppNamePath;
        public string PdfToolPathFilename = "";
        public PrinterSetting PreselectedPrinter = new PrinterSetting();
    }
}
