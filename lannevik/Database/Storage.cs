/*
 * Stores variable-length byte values by key in one stream, in regions whose size is rounded up to
 * the page size. A key index maps each key to its StorageItem, which holds its position and region
 * size, and a leak index keeps freed regions by size so Store can reuse them. Each region starts
 * with a 4-byte header whose low four bits are 9 on a stored record and 6 on a freed one, with the
 * region size in the other bits. Load checks that header and the key stored in the region before
 * it returns a value.
 */
namespace lannevik.Database
{
    using lannevik.Database.PersistentIndex;
    using lannevik.Transform;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;

    public partial class SeOS
    {
        public class Storage<TKey> : IDisposable where TKey : IComparable
        {
            #region Sizes calculating

            /// <summary>
            /// Looked up in Serializer.Serializers by the constructor; a key type with no
            /// registered serializer makes the constructor throw.
            /// </summary>
            private readonly Serializer.ISerializer<TKey> key_serializer;    // Serialisierung des Key Feldes

            private string debug_info;
            private Stream storage_stream;             // storing datas
            private const int sizeof_value = 0;      // Wert der Größe 0, da Value variabel, und somit die Länge im Stream
            /// <summary>
            /// Fixed serialized key size taken from Serializer.SizeOfItem. When it is zero, Store
            /// counts four more bytes per record.
            /// </summary>
            private readonly int sizeof_key;

            #endregion Sizes calculating

            #region Índexes

            /// <summary>
            /// Maps each key to its StorageItem. SeOS also reads it directly to count records, list
            /// ids and sort them by position.
            /// </summary>
            internal StorageObjectsIndex<TKey> key_index;  // Fast index for looking via Key
            /// <summary>
            /// Freed regions keyed by their page size, filled by Remove and by Store when a record
            /// outgrows its region.
            /// </summary>
            private StorageLeakIndex leak_index;        // index storing the leaks of datas

            #endregion Índexes

            private bool disposing = false;

            public Storage(string DebugInfo, Stream Stream, Stream ValueIndexStream, Stream LeakIndexStream)
            {
                debug_info = DebugInfo;
                storage_stream = Stream;
                try
                {
                    key_serializer = Serializer.Serializers[typeof(TKey)] as Serializer.ISerializer<TKey>;
                    sizeof_key = Serializer.SizeOfItem[typeof(TKey)];
                }
                catch (Exception)
                {
                    throw new Exception("DoMOS: Serializer missed: " + typeof(TKey).ToString());
                }
                key_index = new StorageObjectsIndex<TKey>(DebugInfo + "KeyIndex", ValueIndexStream);
                leak_index = new StorageLeakIndex(DebugInfo + "LeakIndex",
                    LeakIndexStream, null, null, new LeakIndexItemSerializer());
            }

            /// <summary>
            /// A second call returns at once; only the first call closes the stream and both
            /// indexes.
            /// </summary>
            public virtual void Dispose()
            {
                lock (this)
                {
                    if (disposing)
                    {
                        return;
                    }

                    disposing = true;
                    storage_stream.Close();
                    key_index.Dispose();
                    leak_index.Dispose();
                }
            }

            public void Flush()
            {
                storage_stream.Flush();
                key_index.Flush();
                leak_index.Flush();
            }

            public byte[] this[TKey Key]
            {
                get
                {
                    return Load(Key);
                }
                set
                {
                    Store(Key, value);
                }
            }

            /// <summary>
            /// Seeks to the item's position and checks the header, then the key read back from the
            /// region, so a region that does not match throws instead of returning another record's
            /// bytes. For an item with page size 256 the header must read 256 | 9, which is 265.
            /// </summary>
            public byte[] Load(TKey Key)
            {
                byte[] temp = new byte[4];
                byte[] data;
                lock (this)
                {
                    // An unknown key throws KeyNotFoundException, which GetOne turns into Failure.
                    if (!key_index.ContainsKey(Key))
                    {
                        throw new KeyNotFoundException();
                    }
                    byte[] key_data;
                    var item = key_index[Key] as StorageItem<TKey>;
                    storage_stream.Position = item.Position;
                    storage_stream.Read(temp, 0, 4);
                    int i = BitConverter.ToInt32(temp, 0);
                    if ((i & 0xF) != 9)
                    {
                        throw new AggregateException("Data invalid!");
                    }
                    // The size bits must equal the page size recorded in the key index.
                    if ((i & 0x7FFFFFF0) != item.PagingSize)
                    {
                        throw new AggregateException("Page size fault!");
                    }

                    (data, key_data) = KeyValueIndex.ReadStream(debug_info, storage_stream, 0, sizeof_key);
                    var key = key_serializer.Deserialize(key_data);
                    if (key.CompareTo(Key) != 0)
                    {
                        throw new AggregateException("Key mismatch!");
                    }
                }
                return data;
            }

