/*
 * Uploads a local file over HTTP by copying it into the OS temp path under a timestamped name,
 * optionally zipping it, posting it with a WebClient and then deleting the temp copy. Upload, the
 * upload helper and the two WebClient event handlers share the static result, progress and client
 * fields. The completion handler writes the final status into the shared result, and a second
 * Upload call replaces all three fields. DownloadFile works on its own and streams a URL to disk
 * with an optional progress callback.
 */
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Generics;
using lannevik.Threads;
using lannevik.Types;
using lannevik.Universal;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Text;

namespace lannevik.IO.Http
{
	using Text = lannevik.Types.Text;
	public class FileAccess
	{
		/// <summary>
		/// Upload sets this to Running before the transfer starts, and the completion handler later
		/// replaces that status with the outcome.
		/// </summary>
		private static Result result;
		private static ProgressDialog progress;
		private static WebClient client;

		/// <summary>
		/// Upload a selected Resource to the Central Databank
		/// </summary>
		/// <param name="SourcePathFilename">Full Path and filename of the file that shall be uploaded</param>
		/// <param name="ContactInfo">Additional contact information like name, e-mail etc. (optional - May be empty or null)</param>
		/// <param name="AdditionalInfo">Additional notes about the given file (optional - May be empty or null)</param>
		/// <param name="Compress">Should the uploaded file be packed as .ZIP file before the upload</param>
		/// <param name="Progress">Progress Bar for a graphical user information (an object can be passed or it can be null)</param>
		/// <returns></returns>
		public static Result Upload(string SourcePathFilename, string ContactInfo, string AdditionalInfo, bool Compress, ProgressDialog Progress)
		{
			// Optionale Datei die temporär mit den Infos erzeugt werden kann
			Text tfdata = null;

			// Sourcedateiinfo zur Schnittstelle
			PathFile sourcefile = new PathFile(SourcePathFilename, DirectoryItemTypes.File);
			
			// Zu Sendende Datei (Im TMP Pfad des Betriebssystems)
			PathFile destinationfile;

			// Tempoaire Datei, Dateiname + Versionssignatur
			PathFile tmpfile = new PathFile(SourcePathFilename, DirectoryItemTypes.File);
			// The timestamp suffix keeps repeated uploads of the same file apart in the temp path.
			tmpfile.Name = tmpfile.Name + "@" + TimeStamp.Now;
			tmpfile.Path = SpecialPathes.TmpPath;

			// Datei die später ZIP Komprimiert werden kann
			destinationfile = new PathFile(tmpfile.PathFilename, DirectoryItemTypes.File);
			// The zip target takes the temp file's timestamped name with the zip extension, and
			// the directory is created first so that both the copy and the archive can be written.
			destinationfile.Path = SpecialPathes.TmpPath;
			destinationfile.Ext = "zip";
			Directory.CreateFullPath(destinationfile.DrivePath);

			// A fresh Result that starts as failed replaces the state of the previous call before
			// any work begins.
			result = new Result(false);
			progress = Progress;

			if (!(progress is null))
				progress.Title = sourcefile.FullName;

			// Die Datei wird in den TMP Ordner kopiert (dort evtl ZIP-komprimiert und ggf. mit zusätzlichen Daten angereichert)
			// Danach wird die Datei via HTTP Post upgeloaded
			// Daeach wird die Tmp Datei gelöscht
			try
			{
				if (!(progress is null))
					progress.Text = Language.Translate["AuditPanel.Copy"];

				// Any leftover temp file with the same name is removed first, so the copy and the
				// writer always start from an empty target.
				File.Delete(tmpfile.PathFilename);

				// SQL Datbanken können nicht zeilenorientiert gelesen werden (Binäre kopie)
				if (SourcePathFilename.ToLower().EndsWith(".sqlite"))
				{ File.Copy(sourcefile.PathFilename, tmpfile.PathFilename); }
				else
				{
					// Logfiles reagieren auf Zeilenorientierte Bearbeitung (Kodepage wird beachtet)
					Stream fsr = File.OpenRead(sourcefile.PathFilename);
					// The reader picks the source encoding from its byte order mark, and the
					// writer re-encodes everything as UTF-8 in chunks of 8192 characters.
					TextReader reader = new StreamReader(fsr, true);
					TextWriter writer = new StreamWriter(File.OpenWriteOnly(tmpfile.PathFilename, false, false), Encoding.UTF8);
					int chars_read;
					char[] buffer = new char[1024 * 8];
					while ((chars_read = reader.Read(buffer, 0, 1024 * 8)) != 0)
					{
						writer.Write(buffer, 0, chars_read);
					}
					fsr.Close();

					// Datein mit Informationen anreichern
					tfdata = new Text();
					// Contact and additional info are appended only when non-empty, each after a
					// line break, as a Text.Concat of a timestamp, System, the label and the
					// value; .sqlite files skip this branch, so their bytes are never changed.
					if (ContactInfo.IsNotEmpty())
					{
						tfdata.Append("\r\n");
						tfdata.Concat("\t", TimeStamp.Now.ToString(), "System", "ContactInfo", ContactInfo + "\r\n");
					}
					if (AdditionalInfo.IsNotEmpty())
					{
						tfdata.Append("\r\n");
						tfdata.Concat("\t", TimeStamp.Now.ToString(), "System", "AdditionalInfo", AdditionalInfo + "\r\n");
					}
					if (tfdata.Length > 0) writer.Write(tfdata.ToString());
					writer.Close();
				}

				// Komprimieren
				if (Compress)
				{
					if (!(progress is null))
						progress.Text = Language.Translate["AuditPanel.Compress"];

					File.Delete(destinationfile.PathFilename);
					// The archive holds one entry named after the temp file; afterwards the plain
					// copy is deleted and tmpfile points at the zip, so the finally block removes
					// the zip instead.
					ZipArchive arch = ZipFile.Open(destinationfile.PathFilename, ZipArchiveMode.Create);
					arch.CreateEntryFromFile(tmpfile.PathFilename, tmpfile.FullName, CompressionLevel.Optimal);
					arch.Dispose();

					File.Delete(tmpfile.PathFilename);

					// Datei ist Temporär, kann später gelöscht werden
					tmpfile = destinationfile;
				}

				if (!(progress is null))
					progress.Text = Language.Translate["AuditPanel.Uploading"];

				// Running is set before the upload starts because the completion handler is what
				// moves the status off Running, and the next call is given Running as its
				// argument.
				result.CommonStatus = CommonStatus.Running;
				UploadFileAsync(tmpfile.PathFilename);
				Locking.JoinInvertState(ref result, CommonStatus.Running);
			}
			catch (Exception)
			{
				// Any exception while copying, zipping or starting the upload leaves Status false,
				// and the finally block reports that as failed.
				result.Status = false;
			}
			finally
			{
				// Die Temporäre Datei wird gelöscht
				File.Delete(tmpfile.PathFilename);
				
				if (!(progress is null))
				{
					if (result.Status)
					{
						progress.Title = sourcefile.FullName + " - " + Language.Translate["AuditPanel.Successful"];
						progress.Text.Clear();
					}
					else
					{
						progress.Title = sourcefile.FullName + " - " + Language.Translate["AuditPanel.Failed"];
						progress.Text.Clear();
					}

					// When the work ends, the dialog switches to a plain OK button.
					progress.OkClickStyle = lannevik.Actuator.OkClickStyles.Ok;
					progress.DetailsEnabled = lannevik.Actuator.OkClickStyles.OkCancel;
				}
			}
			return result;
		}

