/*
 * Enclosing levels All, Compact and Minimal, numbered 0 to 2.
 */
namespace lannevik.Text
{
    public enum EncloseMode
    {
        All = 0,
        Compact = 1,
        Minimal = 2
    }
}
