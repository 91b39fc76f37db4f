/*
 * Four quotation mark styles numbered 0 to 3; German is the default (0).
 */
namespace lannevik.Types
{
    public enum QuotationMarkCulture
    {
        German = 0,

        Chevron = 1,

        English = 2,

        American = 3
    }
}
