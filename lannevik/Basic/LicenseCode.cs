/*
 * Talks to a remote licensing server and checks licences against this machine. The machine
 * identity is the hash of the registry MachineGuid, computed once and cached in the static hash.
 * The licence text fields are stored encrypted with that hash as key. GetLicense and GetInfo build
 * a query key from the auto hash, program and serial hashes and a salted JavaHash, send it over
 * HTTP and parse the `<p>` reply. Compare and DaysLeft read the timestamp in Handle only after
 * MachineId matches the cached hardware hash.
 */
namespace lannevik.Basic {
	using System;
	using System.Collections.Generic;
	using System.Net.NetworkInformation;
	using System.Windows.Forms;
	using lannevik.Crypt;
	using lannevik.Framework;
	using lannevik.IO;
	using lannevik.IO.Http;
	using lannevik.Java;
	using lannevik.Sys;
	using lannevik.Sys.Log;
	using lannevik.Threads;
	using lannevik.Types;
	using lannevik.Universal;

	/// <summary>  licence handling object.</summary>
	public class LicenseCode {

		/// <summary>
		/// Initialised on first use of the class; every later call to CreateHardwareHashInet
		/// returns this cached value.
		/// </summary>
		static string hash = CreateHardwareHashInet();

		public enum LicencesCodeState {
			Undefined, Testing, Freeware, Registered,
		}
		static string[] weblics = new string[] { "lic", "cyclic" };

		public LicencesCodeState State;
		public string Code;
		public long Handle;
		public string MainPart;
		public string Grant;
		public string Machine;

		/// <summary>
		/// MainPart holds the encrypted text, and this property encrypts and decrypts it with the
		/// hardware hash. A licence saved on another machine therefore does not decrypt to the same
		/// text here.
		/// </summary>
		public string MainPartApp {
			get {
				return Str.DecryptString(MainPart ?? "", hash ?? "");
			}
			set {
				MainPart = Str.EncryptString(value ?? "", hash);
			}
		}

		public string GrantOptions {
			get {
				return Str.DecryptString(Grant ?? "", hash ?? "");
			}
			set {
				Grant = Str.EncryptString(value ?? "", hash);
			}
		}

		public string MachineId {
			get {
				return Str.DecryptString(Machine ?? "", hash ?? "");
			}
			set {
				Machine = Str.EncryptString(value ?? "", hash ?? "");
			}
		}

		/// <summary>  Constructor for raw class... </summary>
		public LicenseCode() {
			MainPartApp = "";
		}

		/// <summary>
		/// Binds the new code to this machine, so Compare and DaysLeft accept it only where the
		/// hardware hash matches.
		/// </summary>
		public LicenseCode(string MainPart) {
			MainPartApp = MainPart;
			MachineId = CreateHardwareHashInet();
		}

		/// <summary>  A new code of the program Weli; Compare checks it against Weli. </summary>
		public LicenseCode(int Weli, string MainPart) : this(MainPart) {
		}

