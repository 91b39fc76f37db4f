/*
 * Two lock-guarded queues backed by a List<T>: Fifo hands items out in push order and Lifo in
 * reverse. Both return default(T) from Pop when empty.
 */
namespace lannevik.Generics;

using System.Collections.Generic;

public class Fifo<T>
{
    private List<T> stack = new List<T>();
    private int length;

    /// <summary>
    /// Returns the count after this push, read once the lock has been released.
    /// </summary>
    public int Push(T Item)
    {
        lock (stack)
        {
            stack.Add(Item);
            length++;
        }
        return length;
    }

    public T Pop()
    {
        T item;
        lock (stack)
        {
            if (length == 0)
                return default(T);
            item = stack[0];
            stack.RemoveAt(0);
            length--;
        }
        return item;
    }

    public int Count
    {
        get { return length; }
    }
}

public class Lifo<T>
{
    private List<T> stack = new List<T>();
    private int length;

    public int Push(T Item)
    {
        lock (this)
        {
            // Inserting at index 0 puts the newest item where Pop reads, so pushing 1 and then 2
            // pops 2 first.
            stack.Insert(0, Item);
            length++;
        }
        return length;
    }

    public T Pop()
    {
        T item;
        lock (this)
        {
            if (stack.Count == 0)
                return default(T);
            item = stack[0];
            stack.RemoveAt(0);
            length--;
        }
        return item;
    }

    public int Count
    {
        get { return length; }
    }
}
