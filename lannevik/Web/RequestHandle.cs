/*
 * Builds one HttpWebRequest from a ConnectionInfo and later opens its request and response
 * streams. In compatibility mode, when the caller requires it, the constructor briefly shortens
 * idle time and pauses so pooled keep-alive connections can close before the request goes out.
 */
using System;
using System.Net;
using System.IO;

namespace lannevik.Web
{
    class RequestHandle
    {
        bool compatibel_request_needed;

        internal HttpWebRequest request;

        internal RequestHandle(string Path, string method, int Timeout, ConnectionInfo ConnectionInfo, bool CompatibilityRequired)
        {
            bool put;
            Uri url;
            UriBuilder builder;
            bool keep_alive;
            keep_alive = true;
            put = (method == "PUT") || (method == "PROPFIND");

            // Port 0 becomes -1, which makes UriBuilder use the scheme's default port.
            builder = new UriBuilder(ConnectionInfo.secure ? "https" : "http", ConnectionInfo.host, ConnectionInfo.port == 0 ? -1 : ConnectionInfo.port, Path);

            url = builder.Uri;

            request = (HttpWebRequest)HttpWebRequest.Create(url);
            request.Credentials = ConnectionInfo.credential;
            request.Method = method;
            request.KeepAlive = keep_alive;
            request.SendChunked = put;
            // Timeout is in seconds; 30 gives 30000 ms for both limits.
            request.ReadWriteTimeout = Timeout * 1000;
            request.Timeout = Timeout * 1000;
            request.ConnectionGroupName = ConnectionInfo.connection_group;
            request.ServicePoint.ConnectionLimit = ConnectionInfo.connection_limit;
            request.ServicePoint.MaxIdleTime = 60000;

            compatibel_request_needed = false;

            if (ConnectionInfo.compatibility_mode)
            {
                compatibel_request_needed = (ConnectionInfo.keep_alive_timer.Elapsed.TotalSeconds > 20);
                // E.g. Timeout 30 with the timer at 5000 ms gives 30000 > 5000, so a pause is
                // needed; any one of the three conditions suffices, but only when
                // CompatibilityRequired is true.
                compatibel_request_needed = compatibel_request_needed || ((Timeout * 1000) > ConnectionInfo.keep_alive_timer.ElapsedMilliseconds);
                compatibel_request_needed = compatibel_request_needed || (request.ServicePoint.CurrentConnections >= (ConnectionInfo.connection_limit - 1));
                compatibel_request_needed &= CompatibilityRequired;
            }

            if (compatibel_request_needed)
            {
                // The 100 ms idle time plus the sleeps lets idle connections expire, and a lease
                // timeout of 0 closes connections after their request; idle time and the timer are
                // restored afterwards.
                request.ServicePoint.MaxIdleTime = 100;
                if (request.ServicePoint.ConnectionLeaseTimeout != 0)
                {
                    request.ServicePoint.ConnectionLeaseTimeout = 0;
                    System.Threading.Thread.Sleep(500);
                }
                System.Threading.Thread.Sleep(200);
                request.ServicePoint.MaxIdleTime = 60000;
                ConnectionInfo.keep_alive_timer.Restart();
            }
            else
            {
                request.ServicePoint.ConnectionLeaseTimeout = 30000;
            }

            // A null Proxy bypasses the system default proxy.
            if (!ConnectionInfo.use_proxy) request.Proxy = null;
        }

        internal Stream GetRequest(bool OpenStream)
        {
            Stream return_value;

            return_value = request.GetRequestStream();

            return return_value;
        }

        internal Stream GetResponse(bool OpenStream, int Timeout)
        {
            // The timeout is set again because it may differ from the constructor's; with
            // OpenStream false the response is closed and null returned, otherwise the caller owns
            // the stream.
            request.Timeout = Timeout * 1000;

            var response = request.GetResponse();

            if (OpenStream)
                return response.GetResponseStream();
            else
            {
                response.Close();
                return null;
            }
        }
    }
}
