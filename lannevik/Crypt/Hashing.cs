/*
 * Extension helpers that turn strings, numbers, text slices and images into integer hashes or
 * 8-digit uppercase hex strings, all through Hashes.GetHashCode. GetHardwareHash builds a machine
 * fingerprint string from OS and processor details and hashes it the same way.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using lannevik.Types;
using lannevik.Transform;
using lannevik.Sys;
using lannevik.Basic;

namespace lannevik.Crypt {
	using Text = lannevik.Types.Text;
	public static class Hashing {

		public static string GetHashString(this string Value) {
			long hashCode = Hashes.GetHashCode(Value);
			// The int hash widened to long keeps its sign, so a negative value formats as 16 hex
			// digits and only the last 8 are kept; for example, -1 gives FFFFFFFFFFFFFFFF, which
			// is trimmed to FFFFFFFF.
			string hs = hashCode.ToString("X8");
			hashCode = hs.Length;
			if(hashCode > 8) {
				hs = hs.Substring((int)hashCode - 8);
			}
			return hs;
		}

		public static string GetHashString(this int Value) {
			return GetHashString(Value.ToString());
		}

		public static string GetHashString(this long Value) {
			return GetHashString(Value.ToString());
		}

		/// <summary>
		/// The type prefix keeps a long's hash distinct from the hash of the same digits passed as
		/// a string.
		/// </summary>
		public static int GetHashCode(this long Value) {
			return Hashes.GetHashCode("Int64_" + Value.ToString());
		}

		/// <summary>
		/// Double.ToString follows the current culture, so the same value can hash differently
		/// under different decimal separators.
		/// </summary>
		public static string GetHashString(this double Value) {
			return GetHashString(Value.ToString());
		}

		public static int GetHashCode(this double Value) {
			return Hashes.GetHashCode("double_" + Value.ToString());
		}

		public static int GetRealHashCode(this byte[] Value, int Offset, int Length) {
			return Hashes.GetHashCode(Value, Offset, Length);
		}

		public static int GetRealHashCode(this string Value) {
			return Hashes.GetHashCode(Value);
		}

		public static int GetRealHashCode(this Text Value) {
			return Hashes.GetHashCode(Value.CharArray, Value.Offset, Value.Length);
		}

		public static Text GetHashText(this Text Value) {
			return TransformInt.IntToHexText(GetRealHashCode(Value));
		}

		public static int CompareInt(int a, int b) {
			return a.CompareTo(b);
		}

		public static string GetHashString(this Image Image) {
			MemoryStream ms = new MemoryStream();
			// The image is hashed through its PNG encoding turned into base64 text, not through
			// its in-memory pixels.
			Image.Save(ms, ImageFormat.Png);
			return GetHashString(TransformByteArray.ArrayToCleanBase64(ms.ToArray()));
		}

		public static string GetHardwareHash() {
			bool WMI_works;
			int os_mj = Environment.OSVersion.Version.Major;
			int os_mn = Environment.OSVersion.Version.Minor;

			WMI_works = false;

			string id = "";
			string t1 = os_mj.ToString() + os_mn.ToString();
			try {
				// If reading the processor count or the system drive letter fails, that part is
				// simply left out of the fingerprint.
				t1 += Environment.ProcessorCount.ToString();
			} catch(Exception e) {
			}
				try {
				t1 += Environment.SystemDirectory[0].ToString();
			} catch(Exception e) {
			}

			// If the serial or SKU lookup throws, WMI_works stays false and the method returns an
			// empty string, which callers must treat as no fingerprint.
			if(os_mj < 6) {
				try {
					t1 = t1 + OS.GetSerialNo() + OS.GetSystemSKU();
					WMI_works = true;
				} catch(Exception e) {
					WMI_works = false;
				}
			}

			if(os_mj >= 6) {
				try {
					t1 = t1 + OS.GetSerialNo() + OS.GetSystemSKU();
					WMI_works = true;
				} catch(Exception e) {
					WMI_works = false;
				}
			}

			if(!WMI_works) {
				return "";
			}

			id += t1;

			try {
				t1 = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
				id += t1;
			} catch(Exception e) {
			}

			return GetHashString(id);
		}

	}
}
