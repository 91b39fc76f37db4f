using lannevik.Framework;
using lannevik.Generic.Structure;
using lannevik.Interface;
//

namespace Documenter.Structure.V1
	{
	/// <summary>
	/// Format 1 document. Version has no initializer and reads 0 until set; Settings and Root stay
	/// null until assigned. Root is a TreeItem here, a TextTreeItem in V3.
	/// </summary>
	public class Document
		{
		/// ------------------------------------------------------
		///
		/// <summary>
		/// Version des Dokumentformats
		/// </summary>
		///
		/// ------------------------------------------------------

		public int Version;


		/// ------------------------------------------------------
		///
		/// <summary>
		/// Einstellungen zu den Ausgagbeformaten Wasserzeichen, Autorenschutz
		/// </summary>
		///
		/// ------------------------------------------------------

		public Settings Settings=null;


		/// ------------------------------------------------------
		///
		/// <summary>
		/// Der Rootknoten, trägt die Kinder
		/// </summary>
		///
		/// ------------------------------------------------------

		public TreeItem Root=null;
		}
	}
