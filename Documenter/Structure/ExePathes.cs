/*
 * Holds the paths of the external programs for TEX, HHW, PDF viewing and RTF.
 */
namespace Documenter.Structure
{
	public class ExePathes
	{
		public string TEX;
		public string HHW;
		public string PdfViewer;
		public string RTF;
	}
}
