using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace lannevik.PCFW.Pop3
{
/// <summary>
/// A POP3 client (RFC 1939) that hands each mail back parsed as an RxMailMessage. With SSL the
/// connection is encrypted from the first byte (POP3S). A refusal of the server (-ERR) during
/// Connect, GetMailboxStats or Disconnect throws Pop3Exception.
/// </summary>
public class Pop3MimeClient
{
    private static readonly Encoding latin1 = Encoding.GetEncoding("iso-8859-1");

    private string server;
    private int port;
    private bool use_ssl;
    private string user;
    private string password;
    private TcpClient client;
    private Stream stream;
    private Stream reader;

    public Pop3MimeClient(string Server, int Port, bool UseSSL, string User, string Password)
    {
        server = Server;
        port = Port;
        use_ssl = UseSSL;
        user = User;
        password = Password;
    }

    /// <summary>
    /// Accept a server certificate that does not validate (self-signed, wrong name).
    /// </summary>
    public bool IgnoreInvalidCertificate { get; set; }

    /// <summary>
    /// Keep the raw text of each fetched mail in RxMailMessage.RawContent.
    /// </summary>
    public bool IsCollectRawEmail { get; set; }

    public void Connect()
    {
        client = new TcpClient(server, port);
        stream = client.GetStream();
        if (use_ssl)
        {
            SslStream ssl = new SslStream(stream, false, (sender, certificate, chain, errors) => IgnoreInvalidCertificate || errors == SslPolicyErrors.None);
            ssl.AuthenticateAsClient(server);
            stream = ssl;
        }
        reader = new BufferedStream(stream);
        Check(ReadLine());
        Command("USER " + user);
        Command("PASS " + password);
    }

    public void GetMailboxStats(out int NumberOfMails, out int MailboxSize)
    {
        // "+OK count size"
        string[] parts = Command("STAT").Split(' ');
        NumberOfMails = int.Parse(parts[1]);
        MailboxSize = int.Parse(parts[2]);
    }

    /// <summary>
    /// Fetches mail number Index (counted from 1); false when the server has no such mail.
    /// </summary>
    public bool GetEmail(int Index, out RxMailMessage Message)
    {
        StringBuilder raw = new StringBuilder();
        string line;

        Message = null;
        if (!Send("RETR " + Index).StartsWith("+OK"))
            return false;

        while ((line = ReadLine()) != ".")
        {
            // A line starting with a dot comes with a second dot in front.
            if (line.StartsWith("."))
                line = line.Substring(1);
            raw.Append(line).Append("\r\n");
        }

        Message = RxMailMessage.Parse(raw.ToString());
        if (IsCollectRawEmail)
            Message.RawContent = raw.ToString();
        return true;
    }

    /// <summary>
    /// Marks mail number Index; the server removes it when the session ends with Disconnect.
    /// </summary>
    public bool DeleteEmail(int Index)
    {
        return Send("DELE " + Index).StartsWith("+OK");
    }

    public void Disconnect()
    {
        try
        {
            Command("QUIT");
        }
        finally
        {
            stream.Close();
            client.Close();
        }
    }

    private string Send(string Line)
    {
        byte[] bytes = latin1.GetBytes(Line + "\r\n");
        stream.Write(bytes, 0, bytes.Length);
        stream.Flush();
        return ReadLine();
    }

    private string Command(string Line)
    {
        return Check(Send(Line));
    }

    private static string Check(string Response)
    {
        if (!Response.StartsWith("+OK"))
            throw new Pop3Exception(Response);
        return Response;
    }

    /// <summary>
    /// One line without its line end; bytes are kept one to one as Latin-1 characters.
    /// </summary>
    private string ReadLine()
    {
        MemoryStream line = new MemoryStream();
        int b;
        while ((b = reader.ReadByte()) != '\n')
        {
            if (b < 0)
                throw new Pop3Exception("Connection closed by " + server);
            line.WriteByte((byte)b);
        }
        return latin1.GetString(line.ToArray()).TrimEnd('\r');
    }
}
}
