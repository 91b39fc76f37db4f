using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace lannevik.IO.Http
{
    /// <summary>
    /// Serves one accepted connection of an HttpServerBase: reads the request line and headers,
    /// hands GET and POST on to the server's handlers (POST with its body as a reader) and closes
    /// the connection. Other methods are answered with 404.
    /// </summary>
    public class Processor
    {
        TcpClient socket;
        HttpServerBase server;
        Stream input;

        public string HttpMethod;
        public string HttpUrl;
        public string HttpProtocolVersion;
        public Dictionary<string, string> HttpHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The handlers write the answer here: WriteSuccess or WriteFailure first, then the content.
        /// </summary>
        public StreamWriter OutputStream;

        public Processor(TcpClient Socket, HttpServerBase Server)
        {
            socket = Socket;
            server = Server;
        }

        public void Process()
        {
            NetworkStream stream = socket.GetStream();
            input = new BufferedStream(stream);
            OutputStream = new StreamWriter(new BufferedStream(stream), new UTF8Encoding(false));
            try
            {
                string[] request = ReadLine().Split(' ');
                HttpMethod = request[0].ToUpper();
                HttpUrl = request[1];
                HttpProtocolVersion = request.Length > 2 ? request[2] : "HTTP/1.0";

                string line;
                while ((line = ReadLine()) != "")
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                        HttpHeaders[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }

                if (HttpMethod == "GET")
                    server.HandleGetRequest(this);
                else if (HttpMethod == "POST")
                {
                    string length;
                    byte[] body = new byte[HttpHeaders.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                    int read = 0, n;
                    while (read < body.Length && (n = input.Read(body, read, body.Length - read)) > 0)
                        read += n;
                    server.handlePOSTRequest(this, new StreamReader(new MemoryStream(body, 0, read)));
                }
                else
                    WriteFailure();
                OutputStream.Flush();
            }
            catch (Exception)
            {
            }
            socket.Close();
        }

        public void WriteSuccess(string ContentType = "text/html")
        {
            OutputStream.Write("HTTP/1.0 200 OK\r\nContent-Type: " + ContentType + "\r\nConnection: close\r\n\r\n");
        }

        public void WriteFailure()
        {
            OutputStream.Write("HTTP/1.0 404 File not found\r\nConnection: close\r\n\r\n");
        }

        /// <summary>
        /// One line without its line end; a closed connection ends it, or throws when nothing came.
        /// </summary>
        private string ReadLine()
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            if (b < 0 && line.Length == 0)
                throw new EndOfStreamException();
            return line.ToString();
        }
    }
}
