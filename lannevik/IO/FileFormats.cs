namespace lannevik.IO
{
    /// <summary>
    /// File formats that <see cref="FileFormat"/> tells apart by content or extension.
    /// </summary>
    public enum FileFormats
    {
        Unknown,
        TXT,
        TextLog,
        SQLite3,
        dBase3,
        PDF1_4,
        Richtext,
        DoMOS,
        Documenter
    }
}
