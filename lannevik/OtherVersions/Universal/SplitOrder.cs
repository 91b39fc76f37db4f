/*
 * The end a split starts from: FromLeft 0, FromRight 1.
 */
namespace lannevik.Universal
{
    public enum SplitOrder
    {
        FromLeft,
        FromRight,
    }
}
