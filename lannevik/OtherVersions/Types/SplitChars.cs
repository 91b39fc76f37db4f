/*
 * Codes of the characters that split a line into fields.
 */
namespace lannevik.Types
{
    public enum SplitChars
    {
        Tab         = 0x09, // \t
        Comma       = 0x2c, // ,
        Semicolon   = 0x3b, // ;
        Pipeline    = 0x7c, // |
    }
}
