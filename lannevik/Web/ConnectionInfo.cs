/*
 * Bundles host, port, credentials and connection options for a web connection. Several values are
 * derived during construction, and a keep-alive stopwatch starts running at creation.
 */
using lannevik.Crypt;
using lannevik.Transform;
using System;
using System.Diagnostics;
using System.Net;

namespace lannevik.Web
{
  public class ConnectionInfo
  {
    internal string Username;
    internal string Password;
    internal string host;
    internal int port;
    internal bool secure;
    internal bool use_proxy;
    internal NetworkCredential credential;
    internal string connection_group;
    internal int connection_limit;
    internal bool compatibility_mode;
    internal Stopwatch keep_alive_timer;

    public ConnectionInfo(string Username, string Password, string Host, string Port, bool Secure, bool UseProxy)
    {
      this.Username = Username;
      this.Password = Password;
      host = Host;
      secure = Secure;
      use_proxy = UseProxy;
      port = 0;
      // An empty port string leaves 0; "8080" becomes 8080.
      if (Port != "") port = TransformString.StringToInt32(Port);
      credential = new NetworkCredential(Username, Password);
      credential.Domain = "";
      // Compatibility mode turns on when the host contains a fixed marker string, matched
      // case-sensitively.
      compatibility_mode = Host.IndexOf("t-online") != -1;
      keep_alive_timer = new Stopwatch();
      keep_alive_timer.Start();
      // The group name hashes host, user, password and the current time. Two instances built from
      // the same data at different moments therefore get different groups.
      connection_group = Hashing.GetHashString("lannevik_devices_" + host + this.Username + this.Password + DateTime.Now.ToString());
      connection_limit = 50;
    }
  }
}
