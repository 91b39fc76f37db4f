/*
 * Both is 3, the bitwise OR of ToLeft (1) and ToRight (2).
 */
namespace lannevik.Types
{
    public enum Direction
    {
        ToLeft = 1,
        ToRight = 2,
        Both = 3        
    }
}
