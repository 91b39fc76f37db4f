/*
 * Names regions as numbered values; SystemDefault is 0, so an uninitialized enum field equals it.
 */
namespace lannevik.Types
{
    public enum WorldRegions
    {
        // Regardless
        SystemDefault = 0,

        // 000 01 == 1
        // 0.000001 - 1 / 1,000,000
        German = 1,

        // 000 01 == 0
        // 0.000001 - 1 / 1,000,000
        US = 2,

        // 000 01 == 0
        // 0.000001 - 1 / 1,000,000
        Europe = 3

    }
}
