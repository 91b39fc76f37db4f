/*
 * Holds general output choices: an output types value, default and monospace fonts at size 11, and
 * flags for the title page, contents and lists.
 */
using Images = Documenter.Properties.Resources;
using System.Drawing;

namespace Documenter.Structure
{
	public class Output
	{
		public long OutputTypes;

		public Font DefaultFont = new Font(FontFamily.GenericSansSerif, 11);
		public Font FixedFont = new Font(FontFamily.GenericMonospace, 11);

		public bool TitlePage = true;
		public bool TableOfContents = true;
		public bool ListOfTables = false;
		public bool ListOfFigures = false;

		public Output()
		{
		}
	}
}
