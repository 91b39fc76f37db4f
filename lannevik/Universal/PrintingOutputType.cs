namespace lannevik.Universal
{
    /// <summary>
    /// Where a print job is sent: a printer, a preview, or a PDF.
    /// </summary>
    public enum PrintingOutputType
    {
        Printer,
        PreviewPrinter,
        Pdf,
        /// <summary>A printer chosen beforehand (PrinterSelectionSetting.PreselectedPrinter).</summary>
        PreselectedPrinter,
        /// <summary>The printing dialog asks each time.</summary>
        PrintingDialog,
        // The names PrinterSelectionDialog's selector buttons carry.
        Preview = PreviewPrinter,
        DefaultPrinter = Printer
    }
}
