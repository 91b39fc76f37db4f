/*
 * Reads a memory stream as text, starting at its current position.
 */
using System.IO;

namespace lannevik.Transform
{
  public static class TransformMemoryStream
  {
    public static string MemoryStreamToString(this MemoryStream MemStream)
    {
      return new StreamReader(MemStream).ReadToEnd();
    }
  }
}
