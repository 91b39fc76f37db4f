// Stands in for WPF's PresentationFramework.dll, which Mono does not have, at run time only (programs
// compile against the real reference assembly). lannevikEdit's Paragraph keeps its alignment in a field
// of System.Windows.HorizontalAlignment; without this assembly Mono cannot load Paragraph, ContentNode or
// anything that touches them (the exports, the table and RTF parsing). Only that enum is here, with
// WPF's values; the WPF controls (RichTextBoxWPF and its host) still do not run. Documenter.csproj compiles
// this file into PresentationFramework.dll beside the program.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
	public enum HorizontalAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Stretch = 3
	}
}
