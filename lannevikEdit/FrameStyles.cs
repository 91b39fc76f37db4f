using System;

namespace lannevik.Edit
{
    /// <summary>
    /// The rules drawn around and inside a table. The three line flags are what the TeX sequencer
    /// tests; each style the table editor cycles through carries its own bit besides its lines, so
    /// that the styles stay distinct values.
    /// </summary>
    [Flags]
    public enum FrameStyles
    {
        None = 0,
        OutsideVertical = 0x01,
        InsideVertical = 0x02,
        InsideHorizontal = 0x04,
        Outline = 0x08 | OutsideVertical,
        Vertical = 0x10 | OutsideVertical | InsideVertical,
        Horizontal = 0x20 | OutsideVertical | InsideHorizontal,
        Inline = 0x40 | InsideVertical | InsideHorizontal,
        Full = 0x80 | OutsideVertical | InsideVertical | InsideHorizontal
    }
}
