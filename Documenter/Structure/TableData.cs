using lannevik.Actuator;
using lannevik.Edit;
using lannevik.Edit.Structure;
using System.Collections.Generic;
using Images = Documenter.Properties.Resources;

namespace Documenter.Structure
{
	/// <summary>
	/// Definiton und Speicherung einer einfachen Tabelle
	/// </summary>
	public class TableData : BaseData
	{
		/// <summary>
		/// Tabellenmodell im Verzeichnisbaum; die Zeilen in Data sollen gleich viele Zellen haben,
		/// weil ColumnCount nur die erste Zeile zählt.
		/// </summary>
		public FrameStyles FrameStyle;

		public List<CellData> Headers = new List<CellData>();

		public List<List<CellData>> Data = new List<List<CellData>>();

		public List<int> ColumnWidth = new List<int>();

		public TableData()
			:base()
		{
		}

		/// <summary>
		/// Ermittelt die Anzahl der Zeilen
		/// </summary>
		public int RowCount
		{
			get
			{
				return Data.Count;
			}
		}

		/// <summary>
		/// Ermittelt die Anzahl der Spalten
		/// </summary>
		public int ColumnCount
		{
			get
			{
				// Eine leere Tabelle hat null Spalten, auch wenn Headers oder ColumnWidth Einträge
				// enthalten.
				if (Data.Count == 0)
					return 0;
				return Data[0].Count;
			}
		}

		/// <summary>
		/// Ermittelt den TreeItemType
		/// </summary>
		public TreeItemTypes ItemType
		{
			get
			{
				return TreeItemTypes.Table;
			}
		}

		private static EnhancedRichTextBox rtf = new EnhancedRichTextBox();
	}
}
