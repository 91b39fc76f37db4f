/*
 * Configures a new FreeTransform on each Transform call with the source bitmap, four corner
 * points, location and interpolation flag, then returns that object's Bitmap property.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace BoxMapping
{
    public class Transformer
    {
        public Bitmap Transform(Bitmap Source, PointF[] Vertex, Point Location, bool Bilinear)
        {
            // Replacing the field with a fresh instance keeps settings from an earlier call from
            // carrying over.
            filter = new FreeTransform();
            filter.IsBilinearInterpolation = Bilinear;
            filter.Bitmap = Source;
            filter.FourCorners = Vertex;
            filter.ImageLocation = Location;

            return filter.Bitmap;
        }        

        ImageData srcCB = new ImageData();
        FreeTransform filter = new FreeTransform();
        RectangleF[] recthandle = new RectangleF[4];
    }
}
