using lannevik.Interface;
//
using doc=Documenter.Structure.V1;

namespace Documenter.Structure.V3
	{
	public class Document : CountInterface
		{
		/// ------------------------------------------------------
		///
		/// <summary>
		/// Documentsatzspiegel 0
		/// </summary>
		///
		/// <returns>
		/// Anzahl der Nodes + (Settings, Root)
		/// </returns>
		///
		/// ------------------------------------------------------

		public int Count
			{
			get
				{
				// Two more than Root.Count, one each for Settings and Root; Root.Count 5 gives 7.
				// Root starts null, so set it before reading Count.
				return 2 + Root.Count;
				}
			}

		/// ------------------------------------------------------
		///
		/// <summary>
		/// dieses Dynamische Dokumentformat
		/// </summary>
		///
		/// ------------------------------------------------------

		public Settings Settings=null;


		/// ------------------------------------------------------
		///
		/// <summary>
		/// Root-Knoten, völlig leer
		/// Jeder Knoten ist ein TreeChapterNode, der die eigendtlichen
		/// Knoten-Klassen enhält
		/// </summary>
		///
		/// ------------------------------------------------------

		public TextTreeItem Root=null;

		/// <summary>
		/// Defaults to 3, unlike the V1 Version field.
		/// </summary>
		public int Version=Firm.NativeFileVersion003;

		}
	}
