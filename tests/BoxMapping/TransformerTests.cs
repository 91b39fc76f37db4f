/*
 * Checks that BoxMapping.Transformer.Transform maps a source bitmap onto a four-point quad. The
 * result covers the quad's bounding rectangle, and each source corner lands at the matching quad
 * corner. With the last argument false, only source colours appear; with it true, colours are
 * blended. Pixels outside the quad are left fully transparent.
 */
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace Tests.BoxMapping
{
	public class TransformerTests
	{
		/// <summary>
		/// Corners run top-left, top-right, bottom-right, bottom-left. The skew gives a bounding
		/// rectangle of x 10..90 and y 5..70, with corner areas that lie outside the quad.
		/// </summary>
		static readonly PointF[] Quad = { new PointF(10, 5), new PointF(90, 15), new PointF(80, 70), new PointF(20, 60) };

		// A source of four solid quadrants: red, green / blue, yellow.
		static Bitmap Quadrants()
		{
			// Each quadrant is 20 by 20, so points just inside a quad corner should sample one
			// solid colour.
			var bmp = new Bitmap(40, 40);
			using (var g = Graphics.FromImage(bmp))
			{
				g.FillRectangle(Brushes.Red, 0, 0, 20, 20);
				g.FillRectangle(Brushes.Lime, 20, 0, 20, 20);
				g.FillRectangle(Brushes.Blue, 0, 20, 20, 20);
				g.FillRectangle(Brushes.Yellow, 20, 20, 20, 20);
			}
			return bmp;
		}

		[Fact]
		public void CornersLandWhereAsked()
		{
			using (var result = new global::BoxMapping.Transformer().Transform(Quadrants(), Quad, new Point(0, 0), false))
			{
				// Bounding rectangle of the quad is x 10..90, y 5..70.
				Assert.Equal(new Size(80, 65), result.Size);
				// Pixels a little inside each corner, relative to the rectangle's top-left (10,5).
				Assert.Equal(Color.Red.ToArgb(), result.GetPixel(2, 2).ToArgb());
				// (77,12) is (87,17) in quad coordinates, just inside the corner (90,15); the next
				// two are (78,67) near (80,70) and (22,57) near (20,60).
				Assert.Equal(Color.Lime.ToArgb(), result.GetPixel(77, 12).ToArgb());
				Assert.Equal(Color.Yellow.ToArgb(), result.GetPixel(68, 62).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(12, 52).ToArgb());
			}
		}

		[Fact]
		public void NearestKeepsSourceColoursBilinearBlends()
		{
			// A 2 by 2 checkerboard stretched over a 40 by 40 square, so each source pixel covers
			// about a 20 by 20 block.
			var checker = new Bitmap(2, 2);
			checker.SetPixel(0, 0, Color.Black);
			checker.SetPixel(1, 1, Color.Black);
			checker.SetPixel(1, 0, Color.White);
			checker.SetPixel(0, 1, Color.White);
			var square = new[] { new PointF(0, 0), new PointF(40, 0), new PointF(40, 40), new PointF(0, 40) };

			var nearest = Colours(new global::BoxMapping.Transformer().Transform(checker, square, Point.Empty, false));
			var bilinear = Colours(new global::BoxMapping.Transformer().Transform(checker, square, Point.Empty, true));

			Assert.Equal(new HashSet<int> { Color.Black.ToArgb(), Color.White.ToArgb() }, nearest);
			// A red channel between 100 and 155 is a grey near the midpoint of black (0) and white
			// (255), which only blending can produce.
			Assert.Contains(bilinear, c => Color.FromArgb(c).R > 100 && Color.FromArgb(c).R < 155);
		}

		[Fact]
		public void OutsideTheQuadIsTransparent()
		{
			using (var result = new global::BoxMapping.Transformer().Transform(Quadrants(), Quad, new Point(50, 50), true))
			{
				// Three corners and the top middle of the bounding rectangle lie outside this quad; its centre lies inside.
				Assert.Equal(0, result.GetPixel(40, 0).A);
				Assert.Equal(0, result.GetPixel(79, 0).A);
				Assert.Equal(0, result.GetPixel(79, 64).A);
				Assert.Equal(0, result.GetPixel(0, 64).A);
				Assert.Equal(255, result.GetPixel(40, 32).A);
			}
		}

		/// <summary>
		/// Collects each distinct ARGB value, so an exact two-colour set proves no in-between shade
		/// was written.
		/// </summary>
		static HashSet<int> Colours(Bitmap bmp)
		{
			var set = new HashSet<int>();
			for (int y = 0; y < bmp.Height; y++)
				for (int x = 0; x < bmp.Width; x++)
					set.Add(bmp.GetPixel(x, y).ToArgb());
			return set;
		}
	}
}
