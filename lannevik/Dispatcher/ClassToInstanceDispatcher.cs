using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

namespace lannevik.Dispatcher
{
	/// <summary>
	/// Builds .Net instances from a storage format of nodes (TClass) and values (TValue), read
	/// through TImpl. Values go to TImpl's To... method of their type, nodes become arrays,
	/// lists, dictionaries or objects whose public fields are read by name.
	/// </summary>
	public class ClassToInstanceDispatcher<TClass, TValue, TImpl>
		where TImpl : IClassToInstanceTransformer<TClass, TValue>, IValueToInstanceTransformer, new()
	{
		private readonly TImpl impl;

		public ClassToInstanceDispatcher() : this(new TImpl())
		{
		}

		public ClassToInstanceDispatcher(TImpl Transformer)
		{
			impl = Transformer;
		}

		public T TypeDispatcher<T>(TClass Data)
		{
			object instance = TypeDispatcher(Data, typeof(T));
			return instance == null ? default(T) : (T)instance;
		}

		/// <summary>
		/// Instance of InstanceType (or of the stored type derived from it) read from Data.
		/// A value type is read from Data's member "Value", else from Data itself.
		/// </summary>
		public object TypeDispatcher(TClass Data, Type InstanceType)
		{
			if (Data == null)
				return null;
			Type type = NodeType(Data, InstanceType);
			if (IsValue(type))
			{
				object result;
				TValue value = impl.GetValue(Data, DispatchTypes.ValueName);
				if (value == null)
					value = impl.GetValue(Data, null);
				ValueTypeDispatcher(value, type, out result);
				return result;
			}
			return ToNode(Data, type, Data, null);
		}

		/// <summary>
		/// Reads Value as ValueType with the To... method of its kind.
		/// False (and a null Result) when ValueType is not a value kind.
		/// </summary>
		public bool ValueTypeDispatcher(TValue Value, Type ValueType, out object Result)
		{
			Result = null;
			if (ValueType == null || !IsValue(ValueType))
				return false;
			if (Value == null)
			{
				if (ValueType.IsValueType)
					Result = Activator.CreateInstance(ValueType);
				return true;
			}
			Type type = Nullable.GetUnderlyingType(ValueType) ?? ValueType;
			object raw = impl.GetRawData(Value);
			switch (DispatchTypes.Kind(type, impl.UseCultureInvariant))
			{
				case DispatchKind.String: Result = impl.ToString(raw, type); break;
				case DispatchKind.ByteArray: Result = impl.ToByteArray(raw, type); break;
				case DispatchKind.Type: Result = impl.ToType(raw, type); break;
				case DispatchKind.Font: Result = impl.ToFont(raw, type); break;
				case DispatchKind.Enum: Result = impl.ToEnum(raw, type); break;
				case DispatchKind.Decimal: Result = impl.ToDecimal(raw, type); break;
				case DispatchKind.DateTime: Result = impl.ToDateTime(raw, type); break;
				case DispatchKind.Ordinary: Result = impl.ToOrdinary(raw, type); break;
				case DispatchKind.CultureInvariant: Result = impl.InstanceCultureInvariant(raw, type, DispatchTypes.ParseMethod(type)); break;
				default: Result = impl.ToStruct(raw, type); break;
			}
			return true;
		}

		private bool IsValue(Type TheType)
		{
			return DispatchTypes.IsValue(DispatchTypes.Kind(TheType, impl.UseCultureInvariant));
		}

		/// <summary>
		/// The type stored in Node when it is derived from Declared (only with UseDataType).
		/// </summary>
		private Type NodeType(TClass Node, Type Declared)
		{
			if (!impl.UseDataType || Declared.IsSealed)
				return Declared;
			Type stored = impl.GetNodeType(Node);
			return stored != null && Declared.IsAssignableFrom(stored) ? stored : Declared;
		}

		/// <summary>
		/// Member Name of Parent as Declared; Current when it is not stored.
		/// </summary>
		private object ToMember(TClass Parent, string Name, Type Declared, object Current)
		{
			object result;
			Type type = Declared;
			if (!IsValue(type))
			{
				TClass node = impl.GetNode(Parent, Name);
				if (node != null)
				{
					type = NodeType(node, Declared);
					if (!IsValue(type))
						return ToNode(node, type, Parent, Name);
				}
			}
			TValue value = impl.GetValue(Parent, Name);
			if (value == null)
				return Current;
			if (!IsValue(type) && impl.UseDataType)
				type = impl.GetDataType(value) ?? type;
			if (ValueTypeDispatcher(value, type, out result))
				return result;
			// A value of unknown type (e.g. object without UseDataType) is passed raw.
			result = impl.GetRawData(value);
			return Declared.IsInstanceOfType(result) ? result : Current;
		}

		/// <summary>
		/// Member "Value" of item node Index of Node.
		/// </summary>
		private object ToItem(TClass Node, int Index, string Name, Type Declared)
		{
			TClass item = impl.GetNode(Node, DispatchTypes.ItemName(Index));
			return item == null ? null : ToMember(item, Name, Declared, null);
		}

		/// <summary>
		/// Node as TheType; Parent and Name give its item count.
		/// </summary>
		private object ToNode(TClass Node, Type TheType, TClass Parent, string Name)
		{
			switch (DispatchTypes.Kind(TheType, impl.UseCultureInvariant))
			{
				case DispatchKind.Array:
				{
					Type item_type = TheType.GetElementType();
					Array array = Array.CreateInstance(item_type, Math.Max(0, impl.GetCount(Parent, Name)));
					for (int i = 0; i < array.Length; i++)
						array.SetValue(ToItem(Node, i, DispatchTypes.ValueName, item_type), i);
					return array;
				}
				case DispatchKind.List:
				{
					object list = Create(TheType);
					Type item_type = DispatchTypes.ItemType(TheType);
					MethodInfo add = DispatchTypes.AddMethod(TheType);
					int count = impl.GetCount(Parent, Name);
					for (int i = 0; i < count; i++)
						add.Invoke(list, new[] { ToItem(Node, i, DispatchTypes.ValueName, item_type) });
					return list;
				}
				case DispatchKind.Dictionary:
				{
					IDictionary dictionary = (IDictionary)Create(TheType);
					Type[] types = DispatchTypes.KeyValueTypes(TheType);
					int count = impl.GetCount(Parent, Name);
					for (int i = 0; i < count; i++)
					{
						object key = ToItem(Node, i, DispatchTypes.KeyName, types[0]);
						if (key != null)
							dictionary[key] = ToItem(Node, i, DispatchTypes.ValueName, types[1]);
					}
					return dictionary;
				}
				default:
				{
					object instance = Create(TheType);
					foreach (FieldInfo field in DispatchTypes.Fields(TheType))
						field.SetValue(instance, ToMember(Node, field.Name, field.FieldType, field.GetValue(instance)));
					return instance;
				}
			}
		}

		/// <summary>
		/// New instance by the parameterless constructor, else without constructor.
		/// </summary>
		private static object Create(Type TheType)
		{
			if (TheType.IsValueType || TheType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(TheType, true);
			return FormatterServices.GetUninitializedObject(TheType);
		}
	}
}
