using System;
using System.ComponentModel;

namespace lannevik.Transform
{
    /// <summary>
    /// Version 1.0.0
    /// Dynamische Konvertierung in einen anderen Typ.
    /// </summary>
    public static class ToTypeX
    {
        /// <summary>
        /// Convert a value into a specific type (ommitting need for Convert.ToDouble and simlar construct).
        /// </summary>
        /// <typeparam name="T">Specify Type</typeparam>
        /// <param name="Value">Value that needs to converted</param>
        /// <returns>Returns new Value as type T.</returns>
        public static T ToType<T>(this object Value)
        {
            // Same type already - no conversion, but need to cast
            if (Value.GetType() == typeof(T))
                return (T)Value;

            // A converter that has no conversion from the value's type throws
            // NotSupportedException.
            var Converter = TypeDescriptor.GetConverter(typeof(T));

            // Only an exact type match skips the converter; a subclass of T still goes through
            // ConvertFrom, an int passed for long goes through Convert.ChangeType when the converter
            // cannot take it, and a null Value throws before that at GetType.
            if (!Converter.CanConvertFrom(Value.GetType()) && Value is IConvertible)
                return (T)Convert.ChangeType(Value, typeof(T));
            return (T)(Converter.ConvertFrom(Value));
        }
    }
}
