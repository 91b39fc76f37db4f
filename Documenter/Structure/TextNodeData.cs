using lannevik.Actuator;
using lannevik.Edit;
using lannevik.Edit.Structure;
using lannevik.Interface;
using System.Collections.Generic;

namespace Documenter.Structure
{
	/// <summary>
	/// Basis für ein Element eines Baumes.
	/// </summary>
	public class TextNodeData : CountInterface
	{
		/// <summary>
		/// Typ der des Elements.
		/// </summary>
		public TextNodeTypes TextNodeType;

		/// <summary>
		/// Topic-Id des Elements.
		/// </summary>
		public string TopicId;

		/// <summary>
		/// Setzt die Topic-Id wenn sie fehlt.
		/// </summary>
		public void FixTopicId()
		{
			// Vergibt eine Id nur, wenn sie fehlt; eine vorhandene Id bleibt bestehen.
			if (lannevik.StringExtensions.Edit.IsEmpty(TopicId))
				TopicId = ContentUID.CreateTopicId();
		}

		/// <summary>
		/// Titel der Angabe.
		/// </summary>
		public string Title = "";

		/// <summary>
		/// Exportstatus.
		/// </summary>
		public TickStates Export = TickStates.Checked;

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextNodeData()
		{
			// Jedes neue Element hat so gleich eine Topic-Id; geladene Werte überschreiben sie
			// anschließend.
			FixTopicId();
		}

		/// <summary>
		/// Erzeugt eine Temporäre ContentNode.
		/// </summary>
		/// <param name="ParentNode"></param>
		/// <param name="SubItems"></param>
		/// <returns></returns>
		public virtual List<ContentNode> AsIntermediate(ContentNode ParentNode, List<TextTreeItem> SubItems)
		{
			// Jeder Knotentyp muss diese Methode überschreiben; der Aufruf der Basis bricht ab.
			throw new System.Exception("Die Function muss(!) überschrieben werden!");
		}

		/// <summary>
		/// Zählt für die Prozessanzeige.
		/// </summary>
		public int Count
		{
			get
			{
				// Jedes Element zählt für den Fortschritt als ein Schritt.
				return 1;
			}
		}
	}
}