            /// <summary>
            /// Writes Value under Key. The key's own region is reused when the new data fits;
            /// otherwise that region is freed and a free region of sufficient size is taken, or the
            /// stream grows.
            /// </summary>
            public void Store(TKey Key, byte[] Value)
            {
                lock (this)
                {
                    var keybytes = key_serializer.Serialize(Key);
                    var valuebytes = Value;
                    byte[] temp;
                    long pos;
                    int paging_size;
                    // The used size counts the 4-byte header, the key and the value, plus 4 when
                    // keys have no fixed size, plus 4 in every case. With a fixed 8-byte key and a
                    // 100-byte value that is 4 + 8 + 100 + 4 = 116.
                    int used_size = 4 + keybytes.Length + valuebytes.Length;
                    if (sizeof_key == 0)
                    {
                        used_size += 4;
                    }
                    used_size += 4;

                    // Paging size must be fitting to PAGE_SIZE, later we can use to lower memory 256, 128
                    paging_size = ((used_size + page_size - 1) / page_size) * page_size;
                    pos = 0;

                    LeakIndexItem tmpitem;
                    StorageItem<TKey> item = null;
                    // An existing record keeps its region when the new size fits. A larger record
                    // marks the old region freed and files it in the leak index before a new
                    // region is found.
                    if (key_index.ContainsKey(Key))
                    {
                        item = key_index[Key] as StorageItem<TKey>;
                        if (paging_size > item.PagingSize)
                        {
                            storage_stream.Position = item.Position;
                            temp = BitConverter.GetBytes(item.PagingSize & 0x7FFFFFF0 | 6);
                            storage_stream.Write(temp, 0, 4);
                            leak_index.Add(item.PagingSize, new LeakIndexItem
                            {
                                LeakPosition = item.Position,
                                Size = item.PagingSize
                            });
                            item = null;
                        }
                        else
                        {
                            // The existing larger page size is kept, so the header still matches
                            // what the key index holds.
                            paging_size = item.PagingSize;
                            pos = item.Position;
                        }
                    }
                    if (item == null)
                    {
                        // FindLeak may return a region larger than requested. Its whole size is
                        // then used, so the header and the key index describe the real region.
                        tmpitem = leak_index.FindLeak(paging_size);
                        if (tmpitem != null)
                        {
                            paging_size = tmpitem.Size & 0x7FFFFFF0;
                            pos = tmpitem.LeakPosition;
                        }
                        else
                        {
                            // No free region fits: the data is appended by growing the stream by
                            // one padded region.
                            pos = storage_stream.Length;
                            storage_stream.SetLength(pos + paging_size);
                        }
                        item = new StorageItem<TKey>()
                        {
                            Key = Key,
                            Position = pos,
                            PagingSize = paging_size,
                            UsedSize = used_size
                        };
                        key_index[Key] = item;
                    }
                    else
                    {
                        key_index[Key] = item;
                    }
                    storage_stream.Position = pos;
                    // The header carries the page size in the high bits and 9 in the low four
                    // bits, the mark Load requires. The key and value follow through
                    // KeyValueIndex.WriteStream.
                    storage_stream.Write(BitConverter.GetBytes(paging_size & 0x7FFFFFF0 | 0x9), 0, 4);
                    KeyValueIndex.WriteStream(debug_info, storage_stream, 0, valuebytes, sizeof_key, keybytes);
                }
            }

            /// <summary>
            /// Marks the region freed by rewriting its header with 6, files the region in the leak
            /// index under its page size and drops the key. An unknown key is ignored.
            /// </summary>
            public void Remove(TKey Key)
            {
                lock (this)
                {
                    if (key_index.Keys.Contains(Key))
                    {
                        var item = key_index[Key] as StorageItem<TKey>;
                        storage_stream.Position = item.Position;
                        byte[] bytes = BitConverter.GetBytes(item.PagingSize & 0x7FFFFFF0 | 6);
                        storage_stream.Write(bytes, 0, 4);
                        leak_index.Add(item.PagingSize, new LeakIndexItem
                        {
                            LeakPosition = item.Position,
                            Size = item.PagingSize
                        });
                        key_index.Remove(Key);
                    }
                }
            }

            /// <summary>
            /// Like removing by key, but uses the position and size carried by the given item
            /// rather than the ones in the key index.
            /// </summary>
            public void Remove(StorageItem<TKey> StorageItem)
            {
                lock (this)
                {
                    if (key_index.ContainsKey(StorageItem.Key))
                    {
                        storage_stream.Position = StorageItem.Position;
                        byte[] bytes = BitConverter.GetBytes(StorageItem.PagingSize & 0x7FFFFFF0 | 6);
                        storage_stream.Write(bytes, 0, 4);
                        leak_index.Add(StorageItem.PagingSize, new LeakIndexItem
                        {
                            LeakPosition = StorageItem.Position,
                            Size = StorageItem.PagingSize
                        });
                        key_index.Remove(StorageItem.Key);
                    }
                }
            }

            /// <summary>
            /// Truncates the stream and empties both indexes, so the next Store appends from
            /// position zero.
            /// </summary>
            public void Clear()
            {
                lock (this)
                {
                    if (storage_stream != null)
                    {
                        storage_stream.SetLength(0);
                        key_index.Clear();
                        leak_index.Clear();
                    }
                }
            }

            /// <summary>
            /// Unlike Dispose, this closes only the key index's persistence stream; the value
            /// stream and the leak index stay open.
            /// </summary>
            public void Drop()
            {
                Clear();
                key_index.PersistenceStream.Close();
            }

            /// <summary>
            /// Defaults to 128 bytes. The PageSize setter rounds to a multiple of 16, with a
            /// minimum of 16.
            /// </summary>
            private int page_size = 0x80;        // 128. da Limit in Index ist bisher FK mit ca. 12 Byte/ Eintrag

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
            [EditorBrowsable(EditorBrowsableState.Always)]
            [Browsable(true)]
            [Bindable(true)]
            [DefaultValue(typeof(int), "256")]
            [Category("_lannevik")]
            public int PageSize
            {
                get
                {
                    return page_size;
                }
                set
                {
                    // Rounds up to a multiple of 16: 100 becomes 112, and 0 or any negative value
                    // ends at the minimum of 16.
                    page_size = ((value + 15) / 16) * 16;
                    if (page_size < 0x10)
                    {
                        page_size = 0x10;
                    }
                }
            }
        }
    }
}
