/*
 * Adds caret and case helpers to any TextBox. The caret index comes from the Win32 caret position
 * mapped to a character. Case changes rebuild Text, which moves the caret, so they capture it
 * first and restore it afterward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using lannevik.Types;

namespace lannevik.Actuator
{
    public static class TextBoxAdds
	{
		[DllImport("user32")]
		static extern int GetCaretPos(out Point p);

		[DllImport("user32.dll")]
		static extern bool SetCaretPos(int X, int Y);

		public static int GetCaretPosition(this TextBox textBox)
		{
			Point point;
			GetCaretPos(out point);
			// For a point past the end, GetCharIndexFromPosition returns the last character's
			// index, so the end of the text needs a separate check.
			int index = textBox.GetCharIndexFromPosition(point);
			if (textBox.TextLength > 0 && index == textBox.TextLength - 1)
			{
				Point last = textBox.GetPositionFromCharIndex(index);
				// Example: for "abc" with the caret after 'c', the index is 2, but the caret lies
				// right of 'c', so 3 is returned.
				if (point.X > last.X || point.Y > last.Y)
					return textBox.TextLength;
			}
			return index;
		}

		public static void SetCaretPosition(this TextBox textBox, int Index)
		{
			textBox.SelectionLength = 0;
			textBox.SelectionStart = Index;
		}

		public static void ToLowercase(this TextBox textBox)
		{
			int startSelection;
			// The caret is read before Text is reassigned, because that assignment moves the caret
			// back to the start.
			int CursorPosition = GetCaretPosition(textBox);

			int selectionLength = textBox.SelectionLength;
			// With no selection the whole text is converted.
			if (selectionLength == 0)
			{
				textBox.Text = textBox.Text.ToLowerInvariant();
				SetCaretPosition(textBox, CursorPosition);
				return;
			}
			startSelection = textBox.SelectionStart;
			// Only the selected span is converted; the text around it keeps its case.
			string str = textBox.Text.Lefttext(startSelection);
			str += textBox.SelectedText.ToLowerInvariant();
			str += textBox.Text.Subtext(startSelection + selectionLength);
			textBox.Text = str;
			// The selection is not restored; it collapses to the earlier caret index.
			SetCaretPosition(textBox, CursorPosition);
		}

		public static void ToUppercase(this TextBox textBox)
		{
			int startSelection;
			int CursorPosition = GetCaretPosition(textBox);

			int selectionLength = textBox.SelectionLength;
			if (selectionLength == 0)
			{
				textBox.Text = textBox.Text.ToUpperInvariant();
				SetCaretPosition(textBox, CursorPosition);
				return;
			}
			startSelection = textBox.SelectionStart;
			string str = textBox.Text.Lefttext(startSelection);
			str += textBox.SelectedText.ToUpperInvariant();
			str += textBox.Text.Subtext(startSelection + selectionLength);
			textBox.Text = str;
			SetCaretPosition(textBox, CursorPosition);
		}
	}
} //namespace lannevik.Actuator
