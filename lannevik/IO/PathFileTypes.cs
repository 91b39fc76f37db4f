namespace lannevik.IO
{
    /// <summary>
    /// What a <see cref="PathFile"/> names: a file, a local path (with a drive letter) or a network
    /// path ("\\server\share").
    /// </summary>
    public enum PathFileTypes
    {
        Unknown,
        File,
        LocalDir,
        NetDir
    }
}
