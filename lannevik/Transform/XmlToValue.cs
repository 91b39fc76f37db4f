/*
 * Reads a node's value and parses it as a Font with the invariant-culture TypeConverter.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using lannevik.Xml;

namespace lannevik.Transform
{
	public static class XmlToValue
	{
		public static Font ToFont(this XmlNode Node)
		{
			string a = Node.Value;
			return TypeDescriptor.GetConverter(typeof(Font)).ConvertFromString(null, CultureInfo.InvariantCulture, a) as Font;
		}
	}
}
