/*
 * Holds a server certificate, its chain, its policy errors and a settable Accept flag.
 */
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace lannevik.IO.Ftp.Sys {
  public class FtpSslValidationEventArgs {
    public X509Certificate Certificate;
    public X509Chain Chain;
    public SslPolicyErrors PolicyErrors;
    public bool Accept;
  }
}
