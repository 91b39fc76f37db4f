/*
 * Region choices, with SystemDefault as value 0.
 */
namespace lannevik.Universal
{
    public enum WorldRegions
	{
		SystemDefault,
		German,
		US,
		Europe
	}
}
