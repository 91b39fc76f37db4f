/*
 * Enclosing characters: double quote, single quote and tilde, as character codes.
 */
namespace lannevik.Text
{
    public enum EncloseChars
    {
        QuotationMark = (int)'\"',
        QuoteSign= (int)'\'',
        Ignore = (int)'~'
    }
}
