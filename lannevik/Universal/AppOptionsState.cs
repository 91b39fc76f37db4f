namespace lannevik.Universal {
    /// <summary>
    /// Answer of the licence server on the program's options: granted, refused, or not known
    /// (no answer could be had or read).
    /// </summary>
    public enum AppOptionsState {
        Unknown,
        True,
        False
    }
}
