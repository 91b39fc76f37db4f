namespace lannevik.Types
{
    public enum AmericanQuotationMarks
    {
        // https://en.wikipedia.org/wiki/Quotation_mark
        // 
        // “ U+201C LEFT DOUBLE QUOTATION MARK 
        // ” U+201D RIGHT DOUBLE QUOTATION MARK
        // ’ U+2019 RIGHT SINGLE QUOTATION MARK
        // ‘ U+2018 LEFT SINGLE QUOTATION MARK

        Open = 0X201C,
        /// <summary>
        /// Values are Unicode code points, so casting to char yields the mark itself.
        /// </summary>
        Close = 0X201D,

        HalfOpen = 0X2018,
        HalfClose = 0X2019
    }
}
