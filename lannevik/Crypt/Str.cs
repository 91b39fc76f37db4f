/*
 * Provides string and Text helpers: password-based symmetric encryption to Base64, a hash chain
 * that stretches a Text into bytes, and two reversible byte-shifting encodings written as 6-bit
 * text. EncryptString and DecryptString derive key and IV from the password and key_salt in the
 * same way, so each reads only what the other writes. The Light and Diff encode/decode pairs
 * likewise must be called with the same password bytes.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using System.IO;
using System.Data;

using lannevik.Types;
using lannevik.Transform;

namespace lannevik.Crypt {
	using Text = lannevik.Types.Text;
	public static class Str {
		/// <summary>
		/// Both derivations share this salt, so changing it leaves earlier ciphertexts
		/// undecryptable.
		/// </summary>
		private static readonly byte[] key_salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

		private static byte[] EncryptStringArr(byte[] clearText, byte[] Key, byte[] IV) {
			MemoryStream ms = new MemoryStream();
			Rijndael alg = Rijndael.Create();
			alg.Key = Key;
			alg.IV = IV;
			CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(clearText, 0, clearText.Length);
			// Closing the CryptoStream writes the final padded block; reading ms before this point
			// would lose that block.
			cs.Close();

			return ms.ToArray();
		}

		private static byte[] DecryptStringArr(byte[] cipherData, byte[] Key, byte[] IV) {
			MemoryStream ms = new MemoryStream();
			Rijndael alg = Rijndael.Create();
			alg.Key = Key;
			alg.IV = IV;
			CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
			cs.Write(cipherData, 0, cipherData.Length);
			// Close finishes decryption and checks the padding, so a wrong key usually throws here
			// and DecryptString turns that into null.
			cs.Close();

			byte[] decryptedData = ms.ToArray();

			return decryptedData;
		}

		public static string EncryptString(this string clearText, string Password) {
			try {
				byte[] cleanDataArr = Encoding.Unicode.GetBytes(clearText);
				Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Password, key_salt);
				// The key (32 bytes) must be taken before the IV (16 bytes) from the same
				// derivation, matching DecryptString. Any exception, for example from a null
				// clearText, makes the result null.
				return EncryptStringArr(cleanDataArr, pdb.GetBytes(32), pdb.GetBytes(16)).ArrayToBase64();

			} catch(Exception e) {
				return null;
			}

		}

		public static string DecryptString(this string cipherText, string Password) {
			try {
				// Null and empty input both give "", while a failure such as bad Base64 or a wrong
				// password gives null, so callers can tell the two apart.
				if(cipherText == null) {
					return "";
				}
				if(cipherText == "") {
					return "";
				}
				byte[] cipherDataArr = cipherText.CleanBase64ToArray();
				Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Password, key_salt);
				byte[] decipherDataArr = DecryptStringArr(cipherDataArr, pdb.GetBytes(32), pdb.GetBytes(16));
				return Encoding.Unicode.GetString(decipherDataArr);
			} catch(Exception e) {
				return null;
			}
		}

		#region Simple DESKEY generation
		/// <summary>
		/// Hashes Text, then for each of Count rounds hashes the previous hash plus Text plus the
		/// round number and prepends the result, so the last round's hash comes first. The joined
		/// text is turned into bytes by HexToArray. A negative Count is used as its absolute value,
		/// and 0 runs no rounds.
		/// </summary>
		public static byte[] Byting(this Text Text, int Count) {
			int i;
			Text temp, result = new Text();

			temp = Hashes.GetHashText(Text);

			if(Count < 0) {
				Count = -Count;
			}
			for(i = 0; i < Count; i++) {
				temp.AppendText(Text);
				temp.AppendString(i.ToString());
				temp = Hashes.GetHashText(temp);
				result.Prepend(temp);
			}

			return result.HexToArray();
		}
		#endregion

		#region Calculator Encoding/Decoding
		public static Text LightEncodeText(this Text Text, byte[] Password) {
			int i, pw_ptr;
			byte[] text;

			byte[] pw = Password;
			pw_ptr = 0;
			Text result = new Text();

			text = Text.TextToArray();

			for(i = 0; i < text.Length; i++) {
				// Adds the cycling password byte and the index, wrapping at 256; for example, 65
				// with password byte 3 at index 2 gives 70. Password needs at least one byte.
				text[i] = (byte)(text[i] + pw[pw_ptr] + i);
				pw_ptr++;
				if(pw_ptr >= pw.Length) {
					pw_ptr = 0;
				}
			}
			result.AppendText(text.ArrayToBits(6).BitArrayToText64());
			return result;
		}

		public static Text LightDecodeText(this Text Text, byte[] Password) {
			int i, pw_ptr;
			byte[] text;

			byte[] pw = Password;
			pw_ptr = 0;

			text = TransformText.Text64ToBitArray(Text).BitsToArray(6);

			for(i = 0; i < text.Length; i++) {
				// Undoes LightEncodeText by subtracting the same password byte and index at each
				// position.
				text[i] = (byte)(text[i] - pw[pw_ptr] - i);
				pw_ptr++;
				if(pw_ptr >= pw.Length) {
					pw_ptr = 0;
				}
			}
			return TransformByteArray.ArrayToString(text).ToText();
		}
		#endregion

		#region Difference Text Encoding/Decoding
		public static Text DiffEncodeText(this Text Text, byte[] Password) {
			int i, pwptr;
			byte[] src;
			byte last;

			byte[] pw = Password;
			pwptr = 0;
			Text result = new Text();

			src = Text.TextToArray(); // Aktuális TEXT BYTE tömbként
			// Seeds the chain with the length modulo 256, and each output byte also adds the
			// previous output byte. For example, {10,20} with password {1} gives seed 2, then
			// 10+1+0+2=13, then 20+1+1+13=35.
			last = (byte)src.Length;
			for(i = 0; i < src.Length; i++) {
				last = src[i] = (byte)(src[i] + // Aktuális BYTE
					pw[pwptr] + // jelszó
					i + // index
					last // bájt különbség
					);
				pwptr++;
				if(pwptr >= pw.Length) {
					pwptr = 0;
				}
			}
			result.AppendText(src.ArrayToBits(6).BitArrayToText64());
			return result;
		}

		public static Text DiffDecodeText(this Text Text, byte[] Password) {
			int i, pwptr;
			byte[] src;
			byte oldv, last;

			byte[] pw = Password;
			pwptr = 0;

			src = TransformText.Text64ToBitArray(Text).BitsToArray(6);

			last = (byte)src.Length;
			for(i = 0; i < src.Length; i++) {
				// Keeps the encoded byte before overwriting it, because the next step subtracts
				// the previous encoded byte, not the decoded one. {13,35} with password {1} gives
				// back {10,20}. The seed matches only if the decoded length equals the encoded
				// one.
				oldv = last;
				last = src[i];
				src[i] = (byte)(src[i]
					- pw[pwptr]
					- i
					- oldv);
				pwptr++;
				if(pwptr >= pw.Length) {
					pwptr = 0;
				}
			}
			return TransformByteArray.ArrayToString(src).ToText();
		}
		#endregion
	}
}
