/*
 * Converts text for HTML and for a byte transport. It covers HTML encoding and decoding through
 * HttpUtility, an optional numeric-reference form for non-ASCII characters, and Ftp helpers that
 * map text to and from single bytes. These helpers pass characters below 128 through unchanged and
 * transform only the higher ones.
 */
using System.Text;
using lannevik.Transform;
using lannevik.Types;

namespace lannevik.IO
{
    public class TextEncoding
    {

        public static string HtmlDecode(string Text)
        {
            if (Text == null)
                return null;
            return System.Web.HttpUtility.HtmlDecode(Text);
        }

        public static string HtmlEncode(string Text, bool ForceUtfEncoding = false)
        {
            var s = System.Web.HttpUtility.HtmlEncode(Text);
            // With ForceUtfEncoding, each character of the encoded text above 0x7F becomes a
            // decimal numeric reference: é, value 233, becomes "&#233;".
            if (!ForceUtfEncoding)
                return s;
            var chars = s.ToCharArray();
            // The capacity allows about 10 percent growth over the input.
            var result = new StringBuilder(Text.Length + (int)(Text.Length * 0.1));
            foreach (var cur in chars)
            {
                int cvalue = TransformCharacter.CharToInt32(cur);
                if (cvalue > 0x7f)
                {
                    result.AppendFormat("&#{0};", cvalue);
                }
                else
                {
                    result.Append(cur);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Decodes byte transported data
        /// </summary>
        /// <param name="Text">data to parse</param>
        /// <returns>Lines split by '\r\n'</returns>
        public static string[] FtpDecode(byte[] Text, int Length)
        {
            if (Text == null)
                return null;

            StringBuilder decod = new StringBuilder(0x2000000);
            byte[] a = new byte[2];
            string character = "";
            // An exception in the loop, for example a Length past the end of the array, ends
            // decoding early; the text built so far is still split and returned.
            try
            {
                // Only the first Length bytes are decoded. A byte of 128 or more is read as the
                // low byte of a UTF-16LE unit whose high byte is zero, which gives the character
                // with the same code: 0xE9 becomes é.
                for (int i = 0; i < Length; i++)
                {
                    byte b = Text[i];
                    if (b < 128)
                    {
                        a[0] = Text[i];
                        decod.Append(Encoding.ASCII.GetString(a, 0, 1));
                    }
                    else
                    {
                        a[0] = b;
                        a[1] = 0;
                        character = Encoding.Unicode.GetString(a, 0, 2);
                        decod.Append(character);
                    }
                }
            }
            catch (System.Exception)
            {
            }

            string[] Lines;
            try
            {
                character = decod.ToString();
                // Splits on either line-ending order and drops empty entries, so blank lines in
                // the data are lost.
                Lines = character.Split(new string[] { "\n\r", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            }
            catch (System.Exception)
            {
                Lines = null;
            }
            return Lines;
        }

        /// <summary>
        /// Encodes row data to be transported ISA8
        /// </summary>
        /// <param name="Text">row data to encode</param>
        /// <returns>single string</returns>
        public static string FtpEncode(string Text)
        {
            Encoding encod = Encoding.Unicode;
            int StartIndex;
            StringBuilder encoded = new StringBuilder(0x7D00);
            string strH;
            for (StartIndex = 0; StartIndex < Text.Length; StartIndex++)
            {
                char ch = Text[StartIndex];
                if (ch < 128)
                {
                    encoded.Append(ch);
                    continue;
                }
                // A character of 128 or more becomes "%" plus the hex of the first byte of its
                // UTF-16LE encoding, which is the low byte of its code: é (U+00E9) gives "%E9".
                strH = Text.Subtext(StartIndex, 1);
                byte[] char_bytes = encod.GetBytes(strH);
                strH = "%" + char_bytes[0].ToString("X1");
                encoded.Append(strH);
            }
            strH = encoded.ToString();
            return (strH);
        }

        /// <summary>
        /// Encodes Text data to be transported ISA8
        /// </summary>
        /// <param name="Text">text to encode</param>
        /// <returns>byte array</returns>
        public static byte[] FtpEncodeAr(string Text)
        {
            // Code page 437 supplies the byte for characters of 128 or more, so each character
            // maps to exactly one byte.
            Encoding encod = Encoding.GetEncoding(437);
            int StartIndex;
            // The extra slot at the end holds a terminating zero byte.
            byte[] byteArray = new byte[Text.Length + 1];
            byteArray[Text.Length] = 0;
            byte[] byteArr = new byte[2];
            string strH;
            for (StartIndex = 0; StartIndex < Text.Length; StartIndex++)
            {
                char ch = Text[StartIndex];
                if (ch < 128)
                {
                    byteArray[StartIndex] = (byte)(ch);
                    continue;
                }
                strH = Text.Subtext(StartIndex, 1);
                byteArr = encod.GetBytes(strH);
                // Only the first byte produced for the character is kept.
                byteArray[StartIndex] = byteArr[0];
            }
            return byteArray;
        }
    }
}
