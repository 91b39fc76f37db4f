using System;

namespace lannevik.Transform
	{
	public static class TransformEncodingType
		{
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
					return System.Text.Encoding.GetEncoding(29001);

				case Types.EncodingTypes.UTF16BE:
					// The second argument false means no byte-order mark is written.
					return new System.Text.UnicodeEncoding(true, false);

				case Types.EncodingTypes.UTF16LE:
					return new System.Text.UnicodeEncoding(false, false);

				case Types.EncodingTypes.UTF8:
					return System.Text.Encoding.UTF8;

				default:
					return System.Text.Encoding.GetEncoding(29001);
				}
			}
		}	// EncodingType
	}
