/*
 * Holds HTML output settings: output path, variation, font skipping and scaling factors.
 */
using lannevik.Structure;

namespace Documenter.Structure
{
	public class HtmlSettings
	{
		public string OutputPath;
		public HtmlVariation HtmlVariation;
		public bool SkipStandardFonts;

		public decimal FontScaling = 1.0m;
		public decimal ImageScaling = 1.0m;

	}
}
