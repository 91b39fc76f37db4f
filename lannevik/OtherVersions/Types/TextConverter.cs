/*
 * A TypeConverter that builds Text objects from Text, string, char or ImmutableText input and
 * turns Text back into a string or char array. ConvertFrom hands the value straight to the Text
 * constructor without looking at its type. ConvertTo checks for a Text and otherwise returns an
 * empty string or empty array, and other target types go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace lannevik.Types {
  [TypeConverter(typeof(TextConverter))]
  public class TextConverter : TypeConverter
  {
    static TypeConverter tc = TypeDescriptor.GetConverter(typeof(Keys));

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      if(sourceType == typeof(Text))
      {
        return true;
      }
      if(sourceType == typeof(string))
      {
        return true;
      }
      if(sourceType == typeof(char))
      {
        return true;
      }
      if(sourceType == typeof(ImmutableText))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Declared without override, this one-argument method hides the base method of the same
    /// signature, so a call through a TypeConverter reference reaches the base version.
    /// </summary>
    public bool CanConvertTo(Type destinationType) {
      if(((destinationType == typeof(string)))
      || ((destinationType == typeof(char[])))) {
        return true;
      }
      return false;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      return new Text(value);
    }

    public object ConvertFromInvariantString(string value) {
      return new Text(value);
    }

    public string ConvertToInvariantString(object value) {
      return (value as Text).ToString();
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      if(destinationType == typeof(string)) {
        return value is Text ? ((Text)value).ToString() : string.Empty;
      }
      if(destinationType == typeof(char[])) {
        return value is Text ? ((Text)value).ToCharArray() : new char[0];
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    internal CultureInfo GetCompatibleCulture() {
      return CultureInfo.InvariantCulture;
    }

  }
}
