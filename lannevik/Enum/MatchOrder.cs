/*
 * Match kinds from None to Part; IsIncluded is an alias sharing Part's value 4.
 */
namespace lannevik.Enum
{
    public enum MatchOrder
    {
        None=0,
        Full=1,
        Left=2,
        Right=3,
        Part=4, IsIncluded=Part
    }
}
