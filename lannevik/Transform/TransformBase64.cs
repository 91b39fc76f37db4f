/*
 * Decodes Base64 text into UTF-8 strings, byte arrays or an Image, as extension methods. The
 * "Clean" decoders, and Base64ToText through them, first map '_' to '/' so that form decodes too,
 * while Base64ToArray and ToImage hand the text to Convert.FromBase64String unchanged.
 */
using System;
using System.Drawing;
using System.Text;

namespace lannevik.Transform
{
    public static class TransformBase64
    {
        /// <summary>
        /// Also accepts '_' in place of '/', through CleanBase64ToArray.
        /// </summary>
        public static string Base64ToText(this string Text)
        {
            var Bytes = CleanBase64ToArray(Text);
            return Encoding.UTF8.GetString(Bytes);
        }
        public static string CleanBase64ToText(this string Text)
        {
            string MimeBase64Encoded = Text.Replace('_', '/');
            byte[] Bytes = CleanBase64ToArray(MimeBase64Encoded);
            return Encoding.UTF8.GetString(Bytes);
        }
        public static byte[] Base64ToArray(this string Text)
        {
            // Convert.FromBase64String throws FormatException on malformed input, including a '_'
            // character, so text in that form needs CleanBase64ToArray.
            return Convert.FromBase64String(Text);
        }
        public static byte[] CleanBase64ToArray(this string Value)
        {
            return Convert.FromBase64String(Value.ToString().Replace('_', '/'));
        }
        /// <summary>
        /// Returns null when the decoded bytes are not an image ImageConverter can read.
        /// </summary>
        public static Image ToImage(string Base64)
        {
            var Bytes = Convert.FromBase64String(Base64);
            ImageConverter ImgCon = new ImageConverter();
            return ImgCon.ConvertFrom(Bytes) as Image;
        }
    }
}
