using System;

namespace lannevik.x86
{
	/// <summary>
	/// Pointer based helpers: stable hash codes and wildcard matching.
	/// </summary>
	public static unsafe class UnsafeFixes
	{
		/// <summary>
		/// 32 bit hash of a string; it can be negative. Unlike String.GetHashCode the value is the
		/// same in every process and on every platform, so it may be stored. Equal to the hash of the
		/// same characters as a char array. null gives 0.
		/// </summary>
		public static int GetHashCode(string Value)
		{
			if (Value == null)
				return 0;
			fixed (char* p = Value)
				return Hash(p, Value.Length);
		}

		/// <summary>
		/// Hash of Length chars from Offset, the same as <see cref="GetHashCode(string)"/> of those
		/// chars.
		/// </summary>
		public static int GetHashCode(char[] Value, int Offset, int Length)
		{
			CheckRange(Value, Value == null ? 0 : Value.Length, Offset, Length);
			if (Length == 0)
				return Hash((char*)null, 0);
			fixed (char* p = &Value[Offset])
				return Hash(p, Length);
		}

		/// <summary>
		/// Hash of Length bytes from Offset.
		/// </summary>
		public static int GetHashCode(byte[] Value, int Offset, int Length)
		{
			CheckRange(Value, Value == null ? 0 : Value.Length, Offset, Length);
			int hash1 = 5381;
			int hash2 = hash1;
			if (Length == 0)
				return hash1 + (hash2 * 1566083941);
			fixed (byte* p = &Value[Offset])
			{
				// Even positions go into hash1 and odd ones into hash2 (djb2 with xor).
				for (int i = 0; i < Length; i++)
				{
					if ((i & 1) == 0) hash1 = ((hash1 << 5) + hash1) ^ p[i];
					else hash2 = ((hash2 << 5) + hash2) ^ p[i];
				}
			}
			return hash1 + (hash2 * 1566083941);
		}

		private static int Hash(char* Chars, int Length)
		{
			int hash1 = 5381;
			int hash2 = hash1;
			for (int i = 0; i < Length; i++)
			{
				if ((i & 1) == 0) hash1 = ((hash1 << 5) + hash1) ^ Chars[i];
				else hash2 = ((hash2 << 5) + hash2) ^ Chars[i];
			}
			return hash1 + (hash2 * 1566083941);
		}

		private static void CheckRange(object Array, int ArrayLength, int Offset, int Length)
		{
			if (Array == null)
				throw new ArgumentNullException("Value");
			if (Offset < 0 || Length < 0 || Offset > ArrayLength - Length)
				throw new ArgumentOutOfRangeException("Offset", "Offset and Length lie outside the array.");
		}

		/// <summary>
		/// File name wildcard match: '*' stands for any run of characters (also none), '?' for exactly
		/// one. The whole Text must match the whole Pattern; letters compare without regard to case.
		/// </summary>
		public static bool StrMatch(char[] Text, char[] Pattern)
		{
			if (Text == null || Pattern == null)
				return false;

			int t = 0, p = 0;
			// Position after the last '*' seen and the text position it was tried against.
			int starP = -1, starT = 0;

			while (t < Text.Length)
			{
				if (p < Pattern.Length && Pattern[p] == '*')
				{
					starP = ++p;
					starT = t;
				}
				else if (p < Pattern.Length && (Pattern[p] == '?' ||
					char.ToUpperInvariant(Pattern[p]) == char.ToUpperInvariant(Text[t])))
				{
					p++;
					t++;
				}
				else if (starP >= 0)
				{
					// Let the last '*' swallow one more character and retry.
					p = starP;
					t = ++starT;
				}
				else
					return false;
			}

			// Only '*' may be left over in the pattern.
			while (p < Pattern.Length && Pattern[p] == '*')
				p++;
			return p == Pattern.Length;
		}
	}
}
