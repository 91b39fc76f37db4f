/*
 * Pairs a value of type T with a long SelfPosition.
 */
namespace lannevik.Database.PersistentIndex
{
    public class SelfPositionItem<T>
    {
        public long SelfPosition;

        public T Value;
    }
}
