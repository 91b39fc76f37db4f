/*
 * Match placements Full, Left, Right and Contains, with None as 0.
 */
namespace lannevik.Universal
{
    public enum MatchOrder
    {
		None,
        Full,
		Left,
		Right,
		Contains
    }
}
