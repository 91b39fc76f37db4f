/*
 * Holds the TeX compile and output paths, scaling factors, and TexTwice, which is on by default.
 */
namespace Documenter.Structure
{
	public class TexSettings
	{
		public string CompilePath;
		public string OutputPath;

		public decimal FontScaling = 1.0m;
		public decimal ImageScaling = 1.0m;
		public bool TexTwice = true;
	}
}
