using System;
using System.IO;
using System.Net;
using lannevik.Universal;

namespace lannevik.Web
{
    /// <summary>
    /// A WebDAV client over RequestHandle: files are read (GET), written (PUT), looked up (HEAD)
    /// and deleted (DELETE), folders made (MKCOL). One upload and one download can be open at a
    /// time. Paths may use backslashes; they are sent with slashes.
    /// </summary>
    public class WebDav
    {
        ConnectionInfo connection_info;
        RequestHandle upload;
        Stream upload_stream;
        Stream download_stream;

        /// <summary>
        /// Seconds a request may take.
        /// </summary>
        public int Timeout = 30;

        public WebDav(string Host, string Port, string Username, string Password, bool Secure, bool UseProxy)
        {
            // No port: the protocol's own.
            if (Port == "")
                Port = Secure ? "443" : "80";
            connection_info = new ConnectionInfo(Username, Password, Host, Port, Secure, UseProxy);
        }

        private static string ServerPath(string Path) { return Path.Replace('\\', '/'); }

        /// <summary>
        /// Sends a request without content and closes its answer; gives the status code, 0 when no
        /// answer came.
        /// </summary>
        private int Request(string Path, string Method)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)new RequestHandle(ServerPath(Path), Method, Timeout, connection_info, true).request.GetResponse())
                    return (int)response.StatusCode;
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null)
                    return 0;
                response.Close();
                return (int)response.StatusCode;
            }
        }

        private static CommonStatus ToStatus(int Code, CommonStatus Success)
        {
            if (Code / 100 == 2)
                return Success;
            if (Code == 404 || Code == 410)
                return CommonStatus.NotFound;
            return Code == 0 ? CommonStatus.NetworkError : CommonStatus.Failed;
        }

        public CommonStatus FileExists(string PathFilename) { return ToStatus(Request(PathFilename, "HEAD"), CommonStatus.FileExists); }

        public CommonStatus DeleteFile(string PathFilename) { return ToStatus(Request(PathFilename, "DELETE"), CommonStatus.Ok); }

        /// <summary>
        /// Makes every folder of Path in turn; one that exists already (405) counts as made.
        /// </summary>
        public CommonStatus CreateFullPath(string Path)
        {
            string dir = "";
            foreach (string name in ServerPath(Path).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                dir = dir + "/" + name;
                int code = Request(dir + "/", "MKCOL");
                if (code != 405 && code / 100 != 2)
                    return ToStatus(code, CommonStatus.Ok);
            }
            return CommonStatus.Ok;
        }

        /// <summary>
        /// Starts a PUT and gives the stream to write the content to, null when that fails. A known
        /// ContentLength is sent as such (exactly that many bytes must follow), else the content
        /// goes chunked. CloseUploadStream ends the upload.
        /// </summary>
        public Stream GetUploadStream(string PathFilename, long ContentLength)
        {
            try
            {
                upload = new RequestHandle(ServerPath(PathFilename), "PUT", Timeout, connection_info, true);
                if (ContentLength > 0)
                {
                    upload.request.SendChunked = false;
                    upload.request.ContentLength = ContentLength;
                }
                upload_stream = upload.GetRequest(true);
                return upload_stream;
            }
            catch (Exception)
            {
                upload = null;
                return null;
            }
        }

        /// <summary>
        /// True when the server took the upload.
        /// </summary>
        public bool CloseUploadStream()
        {
            if (upload == null)
                return false;
            try
            {
                upload_stream.Close();
                using (HttpWebResponse response = (HttpWebResponse)upload.request.GetResponse())
                    return (int)response.StatusCode / 100 == 2;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                upload = null;
            }
        }

        public Result<Stream> GetDownloadStream(string PathFilename)
        {
            try
            {
                download_stream = new RequestHandle(ServerPath(PathFilename), "GET", Timeout, connection_info, true).GetResponse(true, Timeout);
                return new Result<Stream>(download_stream);
            }
            catch (Exception)
            {
                return new Result<Stream>(false);
            }
        }

        public void CloseDownloadStream()
        {
            if (download_stream != null)
                download_stream.Close();
            download_stream = null;
        }
    }
}
