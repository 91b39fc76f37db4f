/*
 * Holds program options: external program paths, link markers and common options. The constructor
 * passes 0 to AppOptionsFrame and then applies Fields.SetPublicDefaults with SetAll.
 */
using lannevik.Framework;
using lannevik.Generic.Structure;
using lannevik.Structure;
using lannevik.Types;

namespace Documenter.Structure
{
	/// <summary>
	/// Diverse optionale Inizialisierungen.
	/// </summary>
	public class Options : AppOptionsFrame
	{
		public ExePathes ExePathes;
		public LinkMarker LinkMarker;
		public CommonOptions CommonOptions;

		/// <summary>
		/// Constructor.
		/// </summary>
		public Options()
			: base(0)
		{
			Fields.SetPublicDefaults(this, InitDefaultMode.SetAll);

		}

	}
}
