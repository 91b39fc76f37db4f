using System;

namespace lannevik.Transform
{
    public static class TransformXmlText
    {
        /// <summary>
        /// Null stays null and empty stays empty.
        /// </summary>
        public static string XmlTextToText(this string Str)
        {
            if (Str == null)
                return null;
            if (Str.Length == 0)
                return "";
            Types.Text C =  new Types.Text(Str);
            C.Replace("&circ;", "^");
            C.Replace("&tab;", "\t");
            // The combined "&ret;&lf;" must be replaced before the single "&lf;" and "&ret;"
            // forms, and "&amp;" must come last, or text such as "&amp;lt;" would be decoded twice
            // into "<".
            C.Replace("&ret;&lf;", "\r\n");
            C.Replace("&lf;", "\n");
            C.Replace("&ret;", "\r");
            C.Replace("&quot;", "\"");
            C.Replace("&lt;", "<");
            C.Replace("&gt;", ">");
            C.Replace("&apos;", "'");
            C.Replace("&amp;", "&");
            return C.ToString();
        }

        /// <summary>
        /// The reverse of XmlTextToText.
        /// </summary>
        public static string TextToXmlText(this string Str)
        {
            if (Str == null)
                return null;
            Types.Text C = new Types.Text(Str);
            C.Replace("&", "&amp;");
            C.Replace("<", "&lt;");
            C.Replace(">", "&gt;");
            C.Replace("\"", "&quot;");
            C.Replace("'", "&apos;");
            C.Replace("\r", "&ret;");
            C.Replace("\n", "&lf;");
            C.Replace("\t", "&tab;");
            C.Replace("^", "&circ;");
            return C.ToString();
        }
    }
}
