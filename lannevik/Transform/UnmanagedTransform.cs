using System;

namespace lannevik.Transform
{
	/// <summary>
	/// Text transformations working directly on char buffers. The result buffer keeps Headroom free
	/// chars in front of the content (where the Text type expects its content to start) and is
	/// sized in whole blocks of Granulation chars with at least one free block behind the content.
	/// </summary>
	public static partial class UnmanagedTransform
	{
		/// <summary>
		/// XML-escapes Length chars of Source from Offset: &amp; &lt; &gt; &quot; &apos;. With
		/// ForceUtfEncoding every char outside printable ASCII (below 0x20 or from 0x7F on) is written
		/// as a character reference &amp;#xHEX; as well, a surrogate pair as one reference.
		/// </summary>
		/// <param name="Length">In: number of source chars. Out: number of encoded chars.</param>
		/// <returns>New buffer with the encoded text starting at index Headroom.</returns>
		public static char[] XmlEncode(char[] Source, int Offset, int Headroom, int Granulation, ref int Length, bool ForceUtfEncoding = false)
		{
			CheckRange(Source, Offset, Length);
			int end = Offset + Length;

			// First pass: size of the result.
			int size = 0;
			for (int i = Offset; i < end; i++)
			{
				string entity = Entity(Source[i]);
				if (entity != null)
					size += entity.Length;
				else if (ForceUtfEncoding && NeedsReference(Source[i]))
					size += Reference(CodePoint(Source, ref i, end)).Length;
				else
					size++;
			}

			char[] target = NewBuffer(Headroom, size, Granulation);
			int pos = Headroom;
			for (int i = Offset; i < end; i++)
			{
				string entity = Entity(Source[i]);
				if (entity == null && ForceUtfEncoding && NeedsReference(Source[i]))
					entity = Reference(CodePoint(Source, ref i, end));
				if (entity == null)
					target[pos++] = Source[i];
				else
				{
					entity.CopyTo(0, target, pos, entity.Length);
					pos += entity.Length;
				}
			}
			Length = size;
			return target;
		}

		/// <summary>
		/// Replaces the XML entities &amp; &lt; &gt; &quot; &apos; and decimal or hex character
		/// references (&amp;#65; &amp;#x41;) in Length chars of Source from Offset. Anything else
		/// after an '&amp;' is kept as it is.
		/// </summary>
		/// <param name="Length">In: number of source chars. Out: number of decoded chars.</param>
		/// <returns>New buffer with the decoded text starting at index Headroom.</returns>
		public static char[] XmlDecode(char[] Source, int Offset, int Headroom, int Granulation, ref int Length)
		{
			CheckRange(Source, Offset, Length);
			int end = Offset + Length;
			// Decoding never makes the text longer.
			char[] target = NewBuffer(Headroom, Length, Granulation);
			int pos = Headroom;

			for (int i = Offset; i < end; i++)
			{
				char c = Source[i];
				int semicolon = c == '&' ? Array.IndexOf(Source, ';', i + 1, Math.Min(end - i - 1, 12)) : -1;
				int codePoint = semicolon < 0 ? -1 : Decode(new string(Source, i + 1, semicolon - i - 1));
				if (codePoint < 0)
				{
					target[pos++] = c;
					continue;
				}
				if (codePoint < 0x10000)
					target[pos++] = (char)codePoint;
				else
				{
					codePoint -= 0x10000;
					target[pos++] = (char)(0xD800 + (codePoint >> 10));
					target[pos++] = (char)(0xDC00 + (codePoint & 0x3FF));
				}
				i = semicolon;
			}
			Length = pos - Headroom;
			return target;
		}

		private static string Entity(char c)
		{
			switch (c)
			{
				case '&': return "&amp;";
				case '<': return "&lt;";
				case '>': return "&gt;";
				case '"': return "&quot;";
				case '\'': return "&apos;";
				default: return null;
			}
		}

		private static bool NeedsReference(char c)
		{
			return c < 0x20 || c >= 0x7F;
		}

		/// <summary>
		/// The code point at Index; a valid surrogate pair is combined and Index moved to its second
		/// half.
		/// </summary>
		private static int CodePoint(char[] Source, ref int Index, int End)
		{
			char c = Source[Index];
			if (char.IsHighSurrogate(c) && Index + 1 < End && char.IsLowSurrogate(Source[Index + 1]))
				return char.ConvertToUtf32(c, Source[++Index]);
			return c;
		}

		private static string Reference(int CodePoint)
		{
			return "&#x" + CodePoint.ToString("X") + ";";
		}

		/// <summary>
		/// Code point of an entity name without '&amp;' and ';', or -1 when it is not one.
		/// </summary>
		private static int Decode(string Name)
		{
			switch (Name)
			{
				case "amp": return '&';
				case "lt": return '<';
				case "gt": return '>';
				case "quot": return '"';
				case "apos": return '\'';
			}
			if (Name.Length < 2 || Name[0] != '#')
				return -1;
			bool hex = Name[1] == 'x' || Name[1] == 'X';
			int start = hex ? 2 : 1;
			if (start >= Name.Length)
				return -1;
			int value = 0;
			for (int i = start; i < Name.Length; i++)
			{
				int digit = HexDigit(Name[i]);
				if (digit < 0 || (!hex && digit > 9))
					return -1;
				value = value * (hex ? 16 : 10) + digit;
				if (value > 0x10FFFF)
					return -1;
			}
			return value;
		}

		private static int HexDigit(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			return -1;
		}

		private static char[] NewBuffer(int Headroom, int Size, int Granulation)
		{
			if (Headroom < 0)
				throw new ArgumentOutOfRangeException("Headroom");
			if (Granulation < 1)
				Granulation = 1;
			int blocks = (Headroom + Size) / Granulation + 2;
			return new char[blocks * Granulation];
		}

		private static void CheckRange(char[] Source, int Offset, int Length)
		{
			if (Source == null && Length == 0)
				return;
			if (Source == null)
				throw new ArgumentNullException("Source");
			if (Offset < 0 || Length < 0 || Offset > Source.Length - Length)
				throw new ArgumentOutOfRangeException("Offset", "Offset and Length lie outside the source buffer.");
		}
	}
}
