/*
 * Lets Text take part in component-model conversion. Text, string or char values are wrapped in a
 * new Text, and a Text is turned back into a string or char array; other targets go to the base
 * converter. Compare hands off to Text.Compare so the converter also works as a non-generic
 * IComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace lannevik.Types {
    [TypeConverter(typeof(TextConverter))]
    public partial class TextConverter : TypeConverter, IComparer {

        /// <summary>
        /// Only Text, string and char report true, and the context is not looked at.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            if (sourceType == typeof(Text)) {
                return true;
            }
            if (sourceType == typeof(string)) {
                return true;
            }
            if (sourceType == typeof(char)) {
                return true;
            }
            return false;

        }

        /// <summary>
        /// This is not an override: it hides nothing of the base and is never called through the
        /// TypeConverter API with a context.
        /// </summary>
        public bool CanConvertTo(Type destinationType) {
            if (destinationType == typeof(string)) {
                return true;
            }
            else if (destinationType == typeof(char[])) {
                return true;
            }
            return false;

        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            // Every value is passed to Text, including types that CanConvertFrom rejects.
            return new Text(value);
        }

        /// <summary>
        /// Builds the Text directly from the string, without calling ConvertFrom.
        /// </summary>
        public object ConvertFromInvariantString(string value) {
            return new Text(value);
        }

        public string ConvertToInvariantString(object value) {
            // A value that is not a Text throws NullReferenceException.
            return ( value as Text ).ToString();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string)) {
                // A value that is not a Text gives an empty string here instead of throwing.
                return value is Text ? ( (Text)value ).ToString() : string.Empty;
            }

            if (destinationType == typeof(char[])) {
                // A value that is not a Text gives an empty array.
                return value is Text ? ( (Text)value ).ToCharArray() : new char[0];
            }

            // Other destination types are left to the base TypeConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Gives the invariant culture in every case.
        /// </summary>
        internal CultureInfo GetCompatibleCulture() {
            return System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// The order is whatever Text.Compare defines for the two objects.
        /// </summary>
        public int Compare(object x, object y) {
            return Text.Compare(x, y);
        }
    }

}
