/*
 * Byte codes of characters that can begin a comment.
 */
namespace lannevik.Types
{
    public enum CommentChars
    {
        Raute       = 0x23, // #
        Backslash   = 0x5c, // \
        Paragraph   = 0xa7, // §
    }
}
