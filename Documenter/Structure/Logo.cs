/*
 * Holds a logo image together with a decimal angle.
 */
using lannevik.Structure;

namespace Documenter.Structure
{
	public class Logo
	{
		public ScaledImage Image;
		public decimal Angle;
	}
}
