/*
 * Holds the CHM compile and output paths; both scaling factors default to 0.5.
 */
namespace Documenter.Structure
{
	public class ChmSettings
	{
		public string CompilePath;
		public string OutputPath;

		public decimal FontScaling = 0.5m;
		public decimal ImageScaling = 0.5m;
		public bool SkipStandardFonts = true;

		public ChmSettings()
		{
		}
	}
}
