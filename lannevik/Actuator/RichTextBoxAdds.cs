using System.Windows.Forms;

namespace lannevik.Actuator
{
	public static class RichTextBoxAdds
	{
		/// <summary>
		/// Character index of the caret in a text box or rich text box; 0 for other controls.
		/// </summary>
		public static int GetCaretPosition(Control Control)
		{
			TextBoxBase box = Control as TextBoxBase;
			return box == null ? 0 : box.SelectionStart;
		}
	}
}
