/*
 * Converts a WPF Image control to a GDI+ image. It reloads the source through its string form as a
 * URI, encodes it as BMP in memory and reads that back.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace lannevik.Transform
{
  ////////////////////////////////////////////////////////////////////////////
  // Wpf  -> GDI
  public static class WpfControlImage
  {
    public static System.Drawing.Image ToImage(this System.Windows.Controls.Image CtrlImage)
    {
      var ms = new MemoryStream();
      var encoder = new BmpBitmapEncoder();
      BitmapImage bi = new BitmapImage(new System.Uri(CtrlImage.Source.ToString()));
      
      encoder.Frames.Add(BitmapFrame.Create(bi));
      encoder.Save(ms);
      // Save leaves the position at the end, so it is rewound before reading.
      ms.Position = 0;
      return System.Drawing.Image.FromStream(ms);
    }
  }
}
