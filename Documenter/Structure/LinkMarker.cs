namespace Documenter.Structure
{
	/// <summary>
	/// Markierungszeichen für Querverweise im Text.
	/// </summary>
	public class LinkMarker
	{
		/// <summary>
		/// Links und rechts steht dasselbe Zeichen; ein Querverweis sieht damit aus wie ~~Ziel~~.
		/// </summary>
		public string LeftMarker = "~~";
		public string RightMarker = "~~";
	}
}
