namespace CSVEditor.Enumerations
{
    /// <summary>
    /// Column types offered by the column edit dialog, in the order of its texts.
    /// </summary>
    public enum ColumnTypes
    {
        String,
        Text,
        Int32,
        Int64,
        Float,
        Double,
        Decimal,
        DateTime
    }

    /// <summary>
    /// A save (Save, AskAll, Normal) becomes the current file; an export does not.
    /// </summary>
    public enum SaveModes
    {
        Normal,
        Save = Normal,
        AskAll = Normal,
        Export
    }

    public enum SortDirections
    {
        Ascending,
        Descending
    }

    public enum PrintingFormats
    {
        Print,
        Report
    }

    /// <summary>
    /// Same order as Main.MarkContent.
    /// </summary>
    public enum MarkTwins
    {
        ExceptOne,
        All
    }
}
