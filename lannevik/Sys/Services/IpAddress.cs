/*
 * Builds a licensing query from the main part, executable name, serial, port and password, sends
 * it over HTTP, and reads back a published IP address and port. PublishIpAdress starts from the
 * token returned by LicenseCode.CreateAutoHashInet and appends a hash of main part plus executable
 * name, a hash of the serial, the padded port, and PHPHash of the password. It then appends a
 * PHPHash of that whole string, so the query ends with a digest of everything before it.
 */
using System.Collections.Generic;
using lannevik.Crypt;
using lannevik.IO;
using lannevik.IO.Http;
using lannevik.PHP;
using lannevik.Types;
using lannevik.Basic;

namespace lannevik.Sys.Services
{
    using StringExtensions = lannevik.Types.StringExtensions;
    public class IpAddress
    {
        public List<string> PublishIpAdress(int Weli, string Serial, string Mainpart, int Port, string Pwd, string ExeName)
        {
            List<string> result = new List<string>();
            int pos;
            string exeNameHash;
            // When no executable name is given, the SpecialPathes.ExeNameAI name is hashed in its
            // place.
            if (ExeName.IsEmpty())
                exeNameHash = Mainpart + SpecialPathes.ExeNameAI;
            else
                exeNameHash = Mainpart + ExeName;
            exeNameHash = Crypt.Hashing.GetHashString(exeNameHash);
            var cmd_1 = LicenseCode.CreateAutoHashInet();
            // Without a token nothing is sent, and the caller receives an empty list.
            if (cmd_1.IsEmpty())
                return result;
            string cmd_2 = StringExtensions.PadLeftInteger(Port, "00000000");
            cmd_1 = cmd_1 + exeNameHash + Crypt.Hashing.GetHashString(Serial) + cmd_2;
            cmd_2 = PHP.Hashes.PHPHash(Pwd);
            cmd_1 = cmd_1 + cmd_2;
            exeNameHash = PHP.Hashes.PHPHash(cmd_1);
            cmd_1 = cmd_1 + exeNameHash;
            cmd_2 = new HttpClient("licensing.vendor.example", "", "", "") { UseProxy = false }.Get("ips.html?lic=" + cmd_1);
            pos = cmd_2.IndexOf("<p>");
            // A reply without a <p> marker comes back as a single raw element, so a successful
            // parse is the only case with three entries: IP, port and the reply text from the
            // marker on.
            if (pos < 0)
            {
                result.Add(cmd_2);
                return result;
            }
            cmd_2 = cmd_2.Subtext(pos);
            result.Add(LicenseCode.GetParseInfo(cmd_2, "IP:"));
            result.Add(LicenseCode.GetParseInfo(cmd_2, "Port:"));
            result.Add(cmd_2);
            return result;
        }
    }
}
