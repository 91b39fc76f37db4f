/*
 * Pipeline data item that pairs a byte buffer with a count, starting as null and zero.
 */
using lannevik.Framework;

namespace lannevik.IO.Block
{
   class TransferObject : lannevik.Threads.PipelineDataObject
   {
    public    byte[]  buffer;
    public    int     count;
    public TransferObject() { buffer = null; count = 0; }
   }

}
