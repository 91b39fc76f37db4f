/*
 * Decodes quoted-printable text: soft line breaks are removed, then each =XX hex escape is
 * replaced. Runs of escapes are decoded together as UTF-8 byte sequences when the content type's
 * charset names UTF-8, and one pair at a time otherwise.
 */
using System;
using System.Linq;
using System.Net.Mime;
using System.Text.RegularExpressions;

namespace lannevik.Transform
{
    internal static class TransformQuotedPrintable
    {
        public static string QuotedPrintableToText(string Text, ContentType ContentType)
        {
            // Soft line breaks, an = right before CRLF, are removed first, joining the encoded
            // lines back together.
            string ret = Regex.Replace(Text, @"=\x0d\x0a", "", RegexOptions.Compiled);

            if (ContentType.CharSet != null && ContentType.CharSet.ToLower().Contains("utf-8"))
            {
                // For UTF-8 each run of consecutive =XX pairs is matched and decoded as one byte sequence.
                // For example =C3=A9 is passed on as "C3A9".
                ret = Regex.Replace(ret, @"=(?<hexcode>[0-9a-f][0-9a-f](?:=[0-9a-f][0-9a-f])*)", QuotedPrintableMatchEvaluatorUtf8, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            else
            {
                ret = Regex.Replace(ret, @"=(?<hexcode>[0-9a-f][0-9a-f])", QuotedPrintableMatchEvaluatorAscii, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            return ret;
        }

        public static string QuotedPrintableMatchEvaluatorUtf8(Match m)
        {
            // Strips the = separators so TransformHex receives only the bare hex digits of the
            // whole run.
            string HexCode = m.Groups["hexcode"].Value.Replace("=", "");
            return TransformHex.HexUtf8ToText(HexCode);
        }

        public static string QuotedPrintableMatchEvaluatorAscii(Match m)
        {
            string HexCode = m.Groups["hexcode"].Value.Replace("=", "");
            // The ASCII pattern matches one pair at a time, so each escape is replaced by a single
            // char.
            return TransformHex.HexToChar(HexCode).ToString();
        }

    }
}
