using lannevik.Actuator;
using lannevik.Edit;
using lannevik.Structure;
using lannevik.Transform;
using lannevik.Types;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Documenter.Structure
{
	/// <summary>
	/// Wasserzeichen mit skaliertem Bild und Drehwinkel.
	/// </summary>
	public class Watermark
	{
		public ScaledImage Image;
		public decimal Angle;
	}
}
