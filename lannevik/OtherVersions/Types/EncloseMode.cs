/*
 * Four enclosing levels, All through None, valued 0 to 3.
 */
namespace lannevik.Types
{
    public enum EncloseMode
    {
        All,
        Compact,
        Minimal,
        None
    }
}
