using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using MongoDB.Bson;
using lannevik.Transform;
using lannevik.Dispatcher;
using lannevik.Generics;
using lannevik.Types;

namespace lannevik.Database
{
    using Enum = System.Enum;
    /// <summary>
    /// mongodb Transformer Methods
    /// </summary>
    public class MongoToInstanceInterface : IClassToInstanceTransformer<BsonDocument, BsonValue>
        , IValueToInstanceTransformer
    {
        /// <summary>
        /// Returns the node
        /// If Name is null it will return the value object directly
        /// </summary>
        /// <param name="Data">The parent Node</param>
        /// <param name="Name">Name within the Node</param>
        /// <returns>Node or null if there is none</returns>
        public BsonDocument GetNode(BsonDocument Data, string Name)
        {
            // A null name means the caller already holds the node, so Data is returned as is.
            if (Name == null) { return Data; }

            BsonValue Node;
            if (!Data.TryGetValue(Name, out Node)) { return null; }

            // A value that exists but is not a document also gives null, as a missing one does.
            return Node as BsonDocument;
        }

        /// <summary>
        /// Returns the node at Index
        /// </summary>
        /// <param name="Data">The parent Node</param>
        /// <param name="Index"></param>
        /// <returns>Node or null if there is none</returns>
        public BsonDocument GetNode(BsonDocument Data, int Index)
        {
            // Index must be below ElementCount; only the empty case is caught here.
            if (Data.ElementCount == 0) { return null; }
            return Data.GetValue(Index) as BsonDocument;
        }

        public Type GetNodeType(BsonDocument Node)
        {
            // Reads the lowercase key "type", while MongoToMappingInterface.CreateNode writes
            // "Type"; GetValue throws when the key is absent.
            string strType = Node.GetValue("type").AsString;
            if (strType == null) { return null; }

            return Creator.GetType(strType, true);
        }

        /// <summary>
        /// If Name is null it will return the value object directly
        /// </summary>
        /// <param name="Data">The parent Node</param>
        /// <param name="Name">Name within the Node</param>
        /// <returns>Value object or null if there is none</returns>
        public BsonValue GetValue(BsonDocument Data, string Name)
        {
            if (Name == null) { return Data; }
            // Falls back to the lowercased name, so "Value" also matches a stored "value".
            if (!Data.Contains(Name)) { Name = Name.ToLower(); }
            if (!Data.Contains(Name)) { return null; }

            return Data.GetValue(Name) as BsonValue;
        }

        public int GetCount(BsonDocument Data, string Name)
        {
            BsonDocument SubData;
            if (Name == null) { SubData = Data; }
            else { SubData = Data.GetValue(Name) as BsonDocument; }

            if (SubData == null) { return 0; }

            // One element is not counted, e.g. a document with a type entry and three items gives
            // 3. A document with no elements gives -1.
            return SubData.ElementCount - 1;
        }

        /// <summary>
        /// Returns the Type of the Data/Leaf
        /// It is stored in a separt value named 'type'
        /// </summary>
        /// <param name="Data">the data to inspect</param>
        /// <returns>The data type</returns>
        public Type GetDataType(BsonValue Data)
        {
            // Data must be a BsonDocument; any other BsonValue makes the cast null and the call
            // throws.
            string strType = (Data as BsonDocument).GetValue("type").AsString;
            if (strType == null) { return null; }

            return Creator.GetType(strType, true);
        }

        //////////////////////////////////////////
        /// The following members extract plain .Net objects out of the file storage format
        /// Don't ever call them directly
        //////////////////////////////////////////
        public bool UseCultureInvariant { get; set; } = true;

        public object GetRawData(BsonValue Doc)
        {
            return Doc.AsBsonValue;
        }

        public object ToOrdinary(object RawData, Type DataType)
        {
            // A missing raw value becomes the type's default instance, e.g. 0 for Int32.
            if (RawData == null) { return Activator.CreateInstance(DataType); }
            return Convert.ChangeType(RawData as BsonValue, DataType);
        }

        public object ToDecimal(object RawData, Type DataType)
        {
            if (RawData == null) { return decimal.Zero; }

            // Accepts both a bare string and the {Type, Value} document written by MapDecimal.
            if ((RawData as BsonValue).IsString)
            { return (decimal)CultureInvariance.Parse((RawData as BsonValue).AsString, DataType); }

            BsonValue Value = GetBsonValue(RawData as BsonDocument, "Value");
            // A missing or BSON null "Value" gives zero rather than an error.
            if (Value == null) { return decimal.Zero; }

            return (decimal)CultureInvariance.Parse(Value.AsString, DataType);
        }


        public object ToDateTime(object RawData, Type DataType)
        {
            BsonValue Vaule = RawData as BsonValue;
            if (Vaule == null) { return default(DateTime); }

            // Native BSON dates are returned as local time, since BSON stores UTC.
            if (Vaule.IsValidDateTime == true) { return Vaule.ToLocalTime(); }

            string strValue = Vaule.AsString;
            // Strings are first read as a TimeStamp; only when that throws is DateTime.Parse used,
            // which uses the current culture.
            try { return new TimeStamp(strValue).ToDateTime(); }
            catch (Exception) { return DateTime.Parse(strValue); }
        }

        public object ToStruct(object Value, Type DataType)
        { throw new Exception("MongoDB ToInstanceInterface: Unsupported type! Type is:" + DataType.ToString()); }

        public object InstanceCultureInvariant(object RawData, Type DataType, MethodInfo MI)
        {
            if (RawData == null) { return null; }

            // The parse method MI is static and takes one string argument; any failure yields null
            // instead of an exception.
            if (!(RawData is string)) { RawData = RawData.ToString(); }

            try { return MI.Invoke(null, new object[] { RawData as string }); }
            catch (Exception) { return null; }
        }

        public object ToString(object RawData, Type DataType)
        {
            if (RawData == null) { return null; }
            return (RawData as BsonValue).AsString;
        }

        public object ToByteArray(object RawData, Type DataType)
        {
            if (RawData == null) { return null; }
            return (RawData as BsonValue).AsByteArray;
        }

        public object ToEnum(object RawData, Type DataType)
        {
            if (RawData == null) { return Activator.CreateInstance(DataType); }

            BsonValue Value;
            // Enums are stored as documents by MapEnum; a plain string value is accepted too.
            // Parsing ignores case.
            if (RawData is BsonDocument) { Value = GetBsonValue(RawData as BsonDocument, "Value"); }
            else { Value = RawData as BsonValue; }

            if (Value == null) { return Activator.CreateInstance(DataType); }

            return Enum.Parse(DataType, Value.AsString, true);
        }

        public object ToType(object RawData, Type DataType)
        {
            return Creator.GetType((RawData as BsonValue).AsString, true);
        }

        public object ToFont(object RawData, Type DataType)
        {
            if (RawData == null) { return null; }

            string FontString = (RawData as BsonValue).AsString;
            // Uses the invariant culture so font strings read the same on every machine.
            return TypeDescriptor.GetConverter(typeof(Font))
                .ConvertFromString(null, CultureInfo.InvariantCulture, FontString);
        }

        private BsonValue GetBsonValue(BsonDocument Data, string Name)
        {
            bool b;
            BsonValue Value;

            b = Data.TryGetValue(Name, out Value);
            if (!b) { b = Data.TryGetValue(Name.ToLower(), out Value); }
            // A BSON null counts as absent, so callers see null in both cases.
            if (!b || Value == (BsonValue)BsonNull.Value) { return null; }
            return Value;
        }

        /// <summary>
        /// Always false; assignments are ignored.
        /// </summary>
        public bool UseDataType { get { return false; } set { } }
    }
}
