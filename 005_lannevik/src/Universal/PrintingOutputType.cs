namespace lannevik.Universal
{
    /// <summary>
    /// Where a print job is sent: a printer, a preview, or a PDF.
    /// </summary>
    public enum PrintingOutputType
    {
        Printer,
        PreviewPrinter,
        Pdf
    }
}
