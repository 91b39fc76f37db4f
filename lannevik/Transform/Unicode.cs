using System;
using System.Globalization;
using System.Text;

namespace lannevik.Transform
{
    /// <summary>
    /// Classe auxiliar para ajudar na conversão do código Unicode para char
    /// </summary>
    public static class Unicode
    {
        /// <summary>
        /// Converte um código Unicode em um char(Converte 0025 para %)
        /// </summary>
        /// <param name="Unicode"></param>
        /// <returns></returns>
        public static char UnicodeToChar(this string Unicode)
        {
            // The text is read as hex, e.g. "0025" gives 37, which is '%'. The char cast keeps
            // only the low 16 bits.
            return (char)int.Parse(Unicode, NumberStyles.HexNumber);
        }

        /// <summary>
        /// Converte um código Unicode em um char(Converte 0025 para %)
        /// </summary>
        /// <param name="Unicode"></param>
        /// <param name="NumberStyle"></param>
        /// <returns></returns>
        public static char UnicodeToChar(this string Unicode, NumberStyles NumberStyle)
        {
            return (char)int.Parse(Unicode, NumberStyle);
        }

        /// <summary>
        /// Converte um texto de um econding em outro
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="SourceEncoding"></param>
        /// <param name="TargetEncoding"></param>
        /// <returns></returns>
        public static string EncodingToEncoding(this string Text, Encoding SourceEncoding, Encoding TargetEncoding)
        {
            byte[] Source = SourceEncoding.GetBytes(Text);
            // Text is encoded with SourceEncoding and then converted. Characters TargetEncoding
            // cannot hold follow its fallback, which by default is a replacement character.
            byte[] Target = Encoding.Convert(SourceEncoding, TargetEncoding, Source);

            return TargetEncoding.GetString(Target);
        }



    }
}
