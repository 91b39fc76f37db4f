/*
 * Describes a dead record in an index stream by its offset and a size, and converts it to and from
 * bytes. Items order by offset alone. The serializer writes the 8-byte LeakPosition at byte 0 and
 * the 4-byte Size at byte 8 of a 16-byte array, and AddSerializer registers it in the shared index
 * type table.
 */
namespace lannevik.Database.PersistentIndex
{
    using lannevik.Transform;
    using static lannevik.Transform.Serializer;
    using System;

    public class LeakIndexItem : IComparable
    {
        public long LeakPosition;
        public int Size;

        public int CompareTo(object obj)
        {
            return LeakPosition.CompareTo((obj as LeakIndexItem).LeakPosition);
        }
    }

    public class LeakIndexItemSerializer : ISerializer<LeakIndexItem>
    {
        public byte[] Serialize(LeakIndexItem Item)
        {
            // Bytes 12 to 15 stay zero; Deserialize reads only the first 12.
            var res = new byte[16];

            BitConverter.GetBytes(Item.LeakPosition).CopyTo(res, 0);
            BitConverter.GetBytes(Item.Size).CopyTo(res, sizeof(long));

            return res;
        }

        public LeakIndexItem Deserialize(byte[] Item)
        {
            var res = new LeakIndexItem()
            {
                LeakPosition = BitConverter.ToInt64(Item, 0),
                Size = BitConverter.ToInt32(Item, sizeof(long))
            };

            return res;
        }

        public static void AddSerializer()
        {
            // Any exception from registration is caught and dropped, so this call never throws.
            try
            {
                KeyValueIndex.AddSupportedType <LeakIndexItem>(new LeakIndexItemSerializer(), 12);
            }
            catch (Exception)
            {
            }
        }
    }
}
