namespace lannevik.IO.Block
{
    /// <summary>
    /// The device behind a <see cref="BlockDevice"/>.
    /// </summary>
    public enum StreamTypes
    {
        File = 0,
        Ftp,
        WebDav,
        MongoDB,
        MemoryStream,
        Undefined
    }

    /// <summary>
    /// How a <see cref="BlockWriter"/> opens a file: a new or emptied file, or appending to an
    /// existing one. The other names are spellings of CreateNew.
    /// </summary>
    public enum OpenModes
    {
        CreateNew,
        Create = CreateNew,
        Overwrite = CreateNew,
        Write = CreateNew,
        binary_straight_write = CreateNew,
        Append
    }

    /// <summary>
    /// The outcome of a <see cref="Transfer"/>.
    /// </summary>
    public enum WorkingStates
    {
        Ok,
        Skipped,
        SourceFail,
        TargetFail,
        AttributeFail,
        GeneralFail
    }
}
