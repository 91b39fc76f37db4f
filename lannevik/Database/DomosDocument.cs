/*
 * Represents a node that carries a 64-bit Id and 16-bit status flags, and reads values by dotted
 * path through nested documents. GetBinary writes a 10-byte header of Id then StatusFlags,
 * followed by the base node's own serialization. PutBinary reads the same layout back and returns
 * the offset just past it.
 */
using lannevik.IO;
using lannevik.Transform;
using static lannevik.Database.PureDoMOS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Database
{
    /// <summary>
    /// Pairs a value of any type with an identifier, stored in the inherited UID.
    /// </summary>
    public class NamedData<T> : RecordBase
    {
        public T Data;
        public NamedData(string Idenfier, T Value)
        {
            UID = Idenfier;
            Data = Value;
        }
    }
    public class DomosDocument : DomosNode
    {
        public long Id;             // Large ID for storing 
        public short StatusFlags;
        public DomosDocument() : base() { }
        public DomosDocument(string Name) : base(Name) { }
        public DomosDocument(string Name, object Data) : base(Name, Data) { }
        public DomosDocument(string Name, object Data, long Id) : base(Name, Data)
        {
            this.Id = Id;
        }
        // Use this constructor to create a document from its binary form. 
        public DomosDocument(string Name, byte[] BA)
        {
            //BA=bytes 
            //   0-7 Id
            //  8-9: Status 
            // Rest: Document
            PutBinary(BA, 0);
            // A null or empty Name keeps whatever name was decoded from the bytes.
            if (!string.IsNullOrEmpty(Name))
            {
                this.Name = Name;
            }
        }
        unsafe public ArrayBuffer GetBinary()
        {
            var Result = new ArrayBuffer();
            var FirstPart = new byte[8 + 2];
            Result.Add(FirstPart);
            // Pinning allows Id and StatusFlags to be written straight into bytes 0-7 and 8-9 in
            // machine byte order, the same order BitConverter uses when PutBinary reads them back.
            fixed (byte* FirstPartPtr = FirstPart)
            {
                *(long*)FirstPartPtr = Id;
                *(short*)(FirstPartPtr + 8) = StatusFlags;
                GetBinary(Result);
            }
            return Result; 
        }
        public int PutBinary(byte[] BA, int Offset = 0)
        {
            // Existing children are dropped first, so decoding replaces the document's content
            // instead of adding to it.
            Documents.Clear();
            Items.Clear();
            Id = BitConverter.ToInt64(BA, Offset); Offset += 8;
            StatusFlags = BitConverter.ToInt16(BA, Offset); Offset += 2;
            // The returned offset points past this document, so a caller can keep reading any data
            // that follows in the same array.
            Offset = base.PutBinary(BA, Offset);
            return Offset;
        }
        // External Interface -----------
        internal object GetFieldValue(string FieldName)
        {
            return GetFieldValue(this, FieldName.Split('.').ToList(), 0);
        }
        object GetFieldValue(DomosNode Doc, List<string> FieldNames, int Level)
        {
            // For "a.b.c", Levels 0 and 1 descend through Documents["a"] and Documents["b"], and
            // Level 2, the last, returns Items["c"].Value.
            if (FieldNames.Count - 1 == Level)
            {
                return Doc.Items[FieldNames[Level]].Value;
            }
            else
            {
                return GetFieldValue(Doc.Documents[FieldNames[Level]], FieldNames, Level + 1);
            }
        }
    }
}
