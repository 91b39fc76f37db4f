using System;

namespace lannevik.Transform
	{
	public static class TransformEncodingType
		{
		/// <summary>
		/// Code page 29001, which keeps one byte per character. Mono has no such code page; there
		/// Latin-1 takes its place, which also maps each byte to one character.
		/// </summary>
		public static readonly System.Text.Encoding ExtendedAscii = CodePage29001();

		static System.Text.Encoding CodePage29001()
			{
			try
				{
				return System.Text.Encoding.GetEncoding(29001);
				}
			catch (NotSupportedException)
				{
				return System.Text.Encoding.GetEncoding(28591);
				}
			}

		public static System.Text.Encoding GetEncoding(this Types.EncodingTypes EncodingType)
			{
			switch (EncodingType)
				{
				case Types.EncodingTypes.ANSI:
				case Types.EncodingTypes.Unknown:
					return System.Text.Encoding.Default;

				case Types.EncodingTypes.ASCII:
					return System.Text.Encoding.ASCII;

				case Types.EncodingTypes.ExtendedASCII:
					// Unrecognised values and ExtendedASCII share the same code page.
					return ExtendedAscii;

				case Types.EncodingTypes.UTF16BE:
					// The second argument false means no byte-order mark is written.
					return new System.Text.UnicodeEncoding(true, false);

				case Types.EncodingTypes.UTF16LE:
					return new System.Text.UnicodeEncoding(false, false);

				case Types.EncodingTypes.UTF8:
					return System.Text.Encoding.UTF8;

				default:
					return ExtendedAscii;
				}
			}
		}	// EncodingType
	}
