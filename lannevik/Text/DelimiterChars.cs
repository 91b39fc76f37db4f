/*
 * Delimiter characters as character-code values; only space is defined.
 */
namespace lannevik.Text
{
    public enum DelimiterChars
    {
        Space = (int)' ',
    }
}
