using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BoxMapping
{
    class ImageData
    {
        public int Width;
        public int Height;

        // ARGB pixels, row by row, Width * Height of them.
        public int[] Pixels = new int[0];

        // Copies the pixels of Source, whatever its format, as 32bpp ARGB.
        public void Read(Bitmap Source)
        {
            Width = Source.Width;
            Height = Source.Height;
            Pixels = new int[Width * Height];

            Rectangle rect = new Rectangle(0, 0, Width, Height);
            BitmapData data = Source.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < Height; y++)
                {
                    Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), Pixels, y * Width, Width);
                }
            }
            finally
            {
                Source.UnlockBits(data);
            }
        }
    }
}
