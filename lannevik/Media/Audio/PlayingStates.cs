namespace lannevik.Media.Audio
{
    /// <summary>
    /// State of a media player as its owner sees it; a new player is Stopped. A pause by the user
    /// (ManualPaused) is kept apart from one made because the window was hidden (AutoPaused).
    /// </summary>
    public enum PlayingStates
    {
        Stopped,
        Loaded,
        Playing,
        ManualPaused,
        AutoPaused,
        Undefined
    }
}
