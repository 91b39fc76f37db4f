namespace lannevik.IO
{
    /// <summary>
    /// What a filter rule does with the items it matches. Nothing: no rule decided.
    /// </summary>
    public enum IncludeExcludeMode
    {
        Include,
        Exclude,
        ExlcudeCompare,
        Nothing
    }

    /// <summary>
    /// Whether a filter rule applies to files (Path) or to folders (Directory).
    /// </summary>
    public enum IncludeExcludeType
    {
        Path,
        Directory
    }
}
