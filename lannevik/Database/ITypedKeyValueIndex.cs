/*
 * Lets SeOS drive typed indexes whose key type is known only at runtime: keys and record LUIDs
 * pass as object, and the stream is attached after construction.
 */
namespace lannevik.Database
{
    using lannevik.Database.PersistentIndex;
    using System;
    using System.IO;

    public partial class SeOS
    {
        internal interface ITypedKeyValueIndex : IDisposable
        {
            SelfieBase Add(object Key, object Value);

            Stream PersistentStream { set; }

            object GetKey(object Value);

            void Remove(object Key, object LUID);

            void Clear();
        }
    }
}
