/*
 * Carriage return and line feed codes that end a line.
 */
namespace lannevik.Types
{
    public enum LineBreakChars
    {
        Return = 0x0d,
        NewLine = 0x0a
    }
}
