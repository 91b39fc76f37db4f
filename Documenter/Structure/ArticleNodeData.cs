using lannevik.Actuator;
using lannevik.Edit;
using lannevik.Generic.Structure;
using lannevik.StringExtensions;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Types.Formats;
using System.Collections.Generic;

namespace Documenter.Structure
{
	/// <summary>
	/// Noten des Typs Artikel.
	/// </summary>
	public class ArticleNodeData : TextNodeData, TextTreeItemInterface
	{
		/// <summary>
		/// Klartext.
		/// </summary>
		public string Text;

		/// <summary>
		/// RTF-Code.
		/// </summary>
		public byte[] Data;

		/// <summary>
		/// Textcache.
		/// </summary>
		private string cache;
		/// <summary>
		/// Der Parser ist statisch und wird von allen Artikeln geteilt. Er hält die WPF-Box und wird
		/// daher erst beim ersten Gebrauch erzeugt.
		/// </summary>
		private static EditXmlParser parser;

		/// <summary>
		/// Ein leeres RTF-Dokument dient als Ersatz, wenn weder Data noch ein Wert vorhanden ist.
		/// </summary>
		private string empty_rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\nouicompat\\deflang1031{\\fonttbl{\\f0\\fnil\\fcharset0 Calibri;}}\r\n" +
			"{\\*\\generator Riched20 10.0.17763}\\viewkind4\\uc1 \r\n\\pard\\sa200\\sl276\\slmult1\\" +
			"f0\\fs22\\lang7\\par\r\n}\r\n";

		public ArticleNodeData()
			:base()
		{
			TextNodeType = TextNodeTypes.Article;
			Fields.SetPublicDefaults(this, InitDefaultMode.SetAll);
		}

		/// <summary>
		/// Setzt den RTF-Code und zerwirft den nun nicht mehr benötigten Klartext.
		/// </summary>
		public string RichText
		{
			get
			{
				// Data wird erst beim ersten Lesen dekodiert; ein leeres Ergebnis wird bei jedem
				// Zugriff neu erzeugt.
				if (lannevik.StringExtensions.Edit.IsEmpty(cache))
				{
					if (Data != null)
						cache = TransformArray.ArrayToString(Data, EncodingTypes.Native);
					else
						cache = empty_rtf;
				}
				return cache;
			}
			set
			{
				// Null wird als leeres Dokument gespeichert, damit Data nie fehlt.
				if (value == null)
					value = empty_rtf;
				Data = TransformString.StringToArray(value, EncodingTypes.Native);
				cache = value;
				// Der Klartext gilt danach als veraltet und wird verworfen.
				Text = null;
			}
		}

		/// <summary>
		/// Der Artikel ist ein Artikel.
		/// </summary>
		public TextNodeTypes ItemType
		{
			get
			{
				return TextNodeType;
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
			ContentNode node;
			List<ContentNode> dest = new List<ContentNode>();
			if (Export != TickStates.Checked)
				return dest;
			// Ohne Titel entsteht keine Unterüberschrift, nur der Fließtext.
			if (lannevik.StringExtensions.Edit.IsNotEmpty(Title))
			{
				node = new ContentNode(ParentNode, ContentType.SubHeader);
				node.Title = Title;
				if (lannevik.StringExtensions.Edit.IsNotEmpty(TopicId))
				{
					node.TopicId = TopicId;
				}
				else
				{
					// Als Ersatz-Id dienen die Ticks der aktuellen Zeit; sie wird nicht
					// gespeichert und ist bei jedem Export anders.
					node.TopicId = System.DateTime.Now.Ticks.ToString();
				}
				dest.Add(node);
			}
			// Die Absätze hängen am Elternknoten und nicht an der Unterüberschrift.
			dest.AddRange((parser = parser ?? new EditXmlParser()).ParseRichText(RichText, ParentNode));
			return dest;

		}
	}
}
