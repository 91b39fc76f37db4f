namespace lannevik.Types
{
    public enum EnglishQuotationMarks
    {
        // https://en.wikipedia.org/wiki/Quotation_mark

        // ‘ U + 2018 LEFT SINGLE QUOTATION MARK
        // ’ U + 2019 RIGHT SINGLE QUOTATION MARK
        // “ U + 201C LEFT DOUBLE QUOTATION MARK
        // ” U + 201D RIGHT DOUBLE QUOTATION MARK

        Open = 0x2018,
        /// <summary>
        /// Here the single marks are the full pair and the double marks the half pair.
        /// </summary>
        Close = 0x2019,

        HalfOpen = 0x201C,
        HalfClose = 0x201D,

    }
}
