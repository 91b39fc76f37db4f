namespace lannevik.Types
{
    public enum EncodingTypes
    {
        /// <summary>
        /// Values are implicit ordinals; inserting a member shifts every later number.
        /// </summary>
        UTF8,

        ANSI,

        ASCII,

        UTF16LE,
        UTF16BE,

        UTF32LE,
        UTF32BE,

        /*
         * can be
         * UTF-16LE
         * UTF-EBCDIC
         * SCSU
         * UTF-7
         * UTF-7.5
         * GB18030
         * */
        Unknown,

        ExtendedASCII,

        // Other names callers use for the values above.
        Utf8 = UTF8,
        Utf8NoBOM = UTF8,
        unicode_ansi = UTF8,
        _8bit = UTF8,
        Ansi = ANSI,
        Ascii_MicrosoftOrEBCDIC = ASCII,
        UTF16 = UTF16LE,
        unicode_16_le = UTF16LE,
        Native = UTF16LE,
        UTF16Be = UTF16BE,
        unicode_16_be = UTF16BE,
        unknown = Unknown,
        NoUnicodeBom = Unknown,
        AUTO = Unknown,
        Automatic = Unknown,
    }
}
