/*
 * Characters that can start a comment, each stored as its character code.
 */
namespace lannevik.Text
{
    public enum CommentChars
    {
        Raute = (int)'#',
        Backslash = (int)'\\',
        Paragraph = (int)'§'
    }
}
