/*
 * Converts xKeys key values to and from strings, Text, int, key-plus-modifier tuples and WPF
 * ModifierKeys, for use through the TypeConverter machinery. Text input goes through Parse, which
 * reads a key name from the '+'-separated text and then adds modifier flags found anywhere in it.
 * Output to text goes through the ToText extension. Tuples are merged by OR-ing their two parts,
 * and ConvertToModifierKeys moves modifier bits onto ModifierKeys positions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using lannevik.Types;
using static lannevik.Transform.xKeysTo;

namespace lannevik.Keyboard
{
	using Enum = System.Enum;
	using Text = lannevik.Types.Text;
	[TypeConverter(typeof(xKeysConverter))]
	public class xKeysConverter: TypeConverter, IComparer
	{
		public xKeysConverter()
		{
		}

		private xKeys xkeys;
		public xKeysConverter(xKeys xKeys)
		{
			xkeys = xKeys;
		}

		public static explicit operator xKeysConverter((xKeys Modifiers, xKeys Key) Tuple)
			=> new xKeysConverter();
		public static implicit operator xKeys(xKeysConverter v)
			=> xKeys.A;

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			=> false;

		/// <summary>
		/// Orders the two objects by their unboxed int values.
		/// </summary>
		public int Compare(object x, object y)
			=> ((int)x).CompareTo((int)y);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(xKeys) || sourceType == typeof(Keys) || sourceType == typeof(string) || sourceType == typeof(Text) || sourceType == typeof(int))
				return true;
			if (sourceType == typeof(Tuple<xKeys, xKeys>) || sourceType == typeof(Tuple<,>) || sourceType == typeof((xKeys Modifiers, xKeys Key))) 
				return true;
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}
		public bool CanConvertFrom(Type sourceType)
			=> CanConvertFrom(null, sourceType);

		public object ConvertFromString(ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo, string text)
			=> xKeys.A;

		public object ConvertFromString(ITypeDescriptorContext context, string text)
			=> ConvertFromString(null, null, text);

		/// <summary>
		/// The value must not be null, because dispatch starts from its runtime type. An int is
		/// cast straight to xKeys without a range check, and unmatched types go to the base
		/// converter.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			Type t = value.GetType();
			if (t == typeof(Text)) return Parse(value as Text);
			if (t == typeof(string)) return Parse((Text)(value as string));
			if (t == typeof(int)) return (xKeys)value;
			// A Tuple<xKeys, xKeys> is used as it is. Otherwise the value is taken as a ValueTuple
			// and rebuilt as a Tuple before merging.
			if (t == typeof(Tuple<xKeys, xKeys>) || t == typeof(Tuple<,>) || t == typeof((xKeys Modifiers, xKeys Key)))
				return value is Tuple<xKeys, xKeys> tp ? ConvertFromTuple(tp) : ConvertFromTuple(new Tuple<xKeys, xKeys>(((ValueTuple<xKeys, xKeys>)value).Item1, ((ValueTuple<xKeys, xKeys>)value).Item2));
			return base.ConvertFrom(context, culture, value);
		}
		/// <summary>
		/// Merges modifier and key by bitwise OR, so (Control, A) yields Control | A.
		/// </summary>
		private xKeys ConvertFromTuple(Tuple<xKeys, xKeys> Tuple)
			=> Tuple.Item1 | Tuple.Item2;

		public bool CanConvertTo(Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			if (destinationType == typeof(string))
				return true;
			if (destinationType == typeof(Keys) || destinationType == typeof(ModifierKeys))
				return true;
			if (destinationType == typeof(int))
				return true;
			if (destinationType == typeof(xKeys))
				return true;
			return false;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				ConstructorInfo ci = typeof(xKeys).GetConstructor(new Type[] { typeof(xKeys) });
				if (ci != null)
				{
					return new InstanceDescriptor(ci, new object[] { value });
				}
			}
			if (destinationType == typeof(string))
			{
				return ((xKeys)value).ToText().ToString();
			}
			if (destinationType == typeof(Text))
			{
				return ((xKeys)value).ToText();
			}
			if (destinationType == typeof(int))
			{
				return (int)value;
			}
			if (destinationType == typeof(ModifierKeys))
			{
				return ConvertToModifierKeys((xKeys)value);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public object ConvertTo(object value, Type type)
			=> xKeys.A;

		public string ConvertToString(object value)
			=> ((xKeys)value).ToText().ToString();

		/// <summary>
		/// Each mask moves one bit onto a ModifierKeys value: 0x10000 becomes 4 (Shift), 0x20000
		/// becomes 2 (Control), 0x40000 becomes 1 (Alt) and 0x80000 becomes 8 (Windows). For
		/// example, 0x30000 yields 6, which is Shift | Control.
		/// </summary>
		public static ModifierKeys ConvertToModifierKeys(xKeys Modifiers)
			=> (ModifierKeys)(((((int)Modifiers) & 0x10000) >> 14) |
			   (((int)(Modifiers) & 0x20000) >> 16) |
			   (((int)(Modifiers) & 0x40000) >> 18) |
			   (((int)(Modifiers) & 0x80000) >> 16));

		public static xKeys Parse(Text Value)
		{
			xKeys xkeys = xKeys.None;

			string t = (string)Value.Split('+', true, true, Text.Order.Reverse);
			// Enum.Parse would read a lone digit as a number, so the D prefix turns "5" into the
			// member name "D5".
			if (t.Length == 1 && t[0] >= '0' && t[0] <= '9')
				t = "D" + t;

			// A name that does not parse leaves xkeys at None, and the modifier checks below still
			// run.
			try
			{
				xkeys = (xKeys)Enum.Parse(typeof(xKeys), t);
			}
			catch (Exception)
			{
			}

			// Modifier words are matched as substrings anywhere in the lower-cased input and OR-ed
			// onto the parsed key. "strg" also counts as Control.
			Text lower = new Text(Value).ToLower();
			if (lower.Contains("windows") || lower.Contains("win")) xkeys |= xKeys.Windows;
			if (lower.Contains("shift")) xkeys |= xKeys.Shift;
			if (lower.Contains("alt")) xkeys |= xKeys.Alt;
			if (lower.Contains("control") || lower.Contains("strg") || lower.Contains("ctrl")) xkeys |= xKeys.Control;
			return xkeys;
		}

		static TypeConverter tc = TypeDescriptor.GetConverter(typeof(Keys));
	}
}
