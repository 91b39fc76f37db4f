/*
 * Two split directions; FromLeft is 0, so unset values mean FromLeft.
 */
namespace lannevik.Types
{
    public enum SplitOrder
    {

        FromLeft = 0,

        FromRight = 1
    }
}
