/*
 * Token delimiter codes; space, 0x20, is the only member.
 */
namespace lannevik.Types
{
    public enum DelimiterChars
    {
        Space    = 0x20, // " "
    }
}
