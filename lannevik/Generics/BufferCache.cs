using System;
using System.Collections.Generic;

namespace lannevik.Generics
{
    /// <summary>
    /// Buffer bereitstellen. Ist ein Puffer verfügbar, dann wird dieser übergeben, wenn er 
    /// groß genug ist. Wenn der aufrufenden Klasse die Puffergröße zu groß ist, so kann
    /// die aufrufende Klasse den Puffer wieder an die BufferCache-Klasse zurück übergeben.
    /// Der zurückgegebene Puffer wird in einer geordneten Reihe wieder vorgehalten 
    /// zur weiteren Wiederverwendung.
    /// Der Vorteil dabei ist, dass der LAGE bezogen auf die Größe der Objekte ausgelagert
    /// wird und nur noch zum Erstellen von neuen Puffern benötigt wird.
    /// </summary>
    public class BufferCache<T>
    {
        /// <summary>
        /// Kept sorted by ascending Length, so index 0 is always the smallest buffer and the first
        /// fitting entry in Pop is the smallest that fits.
        /// </summary>
        private List<T[]> cached = new List<T[]>();
        /// <summary>
        /// 0x14 is 20 entries; the constructor always overwrites it.
        /// </summary>
        private int capacity = 0x14;

        public BufferCache(Int32 Capacity)
        {
            this.capacity = Capacity;
        }

        /// <summary>
        /// Gets/Sets the max amount of buffer to cache.
        /// </summary>
        public Int32 Capacity
        {
            get
            {
                return capacity;
            }
            set
            {
                this.capacity = value;
            }
        }

        /// <summary>
        /// Cache given Buffer. If Capacity is reached, the smallest
        /// entry would be removed.
        /// </summary>
        public Boolean Push(T[] BufferToCache)
        {
            // Empty arrays are refused; a null array throws here before the lock is taken.
            if (BufferToCache.Length == 0)
                return false;

            lock (cached)
            {
                int i = 0;

                // Sort by length of buffer
                for (; i < cached.Count; i++)
                    if (cached[i].Length > BufferToCache.Length) // Not same size
                        break;

                // Inserting before the first longer buffer puts equal lengths after existing ones,
                // e.g. lengths [4,8,16] plus 8 gives [4,8,8,16].
                if (i < cached.Count) cached.Insert(i, BufferToCache);
                else cached.Add(BufferToCache);


                // Trimming from index 0 drops the smallest buffers first; a Capacity of zero or
                // less empties the list after every Push, yet Push still returns true.
                while (cached.Count > capacity)
                    cached.RemoveAt(0);
            }

            return true;
        }

        /// <summary>
        /// Pop a buffer of T, that is at least as large as the
        /// requested size. If a buffer is provided, which is larger than
        /// requested, then this larger buffer is selected. If none is
        /// available, a  buffer with the requested size is created.
        /// </summary>
        /// <param name="MinBufferSize">Requested smallest buffer size</param>
        public T[] Pop(Int32 MinBufferSize)
        {
            int i;
            // Declared dynamic, so the return converts back to T[] at runtime.
            dynamic cs = null;

            lock (cached)
            {
                try
                {
                    // The scan is ascending, so the smallest buffer with Length >= MinBufferSize
                    // is taken, e.g. request 10 from [4,8,16,32] returns the 16.
                    for (i = 0; i < cached.Count; i++)
                    {
                        if (cached[i].Length >= MinBufferSize)
                        {
                            cs = cached[i];
                            cached.RemoveAt(i);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // A new array has exactly MinBufferSize elements; a negative size throws here, outside
            // the lock.
            if (cs == null)
                cs = new T[MinBufferSize];


            return cs;
        }

        /// <summary>
        /// Pops a buffer of T, that is at least as large as the
        /// requested MinBufferSize, but no bigger than MaxBufferSize.
        /// If a buffer is provided, which is larger than
        /// requested, then this larger buffer is selected. If none is
        /// available, a  buffer with the requested size is created.
        /// </summary>
        public T[] Pop(Int32 MinBufferSize, Int32 MaxBufferSize)
        {
            int i;
            dynamic cs = null;

            // Reversed bounds are swapped, so Pop(64, 16) acts like Pop(16, 64).
            if (MinBufferSize > MaxBufferSize)
            {
                var swap = MinBufferSize;
                MinBufferSize = MaxBufferSize;
                MaxBufferSize = swap;
            }

            lock (cached)
            {
                for (i = 0; i < cached.Count; i++)
                {
                    // Only a buffer within both bounds qualifies; a larger cached buffer is left
                    // in place.
                    if (cached[i].Length >= MinBufferSize && cached[i].Length <= MaxBufferSize)
                    {
                        cs = cached[i];
                        cached.RemoveAt(i);
                        break;
                    }
                }
            }

            if (cs == null)
                cs = new T[MinBufferSize];


            return cs;
        }
    }

}
