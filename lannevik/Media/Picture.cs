using lannevik.Transform;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using lannevik.IO;
using lannevik.Universal;
using lannevik.Generics;
using lannevik.Types;
using System.Windows.Forms;

namespace lannevik.Media
{
    /// <summary>
    /// Helperfunction for bitmap images
    /// </summary>
    public static class Picture
    {
        /// <summary>
        /// Calculates x and y of a inner picture within the outer perimeter
        /// </summary>
        /// <param name="OuterWidth">Widtrh of the outer perimeter</param>
        /// <param name="OuterHeight">Height of the outer perimeter</param>
        /// <param name="Image">Inner picture</param>
        /// <param name="Alignment">Alignment in the perimeter</param>
        public static (int, int) Placement(int OuterWidth, int OuterHeight, Image Image, Media.Alignment Alignment = Media.Alignment.Default)
        {
            // Reads only the width and height of the image; placement and edge cases are the same
            // as in the overload that takes plain sizes.
            return Placement(OuterWidth, OuterHeight, Image.Width, Image.Height, Alignment);
        }

        /// <summary>
        /// Calculates x and y of a inner picture within the outer perimeter
        /// </summary>
        /// <param name="OuterWidth">Widtrh of the outer perimeter</param>
        /// <param name="OuterHeight">Height of the outer perimeter</param>
        /// <param name="InnerWidth">Width of the inner picture</param>
        /// <param name="InnerHeight">Height of the inner picture</param>
        /// <param name="Alignment">Alignment in the perimeter</param>
        public static (int, int) Placement(int OuterWidth, int OuterHeight, int InnerWidth, int InnerHeight, Media.Alignment Alignment = Media.Alignment.Default)
        {
            int X;
            // Only the horizontal flags are kept for this test. If none of them is set, or more
            // than one, no case matches and the picture is centred. The same holds for the
            // vertical test below.
            switch (Alignment & (Media.Alignment.Left | Media.Alignment.Center | Media.Alignment.Right))
            {
                case Alignment.Left:    X = 0; break;
                case Alignment.Right:   X = OuterWidth - InnerWidth; break;
                // Integer division rounds toward zero, so an odd gap loses its last pixel: outer
                // 101 and inner 50 give X = 25. If the inner picture is larger than the frame, X
                // and Y come out negative and the picture overhangs both sides equally.
                default:                X = (OuterWidth - InnerWidth)/2; break;
            }
            int Y;
            switch (Alignment & (Media.Alignment.Top | Media.Alignment.Middle | Media.Alignment.Bottom))
            {
                case Alignment.Top:     Y = 0; break;
                case Alignment.Bottom:  Y = OuterHeight - InnerHeight; break;
                default:                Y = (OuterHeight - InnerHeight)/2; break;
            }
            return (X, Y);
        }

        /// <summary>
        /// Turns a given image on its palce
        /// </summary>
        /// <param name="Image">Image</param>
        /// <param name="RotateFlip">Type nof turning</param>
        /// <returns>Turned images</returns>
        public static Image Turn(Image Image, RotateFlipType RotateFlip = RotateFlipType.Rotate90FlipNone)
        {
            // The source is copied into a new bitmap, so RotateFlip never changes the caller's
            // image.
            Bitmap TImage = new Bitmap(Image);
            TImage.RotateFlip(RotateFlip);
            return TImage;
        }

