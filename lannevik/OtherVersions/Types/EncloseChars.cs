/*
 * Codes of characters that enclose a value: two quotes and a tilde.
 */
namespace lannevik.Types
{
    public enum EncloseChars
    {
        QuotationMark = 0x22, // "
        QuoteSign     = 0x27, // '
        Ignore        = 0x7e, // ~
    }
}
