/*
 * Three class kinds valued 0 to 2; the COMPACT_ names alias 1 and 2.
 */
namespace lannevik.Universal
{
    public enum CompactClassTypes
    {
		IsNotAStructuredClass,
		IsStructuredClassButNotCompact,
		IsCompactClass,
		COMPACT_STRUCTURE = IsStructuredClassButNotCompact,
		COMPACT_VALUE = IsCompactClass
    }
}
