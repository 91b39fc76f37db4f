// Stands in for the painting of RichTextBox.SelectionBackColor, which Mono's WinForms only stores
// (its setter is a stub). Under Mono the colour is also written into the box's document, through
// Mono's own Document.FormatText; on .NET only the property is set.
using System.Drawing;
using System.Reflection;

namespace System.Windows.Forms
{
  static class RichTextBoxBackColor
  {
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    public static void SetSelectionBackColor(this RichTextBox Box, Color Value)
    {
      Box.SelectionBackColor = Value;
      if (Type.GetType("Mono.Runtime") == null)
        return;

      var document = typeof(TextBoxBase).GetField("document", Flags).GetValue(Box);
      var type     = document.GetType();
      var to_tag   = type.GetMethod("CharIndexToLineTag", Flags);
      object[] start = { Box.SelectionStart, null, null, 0 };
      object[] end   = { Box.SelectionStart + Box.SelectionLength, null, null, 0 };
      to_tag.Invoke(document, start);
      to_tag.Invoke(document, end);
      // FormatText counts positions in a line from 1.
      type.GetMethod("FormatText", Flags).Invoke(document, new object[] { start[1], (int)start[3] + 1, end[1], (int)end[3] + 1,
        null, Color.Empty, Value, Enum.Parse(type.Assembly.GetType("System.Windows.Forms.FormatSpecified"), "BackColor") });
      Box.Invalidate();
    }
  }
}
