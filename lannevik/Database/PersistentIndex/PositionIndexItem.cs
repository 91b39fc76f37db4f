/*
 * Pairs a long Id with a long DatasetPosition.
 */
namespace lannevik.Database.PersistentIndex
{
    public class PositionIndexItem
    {
        public long Id;
        public long DatasetPosition;
    }
}
