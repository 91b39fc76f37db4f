/*
 * Holds the ePub compile and output paths, a font skipping flag and scaling factors that start at
 * 1.
 */
namespace Documenter.Structure
{
	/// <summary>
	/// Einstellungen für ePub.
	/// </summary>
	public class EpubSettings
	{
		public string CompilePath;
		public string OutputPath;

		public bool SkipStandardFonts;

		public decimal FontScaling = 1.0m;
		public decimal ImageScaling = 1.0m;
	}
}
