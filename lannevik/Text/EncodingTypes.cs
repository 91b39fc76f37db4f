/*
 * Text encoding kinds; Unknown is 5, placed before ExtendedASCII at 6.
 */
namespace lannevik.Text
{
    public enum EncodingTypes
    {
        UTF8 = 0,
        ANSI = 1,
        ASCII = 2,
        UTF16LE = 3,
        UTF16BE = 4,
        Unknown = 5,
        ExtendedASCII = 6
    }
}
