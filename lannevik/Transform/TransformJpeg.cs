/*
 * Decodes JPEG bytes with the WPF decoder and turns the first frame into a GDI+ bitmap. The frame
 * is re-encoded as BMP into a memory stream and loaded from there. Any failure yields null instead
 * of an exception.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace lannevik.Transform
{
  public static class TransformJpeg
  {
    // Convert Bitmapsource to Bitmap
    private static System.Drawing.Bitmap BitmapFromSource(BitmapSource bitmapsource)
    {
      System.Drawing.Bitmap bitmap;
      using (var outStream = new MemoryStream())
      {
        BitmapEncoder enc = new BmpBitmapEncoder();
        enc.Frames.Add(BitmapFrame.Create(bitmapsource));
        enc.Save(outStream);
        bitmap = new System.Drawing.Bitmap(outStream);
      }
      return bitmap;
    }

    public static Image ToImage(this byte[] ImageData)
    {
      try
      {
        MemoryStream stream = new MemoryStream();
        stream.Write(ImageData, 0, ImageData.Length);
        stream.Position = 0;
        // OnLoad reads the full image at load time, which lets the stream be closed on the next
        // step.
        var jpg = new JpegBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        stream.Close();
        return BitmapFromSource(jpg.Frames[0]).ToImage(); // crossreference often called with try catch to prevent errors on invalid jpg data
      }
      catch (System.Exception)
      {
        // Invalid, empty or null data ends here, so callers must check for null.
        return null;
      }
    }
  }
}
