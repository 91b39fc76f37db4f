using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

namespace lannevik.Dispatcher
{
	/// <summary>
	/// Maps .Net data to a storage format of nodes (TClass) and values (TValue), built through
	/// TImpl. Values go to TImpl's Map... method of their type, arrays, lists, dictionaries and
	/// objects (their public fields by name) become nodes.
	/// </summary>
	public class ClassToMappingDispatcher<TClass, TValue, TImpl>
		where TImpl : IClassToMappingTransformer<TClass, TValue>, IValueToMappingTransformer<TValue>, new()
	{
		private readonly TImpl impl;

		public ClassToMappingDispatcher() : this(new TImpl())
		{
		}

		public ClassToMappingDispatcher(TImpl Transformer)
		{
			impl = Transformer;
		}

		/// <summary>
		/// Passed on to the transformer.
		/// </summary>
		public bool UseCultureInvariant
		{
			get { return impl.UseCultureInvariant; }
			set { impl.UseCultureInvariant = value; }
		}

		/// <summary>
		/// Data mapped to T (TClass or TValue). A value asked for as a node is wrapped in a node
		/// as member "Value"; null gives an empty node.
		/// </summary>
		public T TypeDispatcher<T>(object Data)
		{
			if (Data == null)
			{
				object empty = impl.CreateNode(null);
				return empty is T ? (T)empty : default(T);
			}
			Type type = Data.GetType();
			if (IsValue(type))
			{
				TValue value = ToValue(Data, type);
				if (value is T)
					return (T)(object)value;
				TClass wrapper = impl.CreateNode(type);
				impl.AddValue(wrapper, DispatchTypes.ValueName, value);
				if (wrapper is T)
					return (T)(object)wrapper;
			}
			else
			{
				TClass node = ToNode(Data, type);
				if (node is T)
					return (T)(object)node;
			}
			throw new NotSupportedException("ClassToMappingDispatcher: " + type.ToString() + " can not be mapped to " + typeof(T).ToString());
		}

		private bool IsValue(Type TheType)
		{
			return DispatchTypes.IsValue(DispatchTypes.Kind(TheType, impl.UseCultureInvariant));
		}

		private TValue ToValue(object Value, Type TheType)
		{
			switch (DispatchTypes.Kind(TheType, impl.UseCultureInvariant))
			{
				case DispatchKind.String: return impl.MapString((string)Value);
				case DispatchKind.ByteArray: return impl.MapByteArray((byte[])Value);
				case DispatchKind.Type: return impl.MapType(Value);
				case DispatchKind.Font: return impl.MapFont((Font)Value, TheType);
				case DispatchKind.Enum: return impl.MapEnum((System.Enum)Value, TheType);
				case DispatchKind.Decimal: return impl.MapDecimal(Value, TheType);
				case DispatchKind.DateTime: return impl.MapDateTime(Value, TheType);
				case DispatchKind.Ordinary: return impl.MapOrdinary(Value, TheType);
				case DispatchKind.CultureInvariant: return impl.MapCultureInvariant(Value, TheType, DispatchTypes.ToMethod(TheType));
				default: return impl.MapStruct(Value, TheType);
			}
		}

		private TClass ToNode(object Value, Type TheType)
		{
			TClass node = impl.CreateNode(TheType);
			int index = 0;
			switch (DispatchTypes.Kind(TheType, impl.UseCultureInvariant))
			{
				case DispatchKind.Array:
				case DispatchKind.List:
					foreach (object item in (IEnumerable)Value)
						AddItem(node, index++, null, item);
					break;
				case DispatchKind.Dictionary:
					foreach (DictionaryEntry entry in (IDictionary)Value)
						AddItem(node, index++, entry.Key, entry.Value);
					break;
				default:
					foreach (FieldInfo field in DispatchTypes.Fields(TheType))
						AddMember(node, field.Name, field.GetValue(Value));
					break;
			}
			return node;
		}

		/// <summary>
		/// Adds item node "Item" + Index holding Key (if any) and Value.
		/// </summary>
		private void AddItem(TClass Node, int Index, object Key, object Value)
		{
			TClass item = impl.CreateNode(null);
			AddMember(item, DispatchTypes.KeyName, Key);
			AddMember(item, DispatchTypes.ValueName, Value);
			impl.AddNode(Node, DispatchTypes.ItemName(Index), item);
		}

		/// <summary>
		/// Adds Value to Parent as value or node; null is left out.
		/// </summary>
		private void AddMember(TClass Parent, string Name, object Value)
		{
			if (Value == null)
				return;
			Type type = Value.GetType();
			if (IsValue(type))
				impl.AddValue(Parent, Name, ToValue(Value, type));
			else
				impl.AddNode(Parent, Name, ToNode(Value, type));
		}
	}
}
