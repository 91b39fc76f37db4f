/*
 * Holds dynamic output settings: paths, link and path prefixes, font skipping and scaling.
 */
using lannevik.Structure;

namespace Documenter.Structure
{
	public class DynamicSettings
	{
		public string OutputPath;
		public string LinkPrefix;
		public string PathPrefix;
		public bool SkipStandardFonts;

		public decimal FontScaling = 1.0m;
		public decimal ImageScaling = 1.0m;

	}
}
