/*
 * Carriage return and line feed as character-code enum values.
 */
namespace lannevik.Text
{
    public enum LineBreakChars
    {
        Return = (int)'\r',
        NewLine = (int)'\n',
    }
}
