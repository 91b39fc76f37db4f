/*
 * Callback type that receives size, copied amount and percent and returns a bool.
 */
namespace lannevik.IO.Block
    {
    public delegate bool TransferInfoDelegate(long size, long copied, double percent);
    }
