namespace lannevik.Types
{
    public enum GermanQuotationMarks
    {
        //„ U + 201E DOUBLE LOW - 9 QUOTATION MARK
        //" U + 201C LEFT DOUBLE QUOTATION MARK
        //‚ U + 201A SINGLE LOW - 9 QUOTATION MARK
        //‘ U + 2018 LEFT SINGLE QUOTATION MARK

        Open = 0x201E,
        /// <summary>
        /// Open is the low-9 mark; Close reuses U+201C, shared with American Open.
        /// </summary>
        Close = 0x201C,
        HalfOpen = 0x201A,
        HalfClose = 0x2018
    }
}
