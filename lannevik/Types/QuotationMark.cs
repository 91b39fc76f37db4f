/*
 * Looks up quotation mark characters in a table indexed by culture and mark type; the one-argument
 * overload uses the shared default culture field.
 */
namespace lannevik.Types
{
    public static class QuotationMark
    {
        private static char[][] marks = new char[][] { new char[]{ '„', '“', '‚', '‘' },
                                                       new char[]{ '»', '«', '›', '‹' },
                                                       new char[]{ '‘', '’', '“', '”' },
                                                       new char[]{ '“', '”', '‘', '’' } };

        public static QuotationMarkCulture QuotationMarkCulture = QuotationMarkCulture.German;

        public static char GetQuotationMark( QuotationMarkType QuotationMarkType)
        {
            return GetQuotationMark(QuotationMarkCulture, QuotationMarkType);
        }

        public static char GetQuotationMark(QuotationMarkCulture QuotationMarkCulture, QuotationMarkType QuotationMarkType)
        {
            // The enum values are used directly as row and column indices, so a value outside 0 to
            // 3 throws IndexOutOfRangeException.
            return marks[(int)QuotationMarkCulture][(int)QuotationMarkType];
        }
    }
}
