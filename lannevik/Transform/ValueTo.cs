/*
 * Builds an XmlNode named "Font" from the font's culture-invariant FontConverter string.
 */
using System.Drawing;
using lannevik.Types;
using lannevik.Xml;

namespace lannevik.Transform
{
  public static class ValueTo
  {
    public static XmlNode FontToXml(this Font Font)
    {
      return new XmlNode("Font", new FontConverter().ConvertToInvariantString(Font));
    }
  }
}
