/*
 * Column separators tab, comma, semicolon and pipe, stored as character codes.
 */
namespace lannevik.Text
{
    public enum SplitChars
    {
        Tab = (int)'\t',
        Comma = (int)',',
        Semicolon = (int)';',
        Pipeline = (int)'|'
    }
}
