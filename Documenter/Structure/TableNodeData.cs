using lannevik.Actuator;
using lannevik.Edit;
using lannevik.Edit.Structure;
using lannevik.Types;
using lannevik.Types.Formats.Rtf;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Documenter.Structure
{
	/// <summary>
	/// Einfache Tabellen benötigen keine weitere Typdefinition des Inhalts, da sich dieser nur aus RichText-Formaten zusammensetzt.
	/// </summary>
	public class CellData
	{
		/// <summary>
		/// Inhalt
		/// </summary>
		public string Text;
		/// <summary>
		/// Zeichenstil
		/// </summary>
		public FontStyle CharacterAttributes;
		/// <summary>
		/// Absatzstil
		/// </summary>
		public HorizontalAlignment ParagraphAttributes;

		/// <summary>
		/// Parameterloser Konstruktor, damit die Zellen beim Laden erzeugt werden können.
		/// </summary>
		public CellData()
		{
		}

		public CellData(string Text)
		{
			this.Text = Text;
		}
	}

	/// <summary>
	/// Noten des Typs Tabelle.
	/// </summary>
	public class TableNodeData : TextNodeData, TextTreeItemInterface
	{
		/// <summary>
		/// Styles für Tabellenzellen.
		/// </summary>
		public FrameStyles FrameStyle;

		/// <summary>
		/// Kopfzeile. Die Einträge sind vom Typ CellData.
		/// </summary>
		public List<CellData> Headers = new List<CellData>();

		/// <summary>
		/// Daten. Die Einträge sind vom Typ CellData.
		/// </summary>
		public List<List<CellData>> Data = new List<List<CellData>>();

		/// <summary>
		/// Breiten der Spalten
		/// </summary>
		public List<int> ColumnWidth = new List<int>();

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public TableNodeData()
			: base()
		{
			TextNodeType = TextNodeTypes.Table;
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
				if (Data.Count == 0)
					return 0;
				return Data[0].Count;
			}
		}

		/// <summary>
		/// Die Tabelle ist vom Typ Tabelle.
		/// </summary>
		public TextNodeTypes ItemType
		{
			get
			{
				return TextNodeTypes.Table;
			}
		}

		/// <summary>
		/// Erzeugt eine ContentNode.
		/// </summary>
		/// <param name="ParentNode"></param>
		/// <param name="SubItems"></param>
		/// <returns></returns>
		public override List<ContentNode> AsIntermediate(ContentNode ParentNode, List<TextTreeItem> SubItems)
		{
			// Baut aus den Zeilen und Zellen einen Baum aus Tabelle, Zeile und Zelle mit
			// RTF-Absätzen.
			int row, column;

			ContentNode root_node;
			ContentNode row_node;
			ContentNode col_node;
			ContentNode tmp_node;

			List<ContentNode> dest = new List<ContentNode>();
			if (Export != TickStates.Checked)
				return dest;
			CellData cell_data;
			List<CellData> row_data;
			Sequencer rtf_sequencer = new Sequencer();

			root_node = new ContentNode(ParentNode, ContentType.Table);
			for (row = 0; row < Data.Count; row++)				// über Zeilen
			{
				row_data = Data[row];
				row_node = new ContentNode(root_node, ContentType.Row);
				for (column = 0; column < row_data.Count; column++)			// über Spalten
				{
					// Die Spaltenbreiten werden nur aus der ersten Zeile übernommen; ColumnWidth
					// braucht mindestens so viele Einträge wie diese Zeile Zellen hat.
					if (row == 0)
						root_node.Width.Add(ColumnWidth[column]);
					cell_data = row_data[column];
					tmp_node = new ContentNode(row_node, ContentType.Cell);
					foreach (ContentNode subnode in rtf_sequencer.Parse(tmp_node, cell_data.Text).Paragraphs)
					{
						// Eine nicht linksbündige Ausrichtung eines Absatzes gilt für die ganze
						// Zelle; der letzte solche Absatz gewinnt.
						if (subnode.HorizontalAlignment != System.Windows.HorizontalAlignment.Left)
							tmp_node.HorizontalAlignment = subnode.HorizontalAlignment;
						tmp_node.SubContentNodes.Add(subnode);
					}
					// Der letzte geparste Absatz wird entfernt; eine Zelle mit einem einzigen
					// Absatz bleibt dadurch leer.
					if (tmp_node.SubContentNodes.Count > 0)
						tmp_node.SubContentNodes.RemoveAt(tmp_node.SubContentNodes.Count - 1);
					row_node.SubContentNodes.Add(tmp_node);
				}
				root_node.SubContentNodes.Add(row_node);
			}
			dest.Add(root_node);
			// Die Kopfzeile Headers fließt nicht in den Baum ein.
			root_node.Title = Title;
			root_node.TopicId = TopicId;
			root_node.FrameStyle = FrameStyle;
			return dest;
		}

		private static EnhancedRichTextBox rtf = new EnhancedRichTextBox();
	}
}
