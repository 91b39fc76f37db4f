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
    }
}
