namespace lannevik.Structure.SerachAndReplace
{
/// <summary>
/// What a search-and-replace call does.
/// </summary>
public enum Modes
{
Search,
Replace,
ReplaceAll
}

/// <summary>
/// Where a search starts. Top, CurrentPosition and Selection are the names of the dialog's radio
/// buttons; the other names are spellings of them.
/// </summary>
public enum StartPoints
{
Top,
CurrentPosition,
Selection,
StartOfText = Top,
CursorPosition = CurrentPosition,
StartOfSelection = Selection
}
}
