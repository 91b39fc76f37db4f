/*
 * Status values where STATE_BREAK equals Invalid, -1, and STATE_END equals None, 0.
 */
namespace lannevik.Enum
{
    public enum Sys
    {
        Invalid=-1,
        None=0,
        Undefined=None,

        STATE_BREAK = Invalid,
        STATE_END = None,
        STATE_WORK = 1
    }
}