		/// <summary>  Creates the hash of the current environment - reduced to more stable values... </summary>
		/// <returns>The hash_of_the_environment.</returns>
		public static string CreateHardwareHashInet() {

			if (hash.IsNotEmpty()) {
				return hash;
			}

			var osVersion = Environment.OSVersion;
			var major = osVersion.Version.Major;
			var minor = osVersion.Version.Minor;

			// The MachineGuid value is the only input to the machine hash, so the result stays the
			// same across OS version changes.
			string s = Registry.GetValue(lannevik.Sys.RegistryBranches.HKLM, @"SOFTWARE\Microsoft\Cryptography", "MachineGuid");
			if (s.IsEmpty()) {
				Logger.Write(MsgLogLevel.Error, "LIC", "OS failure: " + major + "." + minor);
				MessageBox.Show("The operating system does not meet the minimum requirements!", "Fatal error!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// Without a MachineGuid no licence can be bound, so the current thread is ended
				// after the user is told.
				ThreadHandling.Kill(System.Threading.Thread.CurrentThread);
			}

			s = Hashing.GetHashString(s);
			// Seeds the shared setting uid only once, so an existing value is never overwritten.
			if (SettingBase.cached_uid.IsEmpty()) {
				SettingBase.cached_uid = s;
			}

			hash = s;

			return hash;
		}

		/// <summary> Creates an hash of the current user... </summary>
		public static string CreateUserHashInet(int Weli) {
			string result = "";
			var domain_name = IPGlobalProperties.GetIPGlobalProperties().DomainName;
			if (domain_name == "") {
				domain_name = CreateHardwareHashInet();
				if (domain_name.IsEmpty()) {
					return domain_name;
				}
			}
			var user_name = Environment.UserName;
			result = result + domain_name + user_name;
			return Hashing.GetHashString(result);
		}

		/// <summary>
		/// Returns the plain hardware hash when the machine has no domain. Otherwise it returns a
		/// hash of the domain name followed by the user name, so domain users get a per-user key.
		/// </summary>
		public static string CreateAutoHashInet() {
			string result = "";
			var domain_name = IPGlobalProperties.GetIPGlobalProperties().DomainName;
			if (domain_name == "") {
				return CreateHardwareHashInet();
			}
			var user_name = Environment.UserName;
			result = result + domain_name + user_name;
			return Hashing.GetHashString(result);
		}

		/// <summary>
		/// Tries four transports in order: HTTPS direct, HTTP direct, HTTPS through a proxy, then
		/// HTTP through a proxy. It stops at the first StatusOK. The list from the last attempt is
		/// returned even when that attempt also failed.
		/// </summary>
		public static List<string> GetLicense(int Weli, string Serial, string ExeName) {

			List<string> result;
			var (status, _list) = GetLicense(Weli, Serial, ExeName, false, true);
			result = _list;
			if (status == CommonStatus.StatusOK) { return result; }

			// try HTTP, no Proxy
			(status, _list) = GetLicense(Weli, Serial, ExeName, false, false);
			result = _list;
			if (status == CommonStatus.StatusOK) { return result; }

			// try https, with proxy
			(status, _list) = GetLicense(Weli, Serial, ExeName, true, true);
			result = _list;
			if (status == CommonStatus.StatusOK) { return result; }

			// try http, with Proxy
			(status, _list) = GetLicense(Weli, Serial, ExeName, true, false);
			result = _list;
			return result;
		}

		/// <summary> Gets the license from the license server (based on http protocol)... </summary>
		/// <param name="Serial">      Serial.</param>
		/// <param name="ExeName">     Exe name.</param>
		/// <param name="UseProxy">    If set to <c>true</c> [use proxy]... </param>
		/// <param name="UseHTTPs">    If set to <c>true</c> [use H TT ps]... </param>
		/// <returns>Status and the list Lic, Days, Version, Expire, Grant.</returns>
		public static System.ValueTuple<CommonStatus, List<string>> GetLicense(int Weli, string Serial, string ExeName, bool UseProxy, bool UseHTTPs) {
			int idx;
			string s1, s2, s3;
			List<string> result = new List<string>();

			// Values below 1 are rejected before any hashing or network work.
			if (Weli < 1) {
				throw (new Exception("WELI: Fatal Error!"));
			}

			if (ExeName.IsEmpty()) {
				s3 = CreditsBase.MasterKey + CreditsBase.Name;
			} else {
				s3 = CreditsBase.MasterKey + ExeName;
			}
			s3 = Hashing.GetHashString(s3);

			s1 = CreateAutoHashInet();
			if (s1.IsEmpty()) {
				return (CommonStatus.ErrorLicHashFailed, result);
			}
			// The key is built as auto hash, then the program hash, then the serial hash.
			s1 = s1 + s3;
			s2 = Hashing.GetHashString(Serial);
			s1 += s2;
			if (Weli == 1) {
				var parts = Serial.Split('-');
				// Keeps parts[len-3] and parts[len-2] only when the serial has more than five
				// groups. For "A-B-C-D-E-F", idx is 3 and the extra hash is of "DE". Shorter
				// serials add a hash of the serial hash instead.
				idx = parts.Length - 3;
				if (idx > 2) {
					s2 = parts[idx] + parts[idx + 1];
					s2 = Hashing.GetHashString(s2);
				} else {
					s2 = Hashing.GetHashString(s2);
				}
				s1 = s1 + s2;
			}
			// The salted JavaHash of the whole key is appended, so the key carries its own check
			// value.
			s3 = JavaHashes.JavaHash(s1, "<LICENSE_HASH_SALT>");
			s1 = s1 + s3;

			HttpClient http; 
			if (UseHTTPs) {
				http = new HttpClient("licensing.example", "", "", "443");
			} else {
				http = new HttpClient("licensing.example", "", "", "");
			}
			http.UseProxy = UseProxy;
			// Weli selects the page from weblics; for Weli 1 that is the second entry.
			s1 = http.Get(weblics[Weli] + ".html?lic=" + s1);
			idx = s1.IndexOf("<p>");
			if (idx < 0) {
				return (CommonStatus.ErrorLicHashFailed, result);
			}
			s1 = s1.Subtext(idx);
			// The list order Lic, Days, Version, Expire, Grant is fixed, and callers index into
			// it. A missing label gives an empty string in its slot.
			result.Add(GetParseInfo(s1, "Lic:"));
			result.Add(GetParseInfo(s1, "Days:"));
			result.Add(GetParseInfo(s1, "Version:"));
			result.Add(GetParseInfo(s1, "Expire:"));
			result.Add(GetParseInfo(s1, "Grant:"));

			return (CommonStatus.StatusOK, result);
		}

		public static bool Compare(LicenseCode Code, int Weli) {

			long handle, time;

			try {
				string hash1 = CreateHardwareHashInet();
				if (hash1.IsEmpty()) { return false; }

				if (Code.MachineId != hash1) { return false; }

				// Adding 62135596800 seconds puts Handle on the same scale as DateTime.Now.Ticks /
				// 10^7, which counts seconds since 0001-01-01.
				handle = Code.Handle + 62135596800L;
				time = DateTime.Now.Ticks / 10000000L;
				// A licence whose end lies in the future passes.
				if (handle > time) { return true; }

				if (Weli == 1) {
					if (Code.Handle == 876855L) { return true; }
				}

				if (Code.Handle == 9755774L) { return true; }
			} catch (Exception) {
				return false;
			}

			return handle > time;
		}

		/// <summary>  How many days will the license run...</summary>
		public static int DaysLeft(int Weli, LicenseCode Code) {
			var result = 0L;

			try {
				long time;
				string hash1 = CreateHardwareHashInet();
				if (hash1.IsEmpty()) {
					return 0;
				}

				if (Code.MachineId != hash1) {
					return 0;
				}

				long handle = Code.Handle + 62135596800L;
				time = DateTime.Now.Ticks / 10000000L;
				// Integer division truncates and 1 is added, so a remaining 129600 s (1.5 days)
				// gives 1 + 1 = 2.
				result = (handle - time) / 86400L;
				result += 1L;
			} catch (Exception) {
				return 0;
			}

			return (int)result;
		}

		/// <summary> Parses the Answer of the WEB-Server and gets the relevant information... </summary>
		/// <returns>The get_parse_info.</returns>
		public static string GetParseInfo(string Source, string ScanFor) {
			string res = "";

			int idx = Source.IndexOf(ScanFor);
			// Requires idx > 0, so a label at the very start of Source is treated as absent.
			if (idx > 0) {
				idx += ScanFor.Length;
				// The value runs up to the next colon, so "x Lic:ABC:Days:30:" gives "ABC" for
				// "Lic:".
				var idx2 = Source.IndexOf(":", idx);
				res = Source.Subtext(idx, idx2 - idx);
			}

			return res;
		}

		public static char GetIdChar(string Str) {
			return GetIdChar(Str, 0);
		}

		/// <summary>
		/// Returns '0' for a null string or an index past the end, so callers always get a
		/// character.
		/// </summary>
		public static char GetIdChar(string Str, int Index) {
			if (Str == null) {
				return '0';
			}

			if (Str.Length <= Index) {
				return '0';
			}

			return Str[Index];
		}

		public static Dictionary<string, string> GetInfo(int Weli, string Serial, string Mainpart, string ExeName, string Query) {
			int idx2, idx;
			string s1, s3, s2;
			Dictionary<string, string> result = new Dictionary<string, string>();

			// Unlike GetLicense, the program part hashes the Mainpart argument, not the master
			// key.
			if (ExeName.IsEmpty()) {
				s3 = Mainpart + SpecialPathes.ExeNameAI;
			} else {
				s3 = Mainpart + ExeName;
			}
			s3 = Hashing.GetHashString(s3);

			s1 = CreateAutoHashInet();
			if (s1.IsEmpty()) { return result; }
			s1 = s1 + s3;
			s2 = Hashing.GetHashString(Serial);
			s1 += s2;

			if (Weli == 1) {
				var parts = Serial.Split('-');
				idx2 = parts.Length - 3;
				if (idx2 > 2) {
					s2 = parts[idx2] + parts[idx2 + 1];
					s2 = Hashing.GetHashString(s2);
				} else {
					s2 = Hashing.GetHashString(s2);
				}
				s1 = s1 + s2;
			}

			s3 = JavaHashes.JavaHash(s1, "<LICENSE_HASH_SALT>");
			s1 = s1 + s3;

			if (Weli == 0) {
				s1 = s1 + "&weli=0";
			}

			// This request always uses the default port without a proxy, and has no HTTPS
			// fallback.
			HttpClient http = new HttpClient("licensing.example", "", "", "");
			s1 = http.Get(Query + "?lic=" + s1);
			idx = s1.IndexOf("<p>");
			while (idx >= 0) {
				int pend = 3;
				s1 = s1.Subtext(idx + 3);
				try {
					pend = s1.IndexOf("</p>");
					// Each `<p>key:value</p>` becomes one entry. A malformed block, or a key
					// already present (Dictionary.Add throws), is skipped by the empty catch, so
					// the first occurrence wins.
					var parts = s1.Lefttext(pend).Split(':');
					result.Add(parts[0], parts[1]);
				} catch (Exception) {
				}
				s1 = s1.Subtext(pend + 3);
				idx = s1.IndexOf("<p>");
			}

			return result;
		}
	}
}