		/// <summary>
		/// Upload Datei via HTTP
		/// </summary>
		/// <param name="SourcePathFilename"></param>
		private static void UploadFileAsync(string SourcePathFilename)
		{
			// The upload always goes to one fixed host on port 80, and the file is sent as the
			// body of a POST.
			UriBuilder builder = new UriBuilder("http", "files.example", 80, "upld.html");
			Uri uploadaddress = builder.Uri;

			client = new WebClient();
			client.UploadProgressChanged += Client_UploadProgressChanged;
			client.UploadFileCompleted += Client_UploadFileCompleted;
			// The returned task is not awaited, so completion is reported only through the
			// UploadFileCompleted event.
			client.UploadFileTaskAsync(uploadaddress, "POST", SourcePathFilename);
		}

		/// <summary>
		/// Complete Event
		/// </summary>
		private static void Client_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
		{
			string result_message;

			// Reading e.Result throws when the upload failed or was cancelled, so the message
			// falls back to null in that case.
			try
			{ result_message = Encoding.UTF8.GetString(e.Result); }
			catch (Exception)
			{ result_message = null; }

			// The text check ignores case, so a reply body such as "Upload ERROR" gives
			// InternalError; a non-empty reply without that word that was not cancelled counts as
			// successful.
			if (e.Error != null || result_message is null || result_message.Length is 0 || result_message.ToLower().Contains("error"))
				result.CommonStatus = CommonStatus.InternalError;
			else if (e.Cancelled)
				result.CommonStatus = CommonStatus.Canceled;
			else
				result.CommonStatus = CommonStatus.Successful;

			// The client is disposed here because this handler is the last code that uses it.
			client.Dispose();
		}

		/// <summary>
		/// Anzeige des Upload Fortschritts
		/// </summary>
		private static void Client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
		{
			if (!(progress is null))
				progress.SetProgress(e.BytesSent, e.TotalBytesToSend);
		}

		/// <summary>
		/// Diese Funktion Downloaded eine Datei aus dem Internet
		/// </summary>
		public static bool DownloadFile(string Url, string PathFilename, Action<int, int> ProgressCallback)
		{
			// This starts as true and any exception at any stage clears it, so the caller learns
			// only success or failure, never the cause.
			bool b = true;

			HttpWebRequest webRequest;
			HttpWebResponse webResponse;
			Stream streamOut = null;
			int read;
			int read_sum = 0;
			int byte_full_size;
			Stream st = null;
			byte[] buffer = new byte[1024 * 8];

			try
			{
				webRequest = (HttpWebRequest)WebRequest.Create(Url);
				// The 3-second timeout applies to obtaining the response.
				webRequest.Timeout = 3000;
				webResponse = (HttpWebResponse)webRequest.GetResponse();

				st = webResponse.GetResponseStream();

				try
				{

					// Vollgrösse
					int.TryParse(webResponse.Headers.Get("Content-Length"), out byte_full_size);

					streamOut = File.OpenWriteOnly(PathFilename, false, false);

					try
					{
						// Datei empfangen
						read = st.Read(buffer, 0, buffer.Length);
						while (read > 0)
						{
							streamOut.Write(buffer, 0, read);
							read_sum += read;

							// The callback gets the bytes received so far and the total, for
							// example (8192, 20000) if the first read of a 20000-byte file fills
							// the buffer.
							if (byte_full_size > 0 && !ProgressCallback.IsNull()) ProgressCallback(read_sum, byte_full_size);

							read = st.Read(buffer, 0, buffer.Length);
						}
					}
					catch (Exception)
					{
						b = false;
					}
				}
				catch (Exception)
				{
					b = false;
				}

				// Failures inside the two inner blocks are caught there, so these closes still run
				// for them.
				if (!streamOut.IsNull()) streamOut.Close();
				st.Close();
			}
			catch (Exception)
			{
				b = false;
			}

			// Garbage Collector
			st = null;
			streamOut = null;

			return b;
		}
	}
}
