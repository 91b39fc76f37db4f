using System;
using System.Drawing;
using System.Reflection;

namespace lannevik.Dispatcher
{
	/// <summary>
	/// Reads the nodes (TClass) and values (TValue) of a storage format for
	/// ClassToInstanceDispatcher. A null Name stands for Data itself.
	/// </summary>
	public interface IClassToInstanceTransformer<TClass, TValue>
	{
		TClass GetNode(TClass Data, string Name);

		TClass GetNode(TClass Data, int Index);

		Type GetNodeType(TClass Node);

		TValue GetValue(TClass Data, string Name);

		int GetCount(TClass Data, string Name);

		Type GetDataType(TValue Data);

		object GetRawData(TValue Data);

		/// <summary>
		/// True when nodes and values carry their type (GetNodeType, GetDataType).
		/// </summary>
		bool UseDataType { get; set; }
	}

	/// <summary>
	/// Turns the raw data of a value (GetRawData) into an instance of DataType.
	/// </summary>
	public interface IValueToInstanceTransformer
	{
		object ToOrdinary(object RawData, Type DataType);

		object ToDecimal(object RawData, Type DataType);

		object ToDateTime(object RawData, Type DataType);

		object ToStruct(object RawData, Type DataType);

		/// <summary>
		/// MI is the static ParseCultureInvariant(string) of DataType.
		/// </summary>
		object InstanceCultureInvariant(object RawData, Type DataType, MethodInfo MI);

		object ToString(object RawData, Type DataType);

		object ToByteArray(object RawData, Type DataType);

		object ToEnum(object RawData, Type DataType);

		object ToType(object RawData, Type DataType);

		object ToFont(object RawData, Type DataType);

		bool UseCultureInvariant { get; set; }
	}

	/// <summary>
	/// Builds the nodes (TClass) of a storage format for ClassToMappingDispatcher.
	/// </summary>
	public interface IClassToMappingTransformer<TClass, TValue>
	{
		void AddValue(TClass ParentObject, string Name, TValue Value);

		TClass CreateNode(Type NodeType);

		void AddNode(TClass ParentObject, string Name, TClass Value);
	}

	/// <summary>
	/// Maps a plain .Net value to a value (TValue) of a storage format.
	/// </summary>
	public interface IValueToMappingTransformer<TValue>
	{
		TValue MapOrdinary(object Value, Type ValueType);

		TValue MapDecimal(object Value, Type ValueType);

		TValue MapDateTime(object Value, Type ValueType);

		TValue MapStruct(object Value, Type ValueType);

		/// <summary>
		/// MI is the instance method ToCultureInvariant() of ValueType.
		/// </summary>
		TValue MapCultureInvariant(object Value, Type ValueType, MethodInfo MI);

		TValue MapString(string Value);

		TValue MapByteArray(byte[] Value);

		TValue MapEnum(System.Enum Value, Type ValueType);

		TValue MapType(object Value);

		TValue MapFont(Font Value, Type ValueType);

		bool UseCultureInvariant { get; set; }
	}
}
