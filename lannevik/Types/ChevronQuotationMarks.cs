namespace lannevik.Types
{
    /// <summary>
    /// Members hold Unicode code points; Open is » and Close is «, as written.
    /// </summary>
    public enum ChevronQuotationMarks
    {
        //» U+00BB RIGHT-POINTING DOUBLE - ANGLE QUOTATION MARK (guillemet)(in French, inward)
        //« U+00AB LEFT-POINTING DOUBLE-ANGLE QUOTATION MARK (guillemet)(in French, outward)
        //› U+203A SINGLE RIGHT-POINTING ANGLE QUOTATION MARK
        //‹ U+2039 SINGLE LEFT-POINTING ANGLE QUOTATION MARK

        Open = 0X00BB,
        Close = 0X00AB,

        /// <summary>
        /// Half marks are the single angle quotes, in the same order as the double ones.
        /// </summary>
        HalfOpen = 0x203A,
        HalfClose = 0x2039
    }
}
