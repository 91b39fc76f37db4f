/*
 * Values combine: Close adds 1 and Half adds 2, so CloseHalf is 3.
 */
namespace lannevik.Types
{
    public enum QuotationMarkType
    {
        Open = 0,
        Close = 1,

        Full = 0,
        Half = 2,

        OpenFull = 0,
        CloseFull = 1,

        OpenHalf = 2,
        CloseHalf = 3
    }
}
