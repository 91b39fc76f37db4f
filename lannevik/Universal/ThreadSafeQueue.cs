/*
 * Renames ConcurrentQueue's enqueue and dequeue as Push and Pop. Pop returns default(T) when the
 * queue is empty.
 */
using System.Collections.Concurrent;

namespace lannevik.Universal
{
    public class ThreadSafeQueue<T> : ConcurrentQueue<T>
    {
        public void Push(T Object)
            => Enqueue(Object);
        public T Pop()
        { TryDequeue(out T Object); return Object; }
    }
}
