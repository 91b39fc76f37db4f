namespace lannevik.Keyboard
{
    /// <summary>
    /// What a hotkey action assignment does with its Action: RunProcess starts it as a program
    /// with the assignment's Parameters.
    /// </summary>
    public enum HotkeyActionType
    {
        RunProcess
    }
}
