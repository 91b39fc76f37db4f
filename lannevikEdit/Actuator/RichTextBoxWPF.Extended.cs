using lannevik.Framework;
using lannevik.Transform;
using lannevik.Edit.Actuator;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System;
using System.Reflection;
using System.Windows.Media;

using lannevik.Types;



// Alias assets

namespace lannevik.Edit.Actuator
{
	using Paragraph = System.Windows.Documents.Paragraph;
    public partial class RichTextBoxWPF
    {
	    #region Public Properties

	    /// <summary>
	    /// DefaultValue here holds a string that the designer cannot turn into a Font, so the
	    /// initializer is what actually sets the default.
	    /// </summary>
	    [DefaultValue(typeof(Font), "new Font (\"Calibri\", 11" )]
		public Font DefaultFont { get; set; } = new Font("Calibri", 11);

        /// <summary>
        /// Zoom is a percentage: 150 sets both scale factors to 1.5, and reading truncates, so a
        /// scale of 1.255 reads back as 125.
        /// </summary>
        public int Zoom
		{
			get
			{
				return (int) (ScaleTransform.ScaleX * 100);
			}
			set
			{
				double amount = (double)value / 100;

				ScaleTransform.ScaleX = amount;
				ScaleTransform.ScaleY = amount;
			}
		}

		/// <summary>
		/// Get/set the text for the RichTextBox as rtf.
		/// </summary>
		public string Value
		{
			get
			{
				var stream = new MemoryStream(1024 * 64);
				var range = new TextRange( RTFwpf.Document.ContentStart, RTFwpf.Document.ContentEnd);

				try
				{
					// If the RTF save fails it is ignored, and the getter returns whatever was
					// written to the stream, which may be empty.
					range.Save(stream, DataFormats.Rtf);
				}
				catch(Exception ) {
				}

				stream.Seek(0, SeekOrigin.Begin);

				return new StreamReader(stream).ReadToEnd();
			}
			set
			{
				var range = new TextRange(RTFwpf.Document.ContentStart, RTFwpf.Document.ContentEnd);
				// The document is cleared before loading, so a null value or RTF that fails to
				// load leaves the document empty.
				range.Text = "";

				if ( value != null )
				{
					// Encoding.Default is the system ANSI code page; characters that are not plain
					// ASCII must already be escaped in the RTF to survive.
					var stream = new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(value));
					
					try
					{
						range.Load(stream, DataFormats.Rtf);
					}
					catch (Exception)
					{

					}
				}

				// Margins and padding on every paragraph are set to zero after loading, overriding
				// the 3-unit style set in RTFwpf_Loaded.
				FixParagraphsHeight();
			}
		}

		/// <summary>
		/// Fixes the paragraph height so that it doesnt add a blank paragraph when
		/// rendering to a flowdocument
		/// </summary>
		public void FixParagraphsHeight()
		{
			foreach (Paragraph paragraph in ListAllParagraps())
			{
				paragraph.Margin = new Thickness(0);
				paragraph.Padding = new Thickness(0);
			}
		}

		
		/// <summary>
		/// Get/set just the plain text the richttextbox
		/// </summary>
		public string Text
		{
			get
			{
				TextRange range = new TextRange(RTFwpf.Document.ContentStart, RTFwpf.Document.ContentEnd);
				return range.Text;
			}
			set
			{
				var range = new TextRange(RTFwpf.Document.ContentStart, RTFwpf.Document.ContentEnd);
				range.Text = value;
			}
		}

