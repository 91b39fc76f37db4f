/*
 * Tests the library's FTP, HTTP, WebDAV and mail clients, plus its network discovery helpers,
 * against servers on the loopback address. FreePort and TempDir give each test an unused port and
 * a fresh directory. FtpServer runs a pyftpdlib script under python3, LineServer answers a line
 * protocol on a background thread, and Pop3Server builds a mailbox on top of LineServer. Each test
 * calls the client, asserts its status codes and what the fake server saw or stored, then disposes
 * the server to free the port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using lannevik.IO;
using lannevik.IO.Email;
using lannevik.IO.Ftp;
using lannevik.IO.Ftp.Sys;
using lannevik.IO.Http;
using lannevik.PCFW.Pop3;
using lannevik.Sys.Network;
using lannevik.Universal;
using lannevik.Web;
using Xunit;

namespace Tests.Library
{
	// FTP, HTTP (and WebDAV) and e-mail clients; network discovery. Every server runs on 127.0.0.1.
	public class NetworkTests
	{
		/// <summary>
		/// Latin-1 maps each byte to one char and back, so mail bytes pass through the line servers
		/// unchanged.
		/// </summary>
		static readonly Encoding latin1 = Encoding.GetEncoding("iso-8859-1");

		/// <summary>
		/// Binding to port 0 lets the OS pick an unused port. The listener is stopped before the
		/// port is returned, so the caller can bind it.
		/// </summary>
		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static string TempDir()
		{
			// The GUID in "N" format (32 hex digits, no hyphens) gives every call its own
			// directory.
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "net-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(dir);
			return dir;
		}

		// Debian's FTP server python3-pyftpdlib serves Root to "user" with password "secret".
		sealed class FtpServer : IDisposable
		{
			readonly Process process;
			/// <summary>
			/// Chosen before the process starts and passed to the script as its second argument.
			/// </summary>
			public readonly int Port = FreePort();

			public FtpServer(string Root)
			{
				// The script gives the user the permission letters in perm on the root from
				// argv[1], then serves forever on the port from argv[2].
				string script = "import sys\nfrom pyftpdlib.authorizers import DummyAuthorizer\nfrom pyftpdlib.handlers import FTPHandler\n" +
					"from pyftpdlib.servers import FTPServer\na = DummyAuthorizer()\na.add_user('user', 'secret', sys.argv[1], perm='elradfmwMT')\n" +
					"FTPHandler.authorizer = a\nFTPServer(('127.0.0.1', int(sys.argv[2])), FTPHandler).serve_forever()\n";
				string file = System.IO.Path.Combine(TempDir(), "ftpd.py");
				System.IO.File.WriteAllText(file, script);
				// Standard error is redirected and read asynchronously by a handler that discards
				// it, so the server's log output never fills the pipe.
				process = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + file + "\" \"" + Root + "\" " + Port) { UseShellExecute = false, RedirectStandardError = true });
				process.ErrorDataReceived += (s, e) => { };
				process.BeginErrorReadLine();
				// Tries to connect up to 100 times, 100 ms apart (about ten seconds), and returns
				// on the first accepted connection.
				for (int i = 0; i < 100; i++)
				{
					try { using (new TcpClient("127.0.0.1", Port)) return; }
					catch (SocketException) { Thread.Sleep(100); }
				}
				throw new Exception("the FTP server did not start");
			}

			public void Dispose() => process.Kill();
		}

		// Answers each line a client sends with Answer(line) (nothing when it gives null), one client after another.
		sealed class LineServer : IDisposable
		{
			/// <summary>
			/// Port 0 lets the OS choose; Port reads the chosen number back once Start has run.
			/// </summary>
			readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

			public LineServer(string Greeting, Func<string, string> Answer)
			{
				listener.Start();
				// Serves one client at a time: greeting first, then one answer per line, ending
				// the client after QUIT has been answered. Any exception ends the thread silently,
				// including the one AcceptTcpClient throws once Dispose stops the listener.
				new Thread(() =>
				{
					try
					{
						while (true)
							using (TcpClient client = listener.AcceptTcpClient())
							{
								var reader = new StreamReader(client.GetStream(), latin1);
								// CRLF line ends, as SMTP and POP3 use. AutoFlush sends each reply
								// at once, so the client never waits on a buffered answer.
								var writer = new StreamWriter(client.GetStream(), latin1) { NewLine = "\r\n", AutoFlush = true };
								writer.WriteLine(Greeting);
								string line;
								while ((line = reader.ReadLine()) != null)
								{
									string answer = Answer(line);
									if (answer != null) writer.WriteLine(answer);
									if (line.StartsWith("QUIT")) break;
								}
							}
					}
					catch (Exception) { }
				}) { IsBackground = true }.Start();
			}

			public void Dispose() => listener.Stop();
		}

		// A POP3 mailbox holding Mails; DELE answers with Delete(number).
		static LineServer Pop3Server(List<string> Mails, Func<string, string> Delete)
		{
			return new LineServer("+OK ready", line =>
			{
				string[] words = line.Split(' ');
				// Reports the mail count and total size in characters; for example, mails of 10
				// and 20 chars give "+OK 2 30".
				if (words[0] == "STAT") return "+OK " + Mails.Count + " " + Mails.Sum(m => m.Length);
				if (words[0] == "RETR")
				{
					// Message numbers are 1-based. The mail is split on CRLF and the last element
					// is dropped, since it is the empty text after the final CRLF. Each line
					// starting with a dot gets one more dot, and a lone "." closes the multi-line
					// reply.
					string[] lines = Mails[int.Parse(words[1]) - 1].Split(new[] { "\r\n" }, StringSplitOptions.None);
					return "+OK\r\n" + string.Concat(lines.Take(lines.Length - 1).Select(l => (l.StartsWith(".") ? "." : "") + l + "\r\n")) + ".";
				}
				// The caller decides the DELE answer, so a test can refuse a delete.
				if (words[0] == "DELE") return Delete(words[1]);
				return "+OK";
			});
		}

		[Fact]
		public void FtpClientUploadsListsDownloadsAndDeletesOnALoopbackServer()
		{
			string root = TempDir(), local = TempDir();
			byte[] data = new byte[300000];
			new Random(3).NextBytes(data);
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(local, "a.bin"), data);
			using (var server = new FtpServer(root))
			{
				var ftp = new FtpClient("127.0.0.1", "user", "secret", server.Port.ToString(), ForcedEncoding.None, false, false);
				Assert.True(ftp.Connected);
				// The client is given backslash paths here and slash paths below; the test expects
				// both forms to work.
				Assert.True(ftp.CreateFullPath(@"in\sub"));
				Assert.True(ftp.Upload(System.IO.Path.Combine(local, "a.bin"), @"\in\a.bin", null));
				// The server may still be writing the file when the client has sent its last byte.
				System.Threading.SpinWait.SpinUntil(() => new System.IO.FileInfo(System.IO.Path.Combine(root, "in", "a.bin")).Length == data.Length, 5000);
				Assert.Equal(data, System.IO.File.ReadAllBytes(System.IO.Path.Combine(root, "in", "a.bin")));

				List<DirectoryItem> items = ftp.ListDirectoryItems("/in/");
				// The listing is expected in name order, with the file's type and byte size filled
				// in.
				Assert.Equal(new[] { "a.bin", "sub" }, items.Select(i => i.Name.ToString()));
				Assert.Equal(DirectoryItemTypes.File, items[0].ItemType);
				Assert.Equal(data.Length, items[0].Size);
				Assert.Equal(DirectoryItemTypes.Directory, items[1].ItemType);

				int progress = 0;
				Assert.True(ftp.FileExists("/in/a.bin"));
				// The callback receives bytes done and the total; its last call must bring the
				// percentage to 100.
				Assert.True(ftp.Download("/in/a.bin", System.IO.Path.Combine(local, "b.bin"), (done, all) => progress = done * 100 / all));
				Assert.Equal(data, System.IO.File.ReadAllBytes(System.IO.Path.Combine(local, "b.bin")));
				Assert.Equal(100, progress);

				Assert.True(ftp.DeleteFile("/in/a.bin"));
				Assert.False(ftp.FileExists("/in/a.bin"));
				// Downloading a deleted file returns false instead of throwing.
				Assert.False(ftp.Download("/in/a.bin", System.IO.Path.Combine(local, "c.bin"), null));
				Assert.True(ftp.DeleteDir(@"\in\sub"));
				Assert.False(ftp.PathExists("/in/sub"));
			}
		}

		[Fact]
		public void FtpListingTimesWithoutAYearThatLieAheadAreFromLastYear()
		{
			string root = TempDir();
			DateTime noon = DateTime.UtcNow.Date.AddHours(12);
			// The server lists both without a year; tomorrow then lies ahead and must be dated a year back.
			foreach (var file in new[] { ("past", noon.AddDays(-30)), ("ahead", noon.AddDays(1)) })
			{
				string path = System.IO.Path.Combine(root, file.Item1);
				System.IO.File.WriteAllText(path, "x");
				System.IO.File.SetLastWriteTimeUtc(path, file.Item2);
			}
			using (var server = new FtpServer(root))
			{
				// A wrong password leaves the client unconnected.
				Assert.False(new FtpClient("127.0.0.1", "user", "wrong", server.Port.ToString(), ForcedEncoding.None, false, false).Connected);
				List<DirectoryItem> items = new FtpClient("127.0.0.1", "user", "secret", server.Port.ToString(), ForcedEncoding.Utf8, false, false).ListDirectoryItems("/");
				Assert.Equal(new[] { "ahead", "past" }, items.Select(i => i.Name.ToString()));
				// Tomorrow shown without a year would lie in the future, so the expected time is
				// tomorrow one year back. The 30-day-old file keeps the current reading.
				Assert.Equal(noon.AddDays(1).AddYears(-1), items[0].Time.ToDateTime());
				Assert.Equal(noon.AddDays(-30), items[1].Time.ToDateTime());
			}
		}

		[Fact]
		public void FtpListingParserKnowsDosAndMachineListings()
		{
			// Only the listing parser is used here.
			var ftp = new FtpClient("127.0.0.1", "", "", "1", ForcedEncoding.None, false, false, false);
			// A DOS-style line: date, 12-hour time, size, then the name.
			Assert.Equal("report.txt", ftp.GetMatchingRegex("03-05-24  02:30PM                 1234 report.txt").Groups["name"].Value);
			// A fact-list line. Type=file yields "f" in the dir group, and the name follows the
			// facts.
			var match = ftp.GetMatchingRegex("modify=20240305143000;perm=adfr;size=77;type=file; data.csv");
			Assert.Equal("data.csv|77|f", match.Groups["name"].Value + "|" + match.Groups["size"].Value + "|" + match.Groups["dir"].Value);
			// A line that is not an entry yields null.
			Assert.Null(ftp.GetMatchingRegex("total 12"));
		}

		[Fact]
		public void HttpClientReadsAPageThatAsksForCredentials()
		{
			int port = FreePort();
			string seen = null;
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
				listener.Start();
				// Serves exactly one request with Basic authentication. It records the user and
				// password that came in and echoes the lic query value.
				Task.Run(() =>
				{
					HttpListenerContext context = listener.GetContext();
					var identity = (HttpListenerBasicIdentity)context.User.Identity;
					seen = identity.Name + ":" + identity.Password;
					byte[] page = Encoding.UTF8.GetBytes("<p>Lic:" + context.Request.QueryString["lic"] + "</p>");
					context.Response.OutputStream.Write(page, 0, page.Length);
					context.Response.Close();
				});
				Assert.Equal("<p>Lic:42</p>", new HttpClient("127.0.0.1", "user", "secret", port.ToString()).Get("cyclic.html?lic=42"));
				Assert.Equal("user:secret", seen);
			}
			// The listener is disposed by now, so nothing answers; Get is expected to return an
			// empty string instead of throwing.
			Assert.Equal("", new HttpClient("127.0.0.1", "", "", port.ToString()).Get("cyclic.html"));
		}

		/// <summary>
		/// Echoes the method with the URL for GET, or with the body for POST.
		/// </summary>
		class EchoServer : HttpServerBase
		{
			public override void HandleGetRequest(Processor p)
			{
				p.WriteSuccess("text/plain");
				p.OutputStream.Write("GET " + p.HttpUrl);
			}

			public override void handlePOSTRequest(Processor p, StreamReader inputData)
			{
				p.WriteSuccess("text/plain");
				p.OutputStream.Write("POST " + inputData.ReadToEnd());
			}
		}

		[Fact]
		public void HttpServerBaseHandsGetAndPostToItsHandlers()
		{
			var server = new EchoServer() { Port = FreePort() };
			server.Start();
			try
			{
				// Waits up to five seconds, until something listens on the port.
				for (int i = 0; i < 50 && !Discover.PortInUse(server.Port); i++) Thread.Sleep(100);
				string url = "http://127.0.0.1:" + server.Port + "/";
				// A null Proxy sends the loopback requests directly.
				using (var web = new WebClient() { Proxy = null })
				{
					Assert.Equal("GET /a?b=1", web.DownloadString(url + "a?b=1"));
					Assert.Equal("POST name=value", web.UploadString(url + "form", "name=value"));
				}
			}
			finally { server.Stop(); }
		}

		[Fact]
		public void WebDavUploadsLooksUpDownloadsAndDeletes()
		{
			int port = FreePort();
			var files = new Dictionary<string, byte[]>();
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				// A WebDAV fake keyed by path. MKCOL answers 201 for a new path or 405 for an
				// existing one, and stores the path like PUT does. Other methods answer 404 for
				// unknown paths; DELETE removes and GET returns the stored bytes.
				Task.Run(() =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext c = listener.GetContext();
						string path = c.Request.Url.AbsolutePath, method = c.Request.HttpMethod;
						c.Response.StatusCode = 200;
						if (method == "MKCOL") c.Response.StatusCode = files.ContainsKey(path) ? 405 : 201;
						if (method == "MKCOL" || method == "PUT")
						{
							var content = new MemoryStream();
							c.Request.InputStream.CopyTo(content);
							files[path] = content.ToArray();
						}
						else if (!files.ContainsKey(path)) c.Response.StatusCode = 404;
						else if (method == "DELETE") files.Remove(path);
						else if (method == "GET") c.Response.OutputStream.Write(files[path], 0, files[path].Length);
						c.Response.Close();
					}
				});
				var dav = new WebDav("127.0.0.1", port.ToString(), "user", "secret", false, false);
				byte[] data = Encoding.UTF8.GetBytes("backup of today");
				Assert.Equal(CommonStatus.Ok, dav.CreateFullPath(@"docs\2024"));
				// The second call meets existing collections (405 from the fake) and is still
				// expected to report Ok.
				Assert.Equal(CommonStatus.Ok, dav.CreateFullPath(@"docs\2024\"));
				// The length is given up front; CloseUploadStream finishes the transfer and
				// reports success.
				Stream upload = dav.GetUploadStream(@"docs\2024\a.txt", data.Length);
				upload.Write(data, 0, data.Length);
				Assert.True(dav.CloseUploadStream());
				// Collections appear as keys too, with a trailing slash, because MKCOL stores
				// them.
				Assert.Equal(new[] { "/docs/", "/docs/2024/", "/docs/2024/a.txt" }, files.Keys.OrderBy(k => k));
				Assert.Equal(CommonStatus.FileExists, dav.FileExists("docs/2024/a.txt"));

				Result<Stream> download = dav.GetDownloadStream("docs/2024/a.txt");
				Assert.True(download.Status);
				Assert.Equal("backup of today", new StreamReader(download.Value).ReadToEnd());
				dav.CloseDownloadStream();

				Assert.Equal(CommonStatus.Ok, dav.DeleteFile("docs/2024/a.txt"));
				Assert.Equal(CommonStatus.NotFound, dav.FileExists("docs/2024/a.txt"));
			}
		}

		[Fact]
		public void MailSentOverSmtpComesBackOverPop3WithItsAttachment()
		{
			string dir = TempDir(), file = System.IO.Path.Combine(dir, "report.bin"), copy = System.IO.Path.Combine(dir, "copy.bin");
			byte[] data = new byte[5000];
			new Random(5).NextBytes(data);
			System.IO.File.WriteAllBytes(file, data);

			var sent = new StringBuilder();
			bool inData = false;
			// An SMTP fake. After DATA it collects lines, removing one leading dot, until the lone
			// "."; sent then holds the message text as submitted.
			using (var smtp = new LineServer("220 ready", line =>
			{
				if (inData)
				{
					if (line == ".") { inData = false; return "250 queued"; }
					sent.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
					return null;
				}
				if (line.StartsWith("DATA")) { inData = true; return "354 go on"; }
				return line.StartsWith("QUIT") ? "221 bye" : "250 ok";
			}))
			{
				var mail = new Mail("127.0.0.1", "user", "secret", false) { SmtpPort = smtp.Port };
				Assert.Equal(MailStatusCodes.Ok, mail.Send("anna@test.example", "ben@test.example", "Monthly report", "Hello Ben,\r\nthe report is attached.", file));
			}

			var deleted = new List<string>();
			using (var pop3 = Pop3Server(new List<string> { sent.ToString() }, n => { deleted.Add(n); return "+OK"; }))
			{
				var mail = new Mail("127.0.0.1", "user", "secret", false) { Pop3Port = pop3.Port };
				// Takes at most 10 mails and deletes them; the fake records the DELE numbers.
				Assert.Equal(MailStatusCodes.Ok, mail.ReceiveMails(10, true, out List<RxMailMessage> messages));
				RxMailMessage message = Assert.Single(messages);
				Assert.Equal(new[] { "1" }, deleted);
				Assert.Equal("Monthly report", message.Subject);
				Assert.Equal("anna@test.example", message.From.Address);
				Assert.Equal("ben@test.example", message.To[0].Address);
				Assert.Equal("Hello Ben,\r\nthe report is attached.", message.Body.TrimEnd());
				Assert.Equal(MailStatusCodes.Ok, mail.SaveAttachement(message, 0, copy));
				Assert.Equal(data, System.IO.File.ReadAllBytes(copy));
				// Index 1 holds no attachment, so saving it fails with AttachmentFailed.
				Assert.Equal(MailStatusCodes.AttachmentFailed, mail.SaveAttachement(message, 1, copy));
			}
		}

		[Fact]
		public void ReceiveMailsDecodesMimeAndStopsAtARefusedDelete()
		{
			// Encoded words in the headers, a quoted-printable body with a soft line break, and a
			// line starting with a dot, which the fake stuffs. The decoded forms are asserted
			// below.
			string first = "From: =?utf-8?Q?J=C3=BCrgen?= <j@test.example>\r\nTo: a@test.example, b@test.example\r\n" +
				"Subject: =?utf-8?B?R3LDvMOfZQ==?= =?utf-8?Q?_aus_K=C3=B6ln?=\r\nContent-Type: text/plain; charset=utf-8\r\n" +
				"Content-Transfer-Encoding: quoted-printable\r\n\r\nSch=C3=B6ne Gr=C3=BC=\r\n=C3=9Fe\r\n.hidden dot\r\n";
			var mails = new List<string> { first, "Subject: second\r\n\r\nbody\r\n", "Subject: third\r\n\r\nbody\r\n" };
			// Refuses DELE of mail 2 only.
			using (var pop3 = Pop3Server(mails, n => n == "2" ? "-ERR locked" : "+OK"))
			{
				var mail = new Mail("127.0.0.1", "user", "secret", false) { Pop3Port = pop3.Port };
				// The refused delete stops the run: only the first mail is returned, and the
				// status is DeleteFailed.
				Assert.Equal(MailStatusCodes.DeleteFailed, mail.ReceiveMails(5, true, out List<RxMailMessage> messages));
				RxMailMessage message = Assert.Single(messages);
				Assert.Equal("Grüße aus Köln", message.Subject);
				Assert.Equal("Jürgen", message.From.DisplayName);
				Assert.Equal(2, message.To.Count);
				Assert.Equal("Schöne Grüße\r\n.hidden dot\r\n", message.Body);

				// The fake never removes mails, so without deleting, a limit of 2 returns the
				// first two again.
				Assert.Equal(MailStatusCodes.Ok, mail.ReceiveMails(2, false, out messages));
				Assert.Equal(new[] { "Grüße aus Köln", "second" }, messages.Select(m => m.Subject));
			}
			// Fresh free ports with nothing listening on them.
			var nobody = new Mail("127.0.0.1", "user", "secret", false) { Pop3Port = FreePort(), SmtpPort = FreePort() };
			Assert.Equal(MailStatusCodes.ConnectionFailed, nobody.ReceiveMails(5, false, out List<RxMailMessage> none));
			Assert.Empty(none);
			// A malformed sender gives SenderEmailAddressFailed rather than SendingFailed, so the
			// address is checked before any connection fails.
			Assert.Equal(MailStatusCodes.SenderEmailAddressFailed, nobody.Send("no address", "b@test.example", "s", "b", null));
			Assert.Equal(MailStatusCodes.SendingFailed, nobody.Send("a@test.example", "b@test.example", "s", "b", null));
		}

		[Fact]
		public void DiscoverFindsTheLoopbackAndTellsBusyPortsFromFreeOnes()
		{
			// Addresses are 32-bit numbers with the first octet highest, as the next check shows:
			// 0xC0A80114 becomes 192.168.1.20.
			Assert.Contains(NIC.GetIP4Addresses(), a => a.IPAddress == 0x7F000001 && a.Mask == 0xFF000000);
			Assert.Equal(IPAddress.Parse("192.168.1.20"), NIC.LongToIp4Address(0xC0A80114));
			Assert.Equal(IPAddress.Loopback, Discover.GetIp4Address("localhost"));
			Assert.Equal("localhost", Discover.GetIpName(IPAddress.Loopback));

			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int busy = ((IPEndPoint)listener.LocalEndpoint).Port, free = FreePort();
			try
			{
				Assert.True(Discover.PortInUse(busy));
				Assert.False(Discover.PortInUse(free));
				// Returns the first free candidate, or 0 when every candidate is busy.
				Assert.Equal(free, Discover.GetFreePortNumber(new[] { busy, free }));
				Assert.Equal(0, Discover.GetFreePortNumber(new[] { busy }));
			}
			finally { listener.Stop(); }
		}
	}
}
