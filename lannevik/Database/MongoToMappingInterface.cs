/*
 * Converts .Net values into BSON for storage in MongoDB, as the writing counterpart of
 * MongoToInstanceInterface. Plain values, strings, byte arrays and dates are wrapped directly by
 * BsonValue.Create. Decimals, enums, types and fonts become small documents holding a
 * culture-invariant Value string next to a Type entry, so they can be restored later. Nodes are
 * BsonDocuments that record their type's assembly-qualified name and are attached to their parent
 * through AddNode or AddValue.
 */
using System;
using System.Drawing;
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
    /// Outgoing Transformer Methods
    /// mongodb
    /// Transforms incoming .Net data to BsonValues
    /// </summary>
    public class MongoToMappingInterface : IClassToMappingTransformer<BsonDocument, BsonValue>
        , IValueToMappingTransformer<BsonValue>
    {
        /// <summary>
        /// BsonDocument.Add throws when the name already exists unless the document allows
        /// duplicate names, so each member name can be added only once per parent.
        /// </summary>
        public void AddValue(BsonDocument ParentObject, string Name, BsonValue Value)
        {
            ParentObject.Add(Name, Value);
        }

        public BsonDocument CreateNode(Type Nodetype)
        {
            BsonDocument Result = new BsonDocument();
            // A null Nodetype gives a node with no Type entry.
            if (Nodetype != null) { Result.Add("Type", Nodetype.AssemblyQualifiedName); }
            return Result;
        }

        public void AddNode(BsonDocument ParentObject, string Name, BsonDocument Value)
        {
            ParentObject.Add(Name, Value);
        }
        //////////////////////////////////////////
        /// The following members extract plain .Net objects out of the file storage format
        /// Don't ever call them directly
        //////////////////////////////////////////
        public BsonValue MapOrdinary(object Value, Type ValueType)
        {
            return BsonValue.Create(Value);
        }

        public BsonValue MapDecimal(object Value, Type ValueType)
        {
            // Stored as text rather than a BSON number; ToDecimal reads the Value entry back and
            // parses it with CultureInvariance.
            BsonDocument MyValue = new BsonDocument();
            MyValue.Add("Type", "System.Decimal");
            MyValue.Add("Value", CultureInvariance.ToString(Value));
            return MyValue;
        }

        public BsonValue MapDateTime(object Value, Type ValueType)
        {
            // A DateTime becomes a BSON date, and the reader converts it back with ToLocalTime.
            return BsonValue.Create(Value);
        }

        public BsonValue MapStruct(object Value, Type ValueType)
        {
            throw new Exception("MongoDB ToMappingInterface: Unsupported type! Type is:" + ValueType.ToString());
        }

        public BsonValue MapCultureInvariant(object ValueTypeData, Type ValueType, MethodInfo MI)
        {
            // MI is called on the value itself with no arguments, and its string result is stored.
            // The reader passes that string to MI as the only argument of a static call.
            return BsonValue.Create(MI.Invoke(ValueTypeData, null) as string);
        }

        public BsonValue MapString(string Value)
        {
            return BsonValue.Create(Value);
        }

        public BsonValue MapByteArray(byte[] Value)
        {
            return BsonValue.Create(Value);
        }

        public BsonValue MapEnum(Enum Value, Type Type)
        {
            BsonDocument MyValue = new BsonDocument();

            // Stores the member name, not the number, so the stored value depends on enum member
            // names. Combined flags are written as a comma-separated list of names.
            MyValue.Add("Value", Value.ToString());
            MyValue.Add("Type", Type.AssemblyQualifiedName);
            MyValue.Add("BaseType", "System.Enum");

            return MyValue;
        }

        public BsonValue MapType(object Value)
        {
            BsonDocument MyValue = new BsonDocument();
            // The dynamic cast picks the CultureInvariance.ToString overload by Value's runtime
            // type, and the Type entry records that runtime type rather than a declared one.
            MyValue.Add("Value", CultureInvariance.ToString((dynamic)Value));
            MyValue.Add("Type", Value.GetType().AssemblyQualifiedName);
            return MyValue;
        }

        public BsonValue MapFont(Font Value, Type ValueType)
        {
            BsonDocument MyValue = new BsonDocument();

            // ToFont reads this string back through Font's TypeConverter using the invariant
            // culture.
            MyValue.Add("Value", CultureInvariance.ToString(Value));
            MyValue.Add("Type", ValueType.AssemblyQualifiedName);

            return MyValue;
        }

        public bool UseCultureInvariant { get; set; } = true;
    }
}