		/// <summary>
		/// Get or set the location of the cursor correctly (well compared to the controls version)
		/// </summary>
		public int CaretPosition
		{
			// Offsets count symbols, including element start and end tags, not characters, so they
			// do not match string indexes from Text.
			get
			{
				return RTFwpf.CaretPosition.DocumentStart.GetOffsetToPosition(RTFwpf.CaretPosition);
			}
			set
			{
				var newCaretPosition = RTFwpf.CaretPosition.DocumentStart.GetPositionAtOffset(value);

				// An offset beyond the document gives null, and the caret is then left where it
				// is.
				if (newCaretPosition == null)
					return;

				RTFwpf.CaretPosition = newCaretPosition;
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Taken from TextRange object
		/// </summary>
		/// <param name="Range"></param>
		/// <returns></returns>
		public int TextRangeStart(TextRange Range)
		{
			return Position(Range.Start);
		}

		/// <summary>
		/// Taken from TextRange object
		/// </summary>
		/// <param name="Range"></param>
		/// <returns></returns>
		public int TextRangeLength(TextRange Range)
		{
			return Position(Range.End) - Position(Range.Start);
		}

		/// <summary>
		/// Get the character index of a pointer
		/// </summary>
		/// <param name="Pointer"></param>
		/// <returns></returns>
		public int Position(TextPointer Pointer)
		{
			// Returns the character index
			return RTFwpf.CaretPosition.DocumentStart.GetOffsetToPosition(Pointer);
		}

		public TextPointer TextPointer(int Position)
		{
			return RTFwpf.CaretPosition.DocumentStart.GetPositionAtOffset(Position);
		}
		
		public TextPointer TextPointerAdd(TextPointer Pointer, int Distance)
		{
			int position = Position(Pointer) + Distance;

			return TextPointer(position);
		}


		public void Move(int Offset)
		{
			RTFwpf.CaretPosition = RTFwpf.CaretPosition.GetPositionAtOffset(Offset);
		}

		/// <summary>
		/// Move the line into the view by setting the caret position (in chars),
		/// this can be used for display search and results as they're unlikely to
		/// want to save the updated caret.
		/// </summary>
		/// <param name="Index"></param>
		public void BringIntoView(int Index)
		{
			int length = Position(RTFwpf.CaretPosition.DocumentEnd);

			// If the index goes past the end, clamp it to the end of the document
			if (Index > length)
				Index = length;

			CaretPosition = Index;
		}
		


		/// <summary>
		/// Handles a clipboard Paste event.
		/// </summary>
		/// <param name="Text"></param>
		public void PasteText(string Text)
		{
			Run caretRun = null;
			TextPointer caret = RTFwpf.CaretPosition;


			// This takes the first inline whose end is at or after the caret; if that is not a
			// Run, or the caret paragraph is null, the calls that follow throw.
			foreach (Inline inline in RTFwpf.CaretPosition.Paragraph.Inlines)
			{
				if (inline.ContentEnd.CompareTo(RTFwpf.CaretPosition) >= 0)
				{
					caretRun = inline as Run;
					break;
				}
			}

			if (caretRun == null)
			{
				caret.InsertTextInRun(Text);
				return;
			}

			// The length of text after the caret in its run is used to split the run into before
			// and after parts, with the new text placed between them.
			int RunLength = RTFwpf.CaretPosition.GetTextRunLength(LogicalDirection.Forward);
			string s1 = caretRun.Text.Substring(0, caretRun.Text.Length - RunLength);
			string s2 = caretRun.Text.Substring(caretRun.Text.Length - RunLength, RunLength);
			caretRun.Text = s1;
			var newRun = new Run(Text);
			var tailRun = new Run(s2);
			caretRun.SiblingInlines.InsertAfter(caretRun, newRun);
			newRun.SiblingInlines.InsertAfter(newRun, tailRun);
		}

		public void Insert(string Richtext)
		{
			// There's no insert in WPF RichTextBox, so I have to use Paste
			// but it messes up the clipboard so store it first
			IDataObject oldClipboard = System.Windows.Clipboard.GetDataObject();

			// Replace clipboard content with RTF text
			System.Windows.Clipboard.SetText(Richtext, System.Windows.TextDataFormat.Rtf);

			// Paste
			RTFwpf.Paste();

			// Restore previous clipboard content
			System.Windows.Clipboard.SetDataObject(oldClipboard, true);
		}

		/// <summary>
		/// Carriage returns are dropped, and each line feed ends the current text and starts a new
		/// paragraph, so both CRLF and LF input give one break per line.
		/// </summary>
		public void InsertPlainText(String Text)
		{
			var Buffer = Text;
			StringBuilder stringBuffer = new StringBuilder();
			TextPointer insertionPointer;

			foreach (char c in Buffer)
			{
				char charToSend = c;
				switch (charToSend)
				{
					case '\r':
						break;
					case '\n':
						insertionPointer = RTFwpf.CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
						// Length is never negative, so a span is also inserted for an empty line.
						if (stringBuffer.Length >= 0)
						{
							Span newspan = new Span(new Run(stringBuffer.ToString()), insertionPointer);
							insertionPointer = newspan.ElementEnd;

						}
						insertionPointer = insertionPointer.InsertParagraphBreak();
						stringBuffer.Clear();
						RTFwpf.CaretPosition = insertionPointer;

						break;
					default:
						stringBuffer.Append(charToSend);
						break;
				}
			}
			if (stringBuffer.Length > 0)

			{
				try
				{
					insertionPointer = RTFwpf.CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
					Span newspan = new Span(new Run(stringBuffer.ToString()), insertionPointer);
					insertionPointer = newspan.ElementEnd;
					RTFwpf.CaretPosition = insertionPointer;

				}
				catch (Exception)
				{

				}

			}
		}
		
		
		/// <summary>
		/// Returns the position just after the inserted span, so repeated calls chain the inserted
		/// runs in order.
		/// </summary>
		public TextPointer InsertFormatedText(TextPointer TextPointer, 
			                                  string Text, 
											  string FontFamily, 
											  double? FontSize, 
											  bool? Bold, 
											  bool? Italic,
											  bool? Underline)
		{
			TextPointer pos;

			// If nothing passed, insert at caret position
			if (TextPointer == null)
				pos = RTFwpf.CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
			else
				pos = TextPointer;

			Run newRun = new Run(Text);
			newRun.FontFamily = new System.Windows.Media.FontFamily(GetFontFamilyName(FontFamily));
			newRun.FontSize = GetFontSize(FontSize);
			newRun.FontWeight = GetFontWeight(Bold);
			newRun.FontStyle = GetFontStyle(Italic);
			newRun.TextDecorations = GetFontDecoration(Underline);

			var newspan = new Span(newRun, pos);

			pos = newspan.ElementEnd;

			return pos;
		}

		public void Insert(List<lannevik.Edit.Paragraph> Paragraphs)
		{
			// Only the first snippet uses the caret; later snippets follow on from the previous
			// one, and paragraph boundaries are not turned into breaks.
			TextPointer TextPointer = null;

			foreach (var paragraph in Paragraphs)
			{
				foreach (var sientence in paragraph.Snippets)
				{
					TextPointer = InsertFormatedText(TextPointer,
													  sientence.Value,
													  sientence.FontName,
													  sientence.FontSize,
													  sientence.CharacterAttributes.HasFlag(System.Drawing.FontStyle.Bold),
													  sientence.CharacterAttributes.HasFlag(System.Drawing.FontStyle.Italic),
													  sientence.CharacterAttributes.HasFlag(System.Drawing.FontStyle.Underline));


				}
			}
		}


		public void FormatFontFamily(System.Windows.Documents.TextRange Range, Font Font)
		{
		}

		/// <summary>
		/// Clear the text out
		/// </summary>
		public void Clear()
		{
			Text = "";
		}

		/// <summary>
		/// Locate a given string within my rich text
		/// </summary>
		/// <param name="SearchFor"></param>
		/// <returns></returns>
		public int Find(string SearchFor, int StartIndex, StringComparison StringComparison)
		{
			var range = new TextRange(TextPointer(StartIndex), RTFwpf.Document.ContentEnd);
			// The match is counted from StartIndex, as RichTextBox.Find counts from the text's start.
			int index = range.Text.IndexOf(SearchFor, StringComparison);
			return index < 0 ? -1 : StartIndex + index;
		}


		#endregion Public Methods
	}
}
