/*
 * Split characters, each value being its character's code, e.g. Comma 44.
 */
namespace lannevik.Types
{
    public enum SplitChars
    {
        Tab = 9,
        Comma = 44,
        Semicolon = 59,
        Pipeline = 124
    }
}
