namespace lannevik.Database
{
    /// <summary>
    /// Column value types shared by the SQLite and dBase mappings (see ColumnTypeMapping).
    /// </summary>
    public enum ColumnTypes { String, Bool, Int32, Int64, Float, Double, Decimal, DateTime, Memo }
}
