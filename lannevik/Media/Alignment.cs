using System;

namespace lannevik.Media
{
    /// <summary>
    /// Place of a picture within its frame: one horizontal and one vertical flag; with none or
    /// several of one direction the picture is centred in it.
    /// </summary>
    [Flags]
    public enum Alignment
    {
        Left = 1,
        Center = 2,
        Right = 4,
        Top = 8,
        Middle = 16,
        Bottom = 32,
        Default = Center | Middle
    }
}
