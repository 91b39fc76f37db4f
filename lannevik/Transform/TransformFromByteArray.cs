using System.Text;
using lannevik.Types;

// Generally: 
// To and ToString for single Values WITHOUT error checking
// From and FromString for Arrays and Lists (with error checking)
//
// Some interface decisions:
// IndexOf + Index
// Left + Right
// Mid + Slice

namespace lannevik.Transform
{
  public static class TransformCString
  {
    // Take C String from byte array without asuming that a trailing '0' is free
    public static string CStringToString(this byte[] Data, int Offset, int Length)
    {
      var tmp = TransformByteArray.ArrayToString(Data, Offset, Length, lannevik.Transform.TransformEncodingType.ExtendedAscii);
      // The text is cut at the first NUL. With four bytes whose third is zero, only the first two
      // are decoded.
      var index = tmp.IndexOf('\0');
      if (index == -1) return tmp;
      return tmp.Lefttext(index);
    }
  }
}
