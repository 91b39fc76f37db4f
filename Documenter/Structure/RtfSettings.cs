/*
 * Holds the RTF compile and output paths and scaling factors, which start at 1.
 */
namespace Documenter.Structure
{
	public class RtfSettings
	{
		public string CompilePath;
		public string OutputPath;

		public decimal FontScaling = 1.0m;
		public decimal ImageScaling = 1.0m;
	}
}
