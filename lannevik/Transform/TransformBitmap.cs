/*
 * Extension conversions of a Bitmap to an Image or an Icon.
 */
using System.Drawing;

namespace lannevik.Transform
{
	public static class TransformBitmap
	{
		public static Image ToImage(this Bitmap Picture) { return Picture; }
		public static Icon ToIcon(this Bitmap Picture) { return Icon.FromHandle(Picture.GetHicon()); }
	}
}
