/*
 * Fetches a page over HTTP, or over HTTPS when the port is 443, using network credentials, and
 * returns the body as UTF-8 text of at most 1048576 bytes. The constructor fixes host, port and
 * credentials, Get builds the URL from them on every call, and Dispose only drops the last
 * request.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;

namespace lannevik.IO.Http
{
	/// <summary>
	/// Diese Klasse ist ein sehr einfacher HTTP Client
	/// Es werden nur elementare Funktionen abgedeckt wie Auslesen einer Internetseite
	/// und Authentifizierung via Cridentialcontainer
	/// </summary>
	public class HttpClient : IDisposable
	{
		private string protocol_prefix = "http";
		private string name;
		private string pwd;
		private string host;
		private string port;
		public bool UseProxy;
		private bool disposed;
		private HttpWebRequest request;

		/// <summary>
		/// Konstruktor zum initialisieren der Daten
		/// </summary>
		/// <param name="Host"></param>
		/// <param name="UserName"></param>
		/// <param name="UserPwd"></param>
		/// <param name="Port"></param>
		public HttpClient(string Host, string UserName, string UserPwd, string Port)
		{
			this.name = UserName;
			this.pwd = UserPwd;
			this.host = Host;
			this.port = "80";

			// An empty port string keeps the default of 80, and any other value, null included, is
			// stored as given.
			if (Port != "")
			{
				this.port = Port;
			}

			// HTTPS
			if (this.port == "443")
			{
				// Only the exact string "443" switches to https.
				protocol_prefix += "s"; //https
			}
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.disposed = true;
			this.request = null;

			GC.Collect();
		}

		/// <summary>
		/// Diese Funktion kann eine Internetseite direkt auslesen.
		/// </summary>
		/// <param name="sub_page"></param>
		/// <returns></returns>
		public string Get(string sub_page)
		{
			long byte_read;				// Anzahl der empfangenen Bytes
			long byte_full_size = 0;	// Anzahl der bisher empfangenen Bytes
			Stream response_stream;		// Stream mit den empfangenen Daten
			HttpWebResponse response;	// Antwort des Servers
			byte[] buffer = new byte[1048576];

			try
			{
				Uri uri = new Uri(string.Format(this.protocol_prefix + "://{0}:{1}/{2}", this.host, this.port, sub_page));

				request = (HttpWebRequest)WebRequest.Create(uri);
				request.Credentials = new NetworkCredential(this.name, this.pwd);
				request.Timeout = 6000;

				// With UseProxy false the proxy is cleared and the request goes direct; otherwise
				// the system default proxy is used.
				if (UseProxy == false)
				{
					request.Proxy = null;
				}
				else
				{
					request.Proxy = WebRequest.DefaultWebProxy;
					request.Timeout = 6000;
				}

				// Empfangsstream
				response = (HttpWebResponse)request.GetResponse();
				response_stream = response.GetResponseStream();
			}
			catch (Exception)
			{
				// Any failure while building the request or getting the response returns an empty
				// string, the same value as an empty page.
				return "";
			}

			// Daten Empfangen
			using (response)
			using (response_stream)
			do
			{
				// Each read appends at the current fill offset of the buffer, and a zero-length
				// read gets one retry after a 3-second pause.
				byte_read = response_stream.Read(buffer, (int)byte_full_size, 8192);

				if (byte_read != 0)
				{
					byte_full_size += byte_read;
				}
				else
				{
					// bei Fehlern Länger warten
					Thread.Sleep(3000);
					byte_read = response_stream.Read(buffer, (int)byte_full_size, 8192);
				}
			}
			while (byte_read > 0 && byte_full_size + 8192 <= 1048576);

			return System.Text.Encoding.UTF8.GetString(buffer, 0, (int)byte_full_size);
		}
	}
}