        /// <summary>
        /// Invrets a image
        /// </summary>
        /// <param name="Image">Source image</param>
        public static Image Invert(Image Image)
        {
            Bitmap bitmap = new Bitmap(Image.Width, Image.Height);
            // Each channel becomes 1 - c: the first three rows negate red, green and blue, and the
            // last row adds 1 to each. Alpha keeps its value through the fourth row, so
            // transparent areas stay transparent.
            float[][] matrix = 
                { new float[]{-1,0,0,0,0},
                  new float[]{0,-1,0,0,0},
                  new float[]{0,0,-1,0,0},
                  new float[]{0,0,0,1,0},
                  new float[]{1,1,1,0,1}};
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix(matrix));
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(Image, new Rectangle(0, 0, Image.Width, Image.Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Scales a image to a certain size
        /// </summary>
        /// <param name="Image">Source image</param>
        /// <param name="Width">Target width</param>
        /// <param name="Height">Target height</param>
        public static Image ScaleImageToSize(this Image Image, int Width, int Height)
        {
            return new Bitmap(Image, Width, Height);
        }

        /// <summary>
        /// Scales a image by a given factor
        /// </summary>
        /// <param name="Image">Source image</param>
        /// <param name="Factor">Scale factor</param>
        public static Image ScaleImage(this Image Image, double Factor)
        {
            // The new size is truncated toward zero. A factor of 0.5 on a 101x51 image gives
            // 50x25. A factor small enough to give a size of 0 makes the Bitmap constructor throw.
            return ScaleImageToSize(Image, (int)(Image.Width * Factor), (int)(Image.Height * Factor));
        }

        /// <summary>
        /// Scales a image within a given measure
        /// </summary>
        /// <param name="Image">Source</param>
        /// <param name="Width">Measure width</param>
        /// <param name="Height">Measure height</param>
        public static Image ScaleImageToFit(this Image Image, int Width, int Height)
        {
            if (Image == null)
            {
                return null;
            }
            // The target height is never less than 10 pixels, which keeps a very small target from
            // giving a zero height. The width is not clamped.
            if (Height < 10)
            {
                Height = 10;
            }
            Size Size = ScaleOnWidthAndHeight(Image.Width, Image.Height, Width, Height);
            return new Bitmap(Image, Size.Width, Size.Height);
        }

        /// <summary>
        /// Calculates a new size for an image to fit the oiriginial rect but in a certain measure
        /// </summary>
        /// <param name="SourceWidth">Original image wifth</param>
        /// <param name="SourceHeight">Original imagze heigth</param>
        /// <param name="TargetWidth">Measured maximum width</param>
        /// <param name="TargetHeight">Measured maximum height</param>
        public static Size ScaleOnWidthAndHeight(int SourceWidth, int SourceHeight, int TargetWidth, int TargetHeight)
        {
            // A source width or height of 0 gives an infinite or NaN ratio here, so the returned
            // size is not usable.
            Double Ratio_Width = ((Double)TargetWidth) / ((Double)SourceWidth);
            Double Ratio_Height = ((Double)TargetHeight) / ((Double)SourceHeight);
            // The smaller of the two ratios is used for both sides, so the aspect ratio is kept
            // and the result fits inside the target. For example, a 400x200 source in a 100x100
            // target gives ratios 0.25 and 0.5, so the result is 100x50.
            if (Ratio_Width > Ratio_Height)
            {
                Ratio_Width = Ratio_Height;
            }
            else
            {
                Ratio_Height = Ratio_Width;
            }

            return new Size((int)(SourceWidth * Ratio_Width), (int)(SourceHeight * Ratio_Height));
        }

        /// <summary>
        /// Changes size and aspect of a image
        /// </summary>
        /// <param name="Image">Source</param>
        /// <param name="Width">Target width</param>
        /// <param name="Height">Target height</param>
        public static Image ResizeImage(this Image Image, int Width, int Height)
        {
            if (Image == null)
            {
                return null;
            }
            return new Bitmap(Image, Width, Height);
        }

        /// <summary>
        /// Aligns a image within a certain measures
        /// </summary>
        /// <param name="Image">Source image</param>
        /// <param name="Width">Wertical frame of picture</param>
        /// <param name="Height">Horizontal frame of picture</param>
        /// <param name="Alignment">Way of alignment</param>
        /// <param name="Backgroundcolor">Background color foir free space</param>
        public static Image Align(this Image Image, int Width, int Height, Alignment Alignment, Color Backgroundcolor)
        {
            if (Image == null)
            {
                return null;
            }
            int X, Y;
            // This uses the same alignment rules as Placement, but the offsets are worked out here
            // again from the image itself.
            switch (Alignment & (Alignment.Left | Alignment.Center | Alignment.Right))
            {
                case Alignment.Left: X = 0; break;
                case Alignment.Right: X = Width - Image.Width; break;
                default: X = (Width - Image.Width) / 2; break;
            }
            switch (Alignment & (Alignment.Top | Alignment.Middle | Alignment.Bottom))
            {
                case Alignment.Top: Y = 0; break;
                case Alignment.Bottom: Y = Height - Image.Height; break;
                default: Y = (Height - Image.Height) / 2; break;
            }
            // The new canvas always has the requested size. If the image is larger than the
            // canvas, its parts outside the canvas are cut off.
            Bitmap TempImage = new Bitmap(Width, Height);
            Brush BackgroundBrush = new SolidBrush(Backgroundcolor);
            using (Graphics Temp = Graphics.FromImage(TempImage))
            {
                // The whole canvas is painted with the background first, so the free space around
                // the image takes that colour.
                Temp.FillRectangle(BackgroundBrush, 0, 0, TempImage.Width, TempImage.Height);
                Temp.DrawImage(Image, X, Y, Image.Width, Image.Height);
            }

            return TempImage;
        }

        /// <summary>
        /// Fusion two images 
        /// </summary>
        /// <param name="First">First image in alpha channel</param>
        /// <param name="Second">Second image betatweenn</param>
        /// <returns>Fusionierte Images</returns>
        public static Image MergeImages(Image First, Image Second)
        {
            // The result always has the size of First. Second is stretched to the same size and
            // drawn over First, so only the transparent pixels of Second let First show through.
            Bitmap Merged = new Bitmap(First.Width, First.Height);
            Graphics Graph = Graphics.FromImage(Merged);
            Graph.DrawImage(First, 0, 0, First.Width, First.Height);
            Graph.DrawImage(Second, 0, 0, First.Width, First.Height);
            Graph.Flush();
            return Merged;
        }

        /// <summary>
        /// Changes the opacity of an image
        /// </summary>
        /// <param name="Image">Image to be changet</param>
        /// <param name="Opacity">Opacity between 0 (invis) and 1 (full)</param>
        /// <returns>Changed image</returns>
        public static Image Opacity(this Image Image, double Opacity)
        {
            // Here the source is copied at its own size, so the caller's image is not changed.
            Bitmap OpacityImage = new Bitmap(Image, Image.Width, Image.Height);
            // The opacity is not clamped. 0.5 gives 127 after truncation, and a value outside 0 to
            // 1 is cast to byte with no range check.
            byte OpacityValue = (byte)(255 * Opacity);
            for (int X = 0; X < OpacityImage.Width; X++)
            {
                for (int Y = 0; Y < OpacityImage.Height; Y++)
                {
                    Color CurrentColor = OpacityImage.GetPixel(X, Y);
                    // Every pixel is given the same alpha value, so alpha that already varied
                    // across the image is replaced, not scaled.
                    CurrentColor = Color.FromArgb(OpacityValue, CurrentColor);
                    OpacityImage.SetPixel(X, Y, CurrentColor);
                }
            }
            return OpacityImage;
        }

        /// <summary>
        /// Loads a image from file
        /// </summary>
        /// <param name="PathFilename">Source file</param>
        public static Image GetFromFile(string PathFilename)
        {
            FileStream ImageFile = lannevik.IO.File.OpenRead(PathFile.Prepand(PathFilename));
            // The whole file is read into memory and the file handle is closed before decoding.
            // The image then depends only on the memory stream and does not keep the file locked.
            // That stream is not disposed here because Image.FromStream needs it for as long as
            // the image exists.
            byte[] TImageData = new byte[ImageFile.Length];
            ImageFile.Read(TImageData, 0, TImageData.Length);
            ImageFile.Close();
            MemoryStream TImageStream = new MemoryStream(TImageData.Length);
            TImageStream.Write(TImageData, 0, TImageData.Length);
            TImageStream.Position = 0;
            return Image.FromStream(TImageStream);
        }

        /// <summary>
        /// Kind of file
        /// </summary>
        public enum PictureFormat
        {
            /// <summary>
            /// PNG
            /// </summary>
            PNG,

            /// <summary>
            /// JPEG
            /// </summary>
            JPG
        }

        /// <summary>
        /// Saves an image to disk
        /// </summary>
        /// <param name="Image">Source image</param>
        /// <param name="PathFilename">Target file</param>
        /// <param name="Format">Kind of file</param>
        public static CommonStatus PutToFile(Image Image, string PathFilename, PictureFormat Format)
        {
            try
            {
                byte[] Target;
                // Any format other than JPG is written as PNG.
                switch (Format)
                {
                    case PictureFormat.JPG:
                        Target = TransformImage.ToJpeg(Image, 100); break;
                    default:
                        Target = TransformImage.ToPng(Image, 100); break;
                }

                System.IO.BinaryWriter Writ = new System.IO.BinaryWriter(lannevik.IO.File.OpenWriteOnly(PathFilename, true, false));
                Writ.Write(Target, 0, Target.Length);
                Writ.Close();
                return CommonStatus.SUCCESS;
            }
            catch (Exception)
            {
                // Every exception from encoding, opening or writing is reported as this single
                // status. The exception itself is discarded.
                return CommonStatus.File_Creation_Error;
            }
        }

        /// <summary>
        /// Paints text on a background
        /// </summary>
        /// <param name="Text">Text</param>
        /// <param name="Font">Font</param>
        /// <param name="ForeColor">Textcolor</param>
        /// <param name="BackColor">Background color</param>
        public static Image TextToImage(string Text, Font Font, Color ForeColor, Color BackColor)
        {
            int Width = 0;
            int Height = 0;
            // This 1x1 bitmap exists only to get a Graphics object for measuring the text before
            // the real size is known.
            Bitmap Bitmap = new Bitmap(1, 1);
            Graphics Buffer = Graphics.FromImage(Bitmap);
            Width = (int)Buffer.MeasureString(Text, Font).Width;
            // The measured width and height are truncated to integers, which can cut off a partial
            // last pixel of the text.
            Width = Width.Major(1);
            Height = (int)Buffer.MeasureString(Text, Font).Height;
            Height = Height.Major(1);
            Bitmap Computed;
            Computed = new Bitmap(Bitmap, new Size(Width, Height));
            Graphics BufferBack = Graphics.FromImage(Computed);
            BufferBack.Clear(BackColor);
            Brush Brush = new SolidBrush(ForeColor);
            BufferBack.SmoothingMode = SmoothingMode.AntiAlias;
            BufferBack.TextRenderingHint = TextRenderingHint.AntiAlias;
            BufferBack.DrawString(Text, Font, Brush, 0, 0);
            BufferBack.Flush();
            return Computed;
        }

        /// <summary>
        /// Paint text with a shadow on a background
        /// </summary>
        /// <param name="Text">Text</param>
        /// <param name="Font">Font</param>
        /// <param name="ForeColor">Text color</param>
        /// <param name="BackColor">Background color</param>
        /// <param name="ShadowColor">Shadow color</param>
        /// <returns>Rendered image</returns>
        public static Image HaloTextToImage(string Text, Font Font, Color ForeColor, Color BackColor, Color ShadowColor)
        {
            int Width = 0;
            int Height = 0;
            Bitmap Bitmap = new Bitmap(1, 1);
            Graphics Buffer = Graphics.FromImage(Bitmap);
            Width = (int)Buffer.MeasureString(Text, Font).Width;
            Width = Width.Major(1);
            Height = (int)Buffer.MeasureString(Text, Font).Height;
            Height = Height.Major(1);
            Bitmap Computed;
            // The canvas is sized to the text alone. The shadow copies drawn 3 pixels away in each
            // direction therefore get clipped at the edges.
            Computed = new Bitmap(Bitmap, new Size(Width, Height));
            Graphics BufferBack = Graphics.FromImage(Computed);
            BufferBack.Clear(BackColor);
            Brush Brush = new SolidBrush(ForeColor);
            Brush Shadow = new SolidBrush(ShadowColor);
            BufferBack.SmoothingMode = SmoothingMode.AntiAlias;
            BufferBack.TextRenderingHint = TextRenderingHint.AntiAlias;
            // The shadow is drawn twice, offset down-right and up-left, and the text is drawn last
            // so it lies on top of the shadows.
            BufferBack.DrawString(Text, Font, Shadow, 3, 3);
            BufferBack.DrawString(Text, Font, Shadow, -3, -3);
            BufferBack.DrawString(Text, Font, Brush, 0, 0);
            BufferBack.Flush();
            return Computed;
        }
    }
}
