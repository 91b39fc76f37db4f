using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace lannevik.Dispatcher
{
	/// <summary>
	/// How the dispatchers handle a type: the kinds up to Struct are values, the others nodes.
	/// </summary>
	internal enum DispatchKind
	{
		String,
		ByteArray,
		Type,
		Font,
		Enum,
		Decimal,
		DateTime,
		Ordinary,
		CultureInvariant,
		Struct,
		Array,
		Dictionary,
		List,
		Fields
	}

	/// <summary>
	/// Type lookups shared by both dispatchers, cached per type.
	/// A collection is a node of item nodes "Item0", "Item1", ... that hold the item as member
	/// "Value" (and a dictionary's key as member "Key").
	/// </summary>
	internal static class DispatchTypes
	{
		internal const string ValueName = "Value";
		internal const string KeyName = "Key";

		private static readonly ConcurrentDictionary<Type, DispatchKind> kinds = new ConcurrentDictionary<Type, DispatchKind>();
		private static readonly ConcurrentDictionary<Type, FieldInfo[]> fields = new ConcurrentDictionary<Type, FieldInfo[]>();
		private static readonly ConcurrentDictionary<Type, MethodInfo> parse_methods = new ConcurrentDictionary<Type, MethodInfo>();
		private static readonly ConcurrentDictionary<Type, MethodInfo> to_methods = new ConcurrentDictionary<Type, MethodInfo>();

		internal static string ItemName(int Index)
		{
			return "Item" + Index;
		}

		/// <summary>
		/// Kind of TheType (a Nullable counts as its underlying type). Types with
		/// ParseCultureInvariant and ToCultureInvariant are CultureInvariant when UseCultureInvariant.
		/// </summary>
		internal static DispatchKind Kind(Type TheType, bool UseCultureInvariant)
		{
			TheType = Nullable.GetUnderlyingType(TheType) ?? TheType;
			DispatchKind kind = kinds.GetOrAdd(TheType, FindKind);
			if (UseCultureInvariant && kind >= DispatchKind.Struct && ParseMethod(TheType) != null && ToMethod(TheType) != null)
				return DispatchKind.CultureInvariant;
			return kind;
		}

		internal static bool IsValue(DispatchKind Kind)
		{
			return Kind <= DispatchKind.Struct;
		}

		private static DispatchKind FindKind(Type TheType)
		{
			if (TheType == typeof(string))
				return DispatchKind.String;
			if (TheType == typeof(byte[]))
				return DispatchKind.ByteArray;
			if (typeof(Type).IsAssignableFrom(TheType))
				return DispatchKind.Type;
			if (typeof(Font).IsAssignableFrom(TheType))
				return DispatchKind.Font;
			if (TheType.IsEnum)
				return DispatchKind.Enum;
			if (TheType == typeof(decimal))
				return DispatchKind.Decimal;
			if (TheType == typeof(DateTime))
				return DispatchKind.DateTime;
			if (TheType.IsPrimitive)
				return DispatchKind.Ordinary;
			if (TheType.IsArray)
			{
				if (TheType.GetArrayRank() != 1)
					throw new NotSupportedException("Dispatcher: Only one-dimensional arrays are supported! Type is:" + TheType.ToString());
				return DispatchKind.Array;
			}
			if (typeof(IDictionary).IsAssignableFrom(TheType))
				return DispatchKind.Dictionary;
			if (typeof(IList).IsAssignableFrom(TheType) || GenericInterface(TheType, typeof(ICollection<>)) != null)
				return DispatchKind.List;
			if (TheType.IsValueType && Fields(TheType).Length == 0)
				return DispatchKind.Struct;
			return DispatchKind.Fields;
		}

		/// <summary>
		/// The public instance fields that are stored: not [NonSerialized], no delegates.
		/// </summary>
		internal static FieldInfo[] Fields(Type TheType)
		{
			return fields.GetOrAdd(TheType, t => t.GetFields(BindingFlags.Public | BindingFlags.Instance)
				.Where(f => !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)).ToArray());
		}

		/// <summary>
		/// Static ParseCultureInvariant(string) of TheType, or null.
		/// </summary>
		internal static MethodInfo ParseMethod(Type TheType)
		{
			return parse_methods.GetOrAdd(TheType, t => t.GetMethod("ParseCultureInvariant", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null));
		}

		/// <summary>
		/// Instance ToCultureInvariant() of TheType returning string, or null.
		/// </summary>
		internal static MethodInfo ToMethod(Type TheType)
		{
			return to_methods.GetOrAdd(TheType, t =>
			{
				MethodInfo mi = t.GetMethod("ToCultureInvariant", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
				return mi != null && mi.ReturnType == typeof(string) ? mi : null;
			});
		}

		/// <summary>
		/// Item type of a collection (object when it is not generic).
		/// </summary>
		internal static Type ItemType(Type TheType)
		{
			Type enumerable = GenericInterface(TheType, typeof(IEnumerable<>));
			return enumerable == null ? typeof(object) : enumerable.GetGenericArguments()[0];
		}

		/// <summary>
		/// Key and value type of a dictionary (object when it is not generic).
		/// </summary>
		internal static Type[] KeyValueTypes(Type TheType)
		{
			Type dictionary = GenericInterface(TheType, typeof(IDictionary<,>));
			return dictionary == null ? new[] { typeof(object), typeof(object) } : dictionary.GetGenericArguments();
		}

		/// <summary>
		/// The Add method of a list: ICollection&lt;T&gt;.Add, else IList.Add.
		/// </summary>
		internal static MethodInfo AddMethod(Type TheType)
		{
			Type collection = GenericInterface(TheType, typeof(ICollection<>));
			return (collection ?? typeof(IList)).GetMethod("Add");
		}

		private static Type GenericInterface(Type TheType, Type Definition)
		{
			if (TheType.IsGenericType && TheType.GetGenericTypeDefinition() == Definition)
				return TheType;
			return TheType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == Definition);
		}
	}
}
