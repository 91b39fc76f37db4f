using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace lannevik.PCFW.Pop3
{
/// <summary>
/// A received mail, read from its MIME text (RFC 2045-2047): From, To, Cc and Subject; the first
/// text part that is no attachment becomes Body, further ones AlternateViews; every part with a
/// file name or marked as attachment becomes an Attachment with its decoded bytes.
/// </summary>
public class RxMailMessage : MailMessage
{
    private static readonly Encoding latin1 = Encoding.GetEncoding("iso-8859-1");

    private bool has_body;

    /// <summary>
    /// The mail as the server sent it; only filled with Pop3MimeClient.IsCollectRawEmail.
    /// </summary>
    public string RawContent;

    /// <summary>
    /// Raw holds the mail with one Latin-1 character per byte and CRLF line ends.
    /// </summary>
    public static RxMailMessage Parse(string Raw)
    {
        RxMailMessage message = new RxMailMessage();
        message.ReadPart(Raw, true);
        return message;
    }

    private void ReadPart(string Part, bool IsTop)
    {
        int split = Part.IndexOf("\r\n\r\n");
        Dictionary<string, string> headers = ReadHeaders(split < 0 ? Part : Part.Substring(0, split));
        string body = split < 0 ? "" : Part.Substring(split + 4);
        string type = Header(headers, "content-type", "text/plain");
        string media = type.Split(';')[0].Trim().ToLower();
        string disposition = Header(headers, "content-disposition", "");

        if (IsTop)
        {
            Subject = DecodeWords(Header(headers, "subject", "")).Replace("\r\n", "");
            try { From = new MailAddress(DecodeWords(Header(headers, "from", ""))); } catch (Exception) { }
            try { To.Add(DecodeWords(Header(headers, "to", ""))); } catch (Exception) { }
            try { CC.Add(DecodeWords(Header(headers, "cc", ""))); } catch (Exception) { }
        }

        if (media.StartsWith("multipart/"))
        {
            string[] parts = body.Split(new string[] { "--" + Parameter(type, "boundary") }, StringSplitOptions.None);
            // parts[0] is the preamble; the part after the closing delimiter starts with "--".
            for (int i = 1; i < parts.Length && !parts[i].StartsWith("--"); i++)
            {
                string part = parts[i].Substring(parts[i].IndexOf("\r\n") + 2);
                if (part.EndsWith("\r\n"))
                    part = part.Substring(0, part.Length - 2);
                ReadPart(part, false);
            }
            return;
        }

        byte[] data = Decode(body, Header(headers, "content-transfer-encoding", "").ToLower());
        string name = Parameter(disposition, "filename") ?? Parameter(type, "name");

        if (name == null && !disposition.ToLower().StartsWith("attachment") && media.StartsWith("text/"))
        {
            Encoding encoding;
            try { encoding = Encoding.GetEncoding(Parameter(type, "charset") ?? "us-ascii"); }
            catch (Exception) { encoding = Encoding.UTF8; }

            if (!has_body)
            {
                Body = encoding.GetString(data);
                BodyEncoding = encoding;
                IsBodyHtml = media == "text/html";
                has_body = true;
            }
            else
                AlternateViews.Add(new AlternateView(new MemoryStream(data), media));
        }
        else
            Attachments.Add(new Attachment(new MemoryStream(data), DecodeWords(name ?? "attachment"), media));
    }

    /// <summary>
    /// Names in lower case; folded lines are joined.
    /// </summary>
    private static Dictionary<string, string> ReadHeaders(string Head)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        string last = null;
        foreach (string line in Head.Split(new string[] { "\r\n" }, StringSplitOptions.None))
        {
            int colon = line.IndexOf(':');
            if ((line.StartsWith(" ") || line.StartsWith("\t")) && last != null)
                headers[last] += " " + line.Trim();
            else if (colon > 0)
            {
                last = line.Substring(0, colon).Trim().ToLower();
                headers[last] = line.Substring(colon + 1).Trim();
            }
        }
        return headers;
    }

    private static string Header(Dictionary<string, string> Headers, string Name, string Default)
    {
        string value;
        return Headers.TryGetValue(Name, out value) ? value : Default;
    }

    /// <summary>
    /// The value of Name=value or Name="value" in a header like 'text/plain; charset=utf-8';
    /// null when it is missing.
    /// </summary>
    private static string Parameter(string Value, string Name)
    {
        Match match = Regex.Match(Value, @";\s*" + Name + @"\s*=\s*(""(?<v>[^""]*)""|(?<v>[^;\s]*))", RegexOptions.IgnoreCase);
        return match.Success ? match.Groups["v"].Value : null;
    }

    private static byte[] Decode(string Body, string TransferEncoding)
    {
        if (TransferEncoding == "base64")
            return Convert.FromBase64String(Regex.Replace(Body, @"\s", ""));
        if (TransferEncoding == "quoted-printable")
            return latin1.GetBytes(DecodeQuotedPrintable(Body.Replace("=\r\n", ""), false));
        return latin1.GetBytes(Body);
    }

    /// <summary>
    /// =XX becomes the byte XX; in header words ('Q' encoding) an underscore is a space.
    /// </summary>
    private static string DecodeQuotedPrintable(string Text, bool Underscore)
    {
        if (Underscore)
            Text = Text.Replace('_', ' ');
        return Regex.Replace(Text, "=([0-9A-Fa-f]{2})", m => ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString());
    }

    /// <summary>
    /// Decodes the =?charset?B|Q?text?= words of a header (RFC 2047); the space between two such
    /// words is dropped.
    /// </summary>
    private static string DecodeWords(string Text)
    {
        Text = Regex.Replace(Text, @"\?=\s+=\?", "?==?");
        return Regex.Replace(Text, @"=\?(?<c>[^?]+)\?(?<e>[BbQq])\?(?<t>[^?]*)\?=", m =>
        {
            try
            {
                byte[] bytes = m.Groups["e"].Value.ToUpper() == "B"
                    ? Convert.FromBase64String(m.Groups["t"].Value)
                    : latin1.GetBytes(DecodeQuotedPrintable(m.Groups["t"].Value, true));
                return Encoding.GetEncoding(m.Groups["c"].Value).GetString(bytes);
            }
            catch (Exception)
            {
                return m.Value;
            }
        });
    }
}
}
