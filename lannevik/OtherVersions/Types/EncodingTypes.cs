/*
 * Text encodings, valued 0 to 6 in declaration order.
 */
namespace lannevik.Types
{
    public enum EncodingTypes
	{
		UTF8,
		ANSI,
		ASCII,
        UTF16LE,
        UTF16BE,
        Unknown,
        ExtendedASCII
	}
}
