using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using lannevik.Types;

namespace lannevik.Dispatcher
{
	/// <summary>
	/// Converts values to and from text independently of the current culture, so stored text reads
	/// back the same on every machine. Types with their own ToCultureInvariant/ParseCultureInvariant
	/// methods (see <see cref="CultureInvariantInterfaceExtension"/>) use those.
	/// </summary>
	public static class CultureInvariance
	{
		private static readonly Dictionary<Type, MethodInfo> to_string_cache = new Dictionary<Type, MethodInfo>();

		/// <summary>
		/// The method that turns a value of Type into invariant text, in this order: its own
		/// ToCultureInvariant, ToString(string, IFormatProvider), ToString(IFormatProvider); null
		/// when there is none (then the TypeConverter is used). For a Nullable type the method of
		/// the underlying type is returned. Pass the result to <see cref="ToString(object, MethodInfo)"/>.
		/// </summary>
		public static MethodInfo GetCultureInvariantToStringMethod(Type Type)
		{
			Type = Nullable.GetUnderlyingType(Type) ?? Type;
			lock (to_string_cache)
			{
				MethodInfo mi;
				if (to_string_cache.TryGetValue(Type, out mi))
					return mi;
				mi = CultureInvariantInterfaceExtension.GetToCultureInvariant(Type);
				if (mi == null || mi.ReturnType != typeof(string))
					mi = Type.GetMethod("ToString", new Type[] { typeof(string), typeof(IFormatProvider) })
						?? Type.GetMethod("ToString", new Type[] { typeof(IFormatProvider) });
				to_string_cache.Add(Type, mi);
				return mi;
			}
		}

		/// <summary>
		/// Invariant text of Value: null gives "", a string is returned as it is, culture aware types
		/// (numbers, dates, types with ToCultureInvariant) are formatted with the invariant culture in
		/// a form that parses back exactly, other types (Font, Color, Size ...) go through their
		/// TypeConverter.
		/// </summary>
		public static string ToString(object Value)
		{
			if (Value == null)
				return "";
			if (Value is string)
				return (string)Value;
			Type type = Value.GetType();
			MethodInfo mi = GetCultureInvariantToStringMethod(type);
			if (mi != null)
				return ToString(Value, mi);
			// Mono's FontConverter writes the size with the thread culture even when asked for the
			// invariant one, so the thread culture is made invariant for the call.
			Thread thread = Thread.CurrentThread;
			CultureInfo culture = thread.CurrentCulture;
			try
			{
				thread.CurrentCulture = CultureInfo.InvariantCulture;
				return TypeDescriptor.GetConverter(type).ConvertToInvariantString(Value);
			}
			finally
			{
				thread.CurrentCulture = culture;
			}
		}

		/// <summary>
		/// Invariant text of Value through MI, a method from <see cref="GetCultureInvariantToStringMethod"/>:
		/// an instance method gets the invariant culture (and a round trip format where one exists),
		/// a static one gets Value as its argument. Without MI this is <see cref="ToString(object)"/>.
		/// </summary>
		public static string ToString(object Value, MethodInfo MI)
		{
			if (MI == null || Value == null)
				return ToString(Value);

			ParameterInfo[] parameters = MI.GetParameters();
			object result;
			if (MI.IsStatic)
				result = MI.Invoke(null, new object[] { Value });
			else if (parameters.Length == 2)
				result = MI.Invoke(Value, new object[] { RoundTripFormat(Value.GetType()), CultureInfo.InvariantCulture });
			else if (parameters.Length == 1)
				result = MI.Invoke(Value, new object[] { CultureInfo.InvariantCulture });
			else
				result = MI.Invoke(Value, null);
			return result as string;
		}

		/// <summary>
		/// Format string that keeps every digit of the value, or null for the general format.
		/// </summary>
		private static string RoundTripFormat(Type Type)
		{
			if (Type == typeof(double) || Type == typeof(float))
				return "R";
			if (Type == typeof(DateTime) || Type == typeof(DateTimeOffset))
				return "o";
			if (Type == typeof(TimeSpan))
				return "c";
			return null;
		}

		/// <summary>
		/// Reads invariant text back into a value of Type (also Nullable, enum, and types with
		/// ParseCultureInvariant or a TypeConverter from string). Returns null when the type is not
		/// supported or the text does not fit it.
		/// </summary>
		public static object Parse(string Value, Type Type)
		{
			if (Value == null || Type == null)
				return null;
			Type = Nullable.GetUnderlyingType(Type) ?? Type;
			CultureInfo invariant = CultureInfo.InvariantCulture;
			try
			{
				if (Type == typeof(string))
					return Value;
				if (Type.IsEnum)
					return System.Enum.Parse(Type, Value.Trim(), true);
				if (CultureInvariantInterfaceExtension.GetParseCultureInvariant(Type) != null)
					return Value.ParseCultureInvariant(Type);
				if (Type == typeof(DateTime))
					return DateTime.Parse(Value, invariant, DateTimeStyles.RoundtripKind);
				if (Type == typeof(DateTimeOffset))
					return DateTimeOffset.Parse(Value, invariant);
				if (Type == typeof(TimeSpan))
					return TimeSpan.Parse(Value, invariant);
				if (Type == typeof(Guid))
					return new Guid(Value);
				if (Type == typeof(decimal))
					return decimal.Parse(Value, NumberStyles.Number | NumberStyles.AllowExponent, invariant);
				if (typeof(IConvertible).IsAssignableFrom(Type))
					return Convert.ChangeType(Value, Type, invariant);
				TypeConverter converter = TypeDescriptor.GetConverter(Type);
				if (converter.CanConvertFrom(typeof(string)))
					return converter.ConvertFromInvariantString(Value);
			}
			catch (FormatException) { }
			catch (OverflowException) { }
			catch (ArgumentException) { }
			catch (NotSupportedException) { }
			return null;
		}
	}
}
