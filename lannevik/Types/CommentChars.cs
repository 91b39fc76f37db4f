/*
 * Three comment markers, each member's value being its character's code.
 */
namespace lannevik.Types
{
    public enum CommentChars
    {
        Raute = '#',
        Backslash = '\\',
        Paragraph = '§'
    }
}
