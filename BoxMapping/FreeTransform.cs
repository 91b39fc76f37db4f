/*
 * Warps a source bitmap onto an arbitrary four-cornered shape by inverse mapping. Render walks
 * every pixel of the shape's bounding rectangle, ToUnitSquare turns each pixel centre back into
 * (u,v) coordinates of the source, and SampleNearest or SampleBilinear picks the colour there.
 * Setting Bitmap fills source, while setting FourCorners or ImageLocation changes corners and
 * recomputes rect, which Render depends on. Pixels outside the shape stay fully transparent.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace BoxMapping
{
    // Maps a bitmap onto a quadrilateral given by its corners:
    // left-top, right-top, right-bottom, left-bottom.
    class FreeTransform
    {
        /// <summary>
        /// Source pixels as packed 32-bit ARGB ints in rows of source.Width, indexed y * Width + x
        /// by both samplers.
        /// </summary>
        ImageData source = new ImageData();
        PointF[] corners = new PointF[4];
        /// <summary>
        /// Integer bounding box of corners, kept in step by UpdateRect after every change to
        /// corners.
        /// </summary>
        Rectangle rect = Rectangle.Empty;

        public bool IsBilinearInterpolation { get; set; }

        public Bitmap Bitmap
        {
            // Every read renders again and returns a separate new Bitmap.
            get { return Render(); }
            set { source.Read(value); }
        }

        public PointF[] FourCorners
        {
            // Copying on the way out and on the way in means callers cannot change corners without
            // UpdateRect running.
            get { return (PointF[])corners.Clone(); }
            set
            {
                if (value == null || value.Length != 4)
                {
                    throw new ArgumentException("Four corners are needed.");
                }
                corners = (PointF[])value.Clone();
                UpdateRect();
            }
        }

        // Top-left of the bounding rectangle; setting it moves the corners with it.
        public Point ImageLocation
        {
            get { return rect.Location; }
            set
            {
                // This is a whole-pixel offset from the current box. For example, moving rect from
                // (3,4) to (10,4) shifts every corner by dx 7, dy 0.
                int dx = value.X - rect.X;
                int dy = value.Y - rect.Y;
                for (int i = 0; i < 4; i++)
                {
                    corners[i] = new PointF(corners[i].X + dx, corners[i].Y + dy);
                }
                UpdateRect();
            }
        }

        void UpdateRect()
        {
            // Floor and ceiling make the box cover every corner. For example, corners spanning x
            // 0.5 to 10.3 give left 0, right 11 and width 11.
            int left = (int)Math.Floor(corners.Min(p => p.X));
            int top = (int)Math.Floor(corners.Min(p => p.Y));
            int right = (int)Math.Ceiling(corners.Max(p => p.X));
            int bottom = (int)Math.Ceiling(corners.Max(p => p.Y));
            rect = Rectangle.FromLTRB(left, top, right, bottom);
        }

        Bitmap Render()
        {
            // A collapsed shape with zero width or height still renders a 1 by 1 bitmap.
            int width = Math.Max(1, rect.Width);
            int height = Math.Max(1, rect.Height);
            int[] pixels = new int[width * height];   // 0 = transparent

            if (source.Width > 0 && source.Height > 0)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Sample at the centre of the destination pixel.
                        double u, v;
                        // Adding rect.X and rect.Y turns the destination index back into the
                        // corners' coordinate space before mapping.
                        if (ToUnitSquare(rect.X + x + 0.5, rect.Y + y + 0.5, out u, out v))
                        {
                            pixels[y * width + x] = IsBilinearInterpolation ? SampleBilinear(u, v) : SampleNearest(u, v);
                        }
                    }
                }
            }

            Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    // Rows are copied one at a time because data.Stride can be larger than width
                    // times four bytes.
                    Marshal.Copy(pixels, y * width, IntPtr.Add(data.Scan0, y * data.Stride), width);
                }
            }
            finally
            {
                result.UnlockBits(data);
            }
            return result;
        }

        // Inverse bilinear mapping: finds (u,v) in [0,1]^2 with
        // P = A + u*(B-A) + v*(D-A) + u*v*(A-B+C-D); false if P is outside the quad.
        bool ToUnitSquare(double px, double py, out double u, out double v)
        {
            const double tol = 1e-6;
            PointF a = corners[0], b = corners[1], c = corners[2], d = corners[3];
            double ex = b.X - a.X, ey = b.Y - a.Y;
            double fx = d.X - a.X, fy = d.Y - a.Y;
            // g is zero when the quad is a parallelogram, which removes the u*v term.
            double gx = a.X - b.X + c.X - d.X, gy = a.Y - b.Y + c.Y - d.Y;
            double hx = px - a.X, hy = py - a.Y;

            // v solves k2*v^2 + k1*v + k0 = 0, which is linear for a parallelogram.
            double k2 = gx * fy - gy * fx;
            double k1 = ex * fy - ey * fx + hx * gy - hy * gx;
            double k0 = hx * ey - hy * ex;
            double w = Math.Sqrt(k1 * k1 - 4 * k0 * k2);   // NaN when there is no root
            // Near-zero k2 takes the linear root. For the square (0,0),(10,0),(10,10),(0,10), k2
            // is 0, k1 is 100 and k0 is -10*py, so P (5,2.5) gives v 0.25. If k1 is also 0, the
            // division yields infinity or NaN and the range test rejects it.
            double[] roots = Math.Abs(k2) < 1e-9
                ? new[] { -k0 / k1 }
                : new[] { (-k1 - w) / (2 * k2), (-k1 + w) / (2 * k2) };

            foreach (double root in roots)
            {
                v = root;
                double dx = ex + gx * v, dy = ey + gy * v;
                // u is solved from whichever coordinate has the larger divisor, to avoid dividing
                // by a value near zero. In the square, dx is 10, so u = (5 - 0) / 10 = 0.5.
                u = Math.Abs(dx) >= Math.Abs(dy) ? (hx - fx * v) / dx : (hy - fy * v) / dy;
                // Comparisons with NaN are false, so a missing root never passes.
                if (u >= -tol && u <= 1 + tol && v >= -tol && v <= 1 + tol)
                {
                    // Values up to tol outside the unit square are clamped so the samplers never
                    // index past the source.
                    u = Math.Min(1, Math.Max(0, u));
                    v = Math.Min(1, Math.Max(0, v));
                    return true;
                }
            }
            // Out-parameters must be assigned even on failure; Render then leaves that pixel at 0.
            u = v = 0;
            return false;
        }

        int SampleNearest(double u, double v)
        {
            // u of exactly 1 would give index Width, hence the clamp. With Width 4, u 0.6 gives
            // 2.4 and so column 2.
            int x = Math.Min(source.Width - 1, (int)(u * source.Width));
            int y = Math.Min(source.Height - 1, (int)(v * source.Height));
            return source.Pixels[y * source.Width + x];
        }

        int SampleBilinear(double u, double v)
        {
            // Source coordinates relative to pixel centres, clamped at the borders.
            double sx = Math.Min(source.Width - 1, Math.Max(0, u * source.Width - 0.5));
            double sy = Math.Min(source.Height - 1, Math.Max(0, v * source.Height - 0.5));
            // With Width 4 and u 0.5, sx is 1.5, so x0 is 1, x1 is 2 and tx 0.5 blends the two
            // columns equally.
            int x0 = (int)sx, y0 = (int)sy;
            int x1 = Math.Min(x0 + 1, source.Width - 1), y1 = Math.Min(y0 + 1, source.Height - 1);
            double tx = sx - x0, ty = sy - y0;

            int p00 = source.Pixels[y0 * source.Width + x0], p10 = source.Pixels[y0 * source.Width + x1];
            int p01 = source.Pixels[y1 * source.Width + x0], p11 = source.Pixels[y1 * source.Width + x1];

            int result = 0;
            // Blue, green, red and alpha are interpolated one byte at a time and rounded. An alpha
            // above 127 sets the sign bit of result, and Marshal.Copy writes that bit pattern
            // unchanged.
            for (int shift = 0; shift < 32; shift += 8)
            {
                double top = ((p00 >> shift) & 0xFF) * (1 - tx) + ((p10 >> shift) & 0xFF) * tx;
                double bottom = ((p01 >> shift) & 0xFF) * (1 - tx) + ((p11 >> shift) & 0xFF) * tx;
                int channel = (int)Math.Round(top * (1 - ty) + bottom * ty);
                result |= channel << shift;
            }
            return result;
        }
    }
}
