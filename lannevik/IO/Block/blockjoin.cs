/*
 * Carries a byte buffer with its valid count through a pipeline queue, and tracks a running ratio
 * of bytes given to bytes gotten.
 */
using lannevik.Threads;

namespace lannevik.IO.Block
{
  public class TransferQueueObject : PipelineQueueObject
  {
    public byte[] buffer;
    public int count;

    public TransferQueueObject() {
      buffer = null;
      count = 0;
    }
  }
  public class TransferMetaData
  {
    public TransferMetaData() {
      CorrectionFactor = 1d;
      gotten = 0;
      given = 0;
    }
    public void Update(long Gotten, long Given) {
      gotten += Gotten;
      given += Given;
      // Totals accumulate, so Update(100, 80) then Update(100, 40) gives 120 / 200 = 0.6.
      CorrectionFactor = (double)given / gotten;
    }
    public double CorrectionFactor;
    private long gotten;
    private long given;
  }
}
