using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.Windows;

using lannevik.Edit;
using lannevik.Text;
using lannevik.Transform;
using lannevik.StringExtensions;

namespace lannevik.Types.Formats.Rtf
{
	public class Sequencer
	{
		/// <summary>
		/// Built by the public Parse; ParseOnFont resolves font numbers through its Fonts table.
		/// </summary>
		private lannevik.Edit.Document document;
		/// <summary>
		/// Read index into richtext for the tokenizer; set to 1 so the outermost opening brace is
		/// skipped and that group's contents land directly in all_blocks.
		/// </summary>
		private int position;
		private string richtext;
		private LinkedList<RichtextBlock> all_blocks;
		/// <summary>
		/// Current bold, italic and underline flags, changed by control words and copied into every
		/// snippet; only the public Parse resets it.
		/// </summary>
		private System.Drawing.FontStyle char_attribs = System.Drawing.FontStyle.Regular;
		/// <summary>
		/// Current font size in points, as set by ParseOnFontSize.
		/// </summary>
		private double font_size;
		/// <summary>
		/// The digit set used by Split to separate a control word from its numeric parameter.
		/// </summary>
		private Text no_text = new Text("0123456789");

		public Sequencer()
		{
		}

		/// <summary>
		/// Holds the font name that ParseOnFont looked up in the font table, not the \f number
		/// itself.
		/// </summary>
		private string font_tag_id = "";

		private Dictionary<string, string> ParseFontList(LinkedList<RichtextBlock> Blocks)
		{
			LinkedListNode<RichtextBlock> node;
			LinkedListNode<RichtextBlock> subnode;
			LinkedListNode<RichtextBlock> subsubnode;
			string font_type;
			string font_id;
			Dictionary<string, string> font_table = new Dictionary<string, string>();

			// Skips the first top-level block and stops at the first later one with empty Value
			// and at least one child, which is treated as the font table group.
			node = all_blocks.First;
			do
			{
				node = node.Next;
			} while ((node.Value.Value.IsNotEmpty()) || (node.Value.SubValues.Count == 0));

			node = node.Value.SubValues.First;
			do
			{
				// Each entry is a child group; for {\f0\fnil\fcharset0 Arial;} the children are
				// \f0, \fnil and "\fcharset0 Arial;", the last kept whole by AddBlock because it
				// ends in ';'.
				if (node.Value.Value.IsEmpty() || node.Value.SubValues.Count == 3)
				{
					subnode = node.Value.SubValues.First;
					// Drops the backslash, so \f0 becomes the key f0, the same form that
					// ParseOnFont builds.
					font_id = subnode.Value.Value.Subtext(1);
					// The name comes from the third child when there is one, else from the second.
					subsubnode = subnode.Next.Next;
					if (subsubnode != null)
					{
						font_type = subsubnode.Value.Value.SplitOnceRight(" ", true, false).SplitOnceLeft(";");
					}
					else
					{
						subsubnode = subnode.Next;
						font_type = subsubnode.Value.Value.SplitOnceRight(" ", true, false).SplitOnceLeft(";");
					}
					if (font_type.Contains("MS Shell Dlg"))
					{
						font_type = "Microsoft Sans Serif";
					}
					// Dictionary.Add throws on a repeated font id.
					font_table.Add(font_id, font_type);
				}
				node = node.Next;
			} while (node != null);

			return font_table;
		}

		private void ParseOnFont(string Value, ref string FontName)
		{
			string font_buffer;
			int font_number;

			if (Value.Lefttext(2) != "\\f")
			{
				return;
			}

			// For \f2 the rest "2" parses and the name stored under f2 is used; \fs20 and \fnil
			// leave "s20" and "nil", which fail TryParse, so size and family words never change
			// the font.
			font_buffer = Value.Subtext(2);
			if (int.TryParse(font_buffer, out font_number))
			{
				FontName = document.Fonts["f" + font_buffer];
			}
		}

		/// <summary>
		/// Example: \fs20 parses 20 and sets FontSize to 10.0.
		/// </summary>
		private void ParseOnFontSize(string Value, ref double FontSize)
		{
			string fontsize_buffer;
			int font_size;

			if (Value.Lefttext(3) != "\\fs")
			{
				return;
			}

			fontsize_buffer = Value.Subtext(3);
			if (int.TryParse(fontsize_buffer, out font_size))
			{
				FontSize = font_size / 2.0; // \fs counts half-points
			}
		}

		/// <summary>
		/// Resets the per-document state, decodes escapes, tokenizes, reads the font table, then
		/// hands the body blocks to ParseDocument; an empty RichText yields an empty Document.
		/// </summary>
		public lannevik.Edit.Document Parse(ContentNode ParentNode, string RichText)
		{
			LinkedListNode<RichtextBlock> node;
			LinkedListNode<RichtextBlock> subnode;
			LinkedList<RichtextBlock> parent_blocks;

			document = new lannevik.Edit.Document();
			parent_blocks = new LinkedList<RichtextBlock>();

			char_attribs = System.Drawing.FontStyle.Regular;
			all_blocks = new LinkedList<RichtextBlock>();
			position = 1;

			if (RichText.IsNotEmpty())
			{
				richtext = Richtext2Unicode(RichText).ToString();
				Parse(all_blocks);

				document.Fonts = ParseFontList(all_blocks);
			
				// The header blocks before the first top-level \pard or \trowd are skipped; the
				// search starts at the second block.
				node = all_blocks.First;
				do
				{
					node = node.Next;
				} while ((node.Value.Value != @"\pard") && (node.Value.Value != @"\trowd"));

				// Copies every remaining block, the \pard or \trowd included, into parent_blocks;
				// subnode is read before advancing, so the loop ends after the last node.
				do
				{
					subnode = node.Next;
					parent_blocks.AddLast(node.Value);
					node = node.Next;
				} while (subnode != null);
			
				ParseDocument(ParentNode, parent_blocks, document.Paragraphs, 0);
			}

			return document;
		}

		/// <summary>
		/// Turns the buffered text into one block, or into two when it is a control word followed
		/// by a space, and empties the buffer for reuse.
		/// </summary>
		private void AddBlock(LinkedList<RichtextBlock> ParentBlocks, Text TB)
		{
			int space_no;
			string text;
			RichtextBlock rb;

			if (TB.Length == 0)
			{
				return;
			}

			text = TB.ToString();
			// Example: "\b Hello" becomes "\b" and "Hello"; text ending in ';' is kept whole so
			// font table entries stay in one piece.
			if ((text[0] == '\\') && (text[text.Length - 1] != ';'))
			{
				space_no = text.IndexOf(' ');
				if (space_no != -1)
				{
					rb = new RichtextBlock(text.Lefttext(space_no));
					ParentBlocks.AddLast(rb);
					text = text.Subtext(space_no + 1);
				}
			}

			rb = new RichtextBlock(text);
			ParentBlocks.AddLast(rb);
			TB.Clear();
		}

		/// <summary>
		/// Single-pass tokenizer over richtext from position; nesting is tracked with the
		/// outer_blocks stack instead of recursion.
		/// </summary>
		private void Parse(LinkedList<RichtextBlock> ParentBlocks)
		{
			char chr;
			char previous_chr = (char)0;
			bool code_is_after = false;
			RichtextBlock new_block;
			Text text_block;
			bool stop_sign;
			Stack<LinkedList<RichtextBlock>> outer_blocks = new Stack<LinkedList<RichtextBlock>>();

			// One buffer of 4M characters is reused for every token, because AddBlock clears it
			// after each flush.
			text_block = new Text(4*1024*1024);
			do
			{
				// stop_sign keeps the loop running past a '}' that closed a nested group or was
				// escaped; only a '}' met with an empty stack ends the scan.
				stop_sign = false;
				if (position >= richtext.Length)
				{
					break;
				}
				chr = richtext[position];
				position++;
				switch (chr)
				{
				case '{':
					// A brace right after a lone backslash is escaped, so it is flushed as the
					// token \{ and opens no group.
					if ((code_is_after) && (previous_chr == '\\'))
					{
						text_block.AppendChar(chr);
						AddBlock(ParentBlocks, text_block);
						code_is_after = false;
					}
					else
					{
						// Opens a group: the pending text is flushed, an empty-valued block is
						// added, and later tokens go into its SubValues until the matching '}'.
						AddBlock(ParentBlocks, text_block);
						new_block = new RichtextBlock();
						ParentBlocks.AddLast(new_block);
						outer_blocks.Push(ParentBlocks);
						ParentBlocks = new_block.SubValues;
						code_is_after = false;
					}
					break;

				case '}':
					if ((code_is_after) && (previous_chr == '\\'))
					{
						text_block.AppendChar(chr);
						AddBlock(ParentBlocks, text_block);
						code_is_after = false;
						stop_sign = true;
					}
					else
					{
						AddBlock(ParentBlocks, text_block);
						code_is_after = false;
						if (outer_blocks.Count > 0)
						{
							ParentBlocks = outer_blocks.Pop();
							stop_sign = true;
						}
					}
					break;

				case '\\':
					// The second backslash of \\ completes an escaped-backslash token; otherwise a
					// backslash flushes the pending text and starts a new control word.
					if ((code_is_after) && (previous_chr == '\\'))
					{
						text_block.AppendChar(chr);
						AddBlock(ParentBlocks, text_block);
						code_is_after = false;
					}
					else
					{
						AddBlock(ParentBlocks, text_block);
						text_block.AppendChar(chr);
						code_is_after = true;
					}
					break;
				// A newline ends a control word by standing in for a space; elsewhere it is
				// dropped, so text broken over lines is joined.
				case '\n':
					if (code_is_after)
					{
						text_block.AppendChar(' ');
						code_is_after = false;
					}
					break;
				case ' ':
					text_block.AppendChar(chr);
					code_is_after = false;
					break;
				case '\r':
					break;
				default:
					// A character of 128 or more cannot belong to a control word, so the word is
					// flushed first; this covers characters placed directly after a word by
					// Richtext2Unicode.
					if ((code_is_after) && (chr >= 128))
					{
						AddBlock(ParentBlocks, text_block);
						code_is_after = false;
						text_block.Clear();
					}
					text_block.AppendChar(chr);
					break;
				}
				previous_chr = chr;
			} while ((chr != '}') || (stop_sign));
		}

		/// <summary>
		/// Splits ParentBlocks at \par into paragraphs and at \row into table rows, appending them
		/// to ParentParagraphs; consumed blocks are moved from ParentBlocks into tmp_block.
		/// </summary>
		private void ParseDocument(ContentNode ParentNode, LinkedList<RichtextBlock> ParentBlocks, List<ContentNode> ParentParagraphs, int IndentLevel)
		{
			ContentNode table = null;
			ContentNode new_container;
			ContentNode new_paragraph = null;
			LinkedListNode<RichtextBlock> node;
			LinkedListNode<RichtextBlock> node_;
			LinkedList<RichtextBlock> tmp_block;
			Stack<List<ContentNode>> paragraph_stack = new Stack<List<ContentNode>>();

			node = ParentBlocks.First;
			if (node == null)
			{
				return;
			}

			node_ = node;
			tmp_block = new LinkedList<RichtextBlock>();
			while (node_ != null)
			{
				// A \trowd starts a TABLE node; it stays open while every \row is directly
				// followed by another \trowd.
				if ((table == null) && (node_.Value.Value == @"\trowd"))
				{
					table = new ContentNode(ParentNode, ContentType.TABLE);
					ParentParagraphs.Add(table);
				}

				if (table == null)
				{
					//Paragraph not part of tables
					while ((node_ != null) && (node_.Value.Value != @"\par"))
					{
						node = node_;
						node_ = node.Next;
						// A LinkedListNode can belong to only one list, so it is removed before
						// being added to tmp_block.
						ParentBlocks.Remove(node);
						tmp_block.AddLast(node);
					}

					new_paragraph = ParseParagraph(ParentNode, tmp_block);

					// Deeper paragraphs get one CONTAINER per extra level; from level 0, a
					// paragraph at level 2 ends up two containers deep, and a following level 1
					// paragraph pops back one.
					if (new_paragraph.IndentLevel == IndentLevel)
					{
						ParentParagraphs.Add(new_paragraph);
					}
					else if (new_paragraph.IndentLevel > IndentLevel)
					{
						for (; new_paragraph.IndentLevel > IndentLevel; IndentLevel++)
						{
							new_container = new ContentNode(ParentNode, ContentType.CONTAINER);
							ParentParagraphs.Add(new_container);
							paragraph_stack.Push(ParentParagraphs);
							ParentParagraphs = new_container.SubContentNodes;
						}

						ParentParagraphs.Add(new_paragraph);
					}
					else if (new_paragraph.IndentLevel < IndentLevel)
					{
						for (; new_paragraph.IndentLevel < IndentLevel; IndentLevel--)
						{
							ParentParagraphs = paragraph_stack.Pop();
						}

						ParentParagraphs.Add(new_paragraph);
					}
				}
				else
				{
					while ((node_ != null) && (node_.Value.Value != @"\row"))
					{
						node = node_;
						node_ = node.Next;
						ParentBlocks.Remove(node);
						tmp_block.AddLast(node);
					}

					// ParseTableRow removes every node from tmp_block, so this branch continues
					// without clearing it.
					new_paragraph = ParseTableRow(table, tmp_block);

					table.SubContentNodes.Add(new_paragraph);
					// Skips the \row delimiter before checking whether another row follows.
					node_ = node_.Next;
					if ((node_ == null) || (node_.Value.Value != @"\trowd"))
					{
						table = null;
					}
					continue;
				}

				//Clear the temporary block.
				tmp_block.Clear();

				//Move on to the next destination
				if (node_ != null)
				{
					// Skips the \par delimiter, which is left in ParentBlocks.
					node_ = node_.Next;
				}
			}
		}

		/// <summary>
		/// Builds one left-aligned paragraph: groups are dispatched on their first child, control
		/// words update the shared style state, and text becomes snippets carrying the style
		/// current at that point.
		/// </summary>
		private ContentNode ParseParagraph(ContentNode ParentNode, LinkedList<RichtextBlock> ParentBlocks)
		{
			string value;
			LinkedList<RichtextBlock> sub_blocks;
			LinkedListNode<RichtextBlock> block;
			ContentNode new_paragraph = new ContentNode(ParentNode, HorizontalAlignment.Left, 0);
			Snippet snippet;

			for (block = ParentBlocks.First; block != null; block = block.Next)
			{
				value = block.Value.Value;
				// A null Value marks a group block.
				if (value == null)
				{
					sub_blocks = block.Value.SubValues;
					value = sub_blocks.First.Value.Value;
					if (value == "\\pict")
					{
						new_paragraph.Snippets.Add(ParseImage(sub_blocks));					
					}

					if (value == "\\pntext")
					{
						new_paragraph.IndentLevel = 1;
						new_paragraph.ContentType = ContentType.LISTITEM;
					}

					if (value == "\\field")
					{
						new_paragraph.Snippets.Add(ParseField(sub_blocks));
					}

					// Any \* group sets the level, which is 0 when the group holds no \pnindent; a
					// later group overrides the level 1 set by \pntext.
					if (value == "\\*")
					{
						new_paragraph.IndentLevel = ParseIndent(sub_blocks);
					}
				}
				else
				{
					if ((value.Length > 1) && (value[0] == '\\'))
					{
						// Alignment belongs to this paragraph, but style, font and size go to
						// fields and persist into later paragraphs.
						new_paragraph.HorizontalAlignment = ParseOnParagraphAttributes(value, new_paragraph.HorizontalAlignment);
						ParseOnCharacterAttributes(value, ref char_attribs);
						ParseOnFont(value, ref font_tag_id);
						ParseOnFontSize(value, ref font_size);

						if (value == @"\line")
						{
							snippet = new Snippet(SnippetTypes.NEWLINE, char_attribs, font_tag_id, font_size);
							// The value is the two characters backslash and n, not a newline
							// character.
							snippet.Value = "\\n";
							new_paragraph.Snippets.Add(snippet);
						}

						// Escaped \{, \} and \\ tokens become text holding just the character
						// after the backslash.
						if ((value == @"\{") || (value == @"\}") || (value == @"\\"))
						{
							snippet = new Snippet(SnippetTypes.TEXT, char_attribs, font_tag_id, font_size);
							snippet.Value = value[1].ToString();
							new_paragraph.Snippets.Add(snippet);
						}
					}
					else
					{
						snippet = new Snippet(SnippetTypes.TEXT, char_attribs, font_tag_id, font_size);
						snippet.Value = value;
						new_paragraph.Snippets.Add(snippet);
					}
				}
			}

			return new_paragraph;
		}

		/// <summary>
		/// Consumes every block of one row and returns a TABLEROW with one TABLECELL per \cell;
		/// each cell's blocks are parsed again by ParseDocument, so cells can hold several
		/// paragraphs.
		/// </summary>
		private ContentNode ParseTableRow(ContentNode ParentNode, LinkedList<RichtextBlock> ParentBlocks)
		{
			ContentNode new_row = new ContentNode(ParentNode, ContentType.TABLEROW);
			ContentNode new_cell;
			LinkedList<RichtextBlock> parent_blocks = new LinkedList<RichtextBlock>();
			LinkedListNode<RichtextBlock> node;
			LinkedListNode<RichtextBlock> temp_node;

			// Drops the leading \trowd; row and cell definition words then fall into the first
			// cell's blocks.
			ParentBlocks.Remove(ParentBlocks.First);
			node = ParentBlocks.First;
			while (node != null)
			{
				temp_node = node.Next;
				ParentBlocks.Remove(node);
				if (node.Value.Value == @"\cell")
				{
					new_cell = new ContentNode(new_row, ContentType.TABLECELL);
					ParseDocument(new_cell, parent_blocks, new_cell.SubContentNodes, 0);
					new_row.SubContentNodes.Add(new_cell);

					// Blocks after the last \cell are collected but never parsed.
					parent_blocks.Clear();
				}
				else
				{
					parent_blocks.AddLast(node);
				}			

				node = temp_node;
			}

			return new_row;
		}

		/// <summary>
		/// Returns ParAttribs unchanged for any word other than \qc, \qr or \pard.
		/// </summary>
		private HorizontalAlignment ParseOnParagraphAttributes(string value, HorizontalAlignment ParAttribs)
		{
			if (value == @"\qc")
			{
				ParAttribs = HorizontalAlignment.Center;
			}

			if (value == @"\qr")
			{
				ParAttribs = HorizontalAlignment.Right;
			}

			if (value == @"\pard")
			{
				ParAttribs = HorizontalAlignment.Left;
			}

			return ParAttribs;
		}

		/// <summary>
		/// Sets or clears single FontStyle flags, so bold and italic can be combined; other words
		/// leave CharAttribs unchanged.
		/// </summary>
		private void ParseOnCharacterAttributes(string value, ref System.Drawing.FontStyle CharAttribs)
		{
			if (value == @"\b")
			{
				CharAttribs |= System.Drawing.FontStyle.Bold;
			}

			if (value == @"\i")
			{
				CharAttribs |= System.Drawing.FontStyle.Italic;
			}

			if (value == @"\ul")
			{
				CharAttribs |= System.Drawing.FontStyle.Underline;
			}

			if (value == @"\b0")
			{
				CharAttribs &= ~System.Drawing.FontStyle.Bold;
			}

			if (value == @"\i0")
			{
				CharAttribs &= ~System.Drawing.FontStyle.Italic;
			}

			if (value == @"\ulnone")
			{
				CharAttribs &= ~System.Drawing.FontStyle.Underline;
			}
		}

		/// <summary>
		/// Records each leading group or control word, null values included, as an image parameter,
		/// and takes the first text token as the picture data.
		/// </summary>
		private Snippet ParseImage(LinkedList<RichtextBlock> Blocks)
		{
			Snippet snippet = new Snippet(SnippetTypes.IMAGE, char_attribs, "", 0);
			LinkedListNode<RichtextBlock> block = Blocks.First;

			while ((block.Value.Value == null) || ((block.Value.Value[0] == '\\')))
			{
				snippet.Parameters.Add(block.Value.Value);
				block = block.Next;
			}

			// Since the tokenizer drops newlines outside control words, hex data spread over
			// several lines arrives as one string.
			snippet.Value = block.Value.Value;

			return snippet;
		}

		/// <summary>
		/// Returns the \pnindent parameter plus one from the direct children of the group; nested
		/// groups have null values and are skipped. Example: \pnindent0 gives 1.
		/// </summary>
		private int ParseIndent(LinkedList<RichtextBlock> Blocks)
		{
			LinkedListNode<RichtextBlock> block;
			string value;
			string param;

			for (block = Blocks.First; block != null; block = block.Next)
			{
				value = block.Value.Value;
				if (string.IsNullOrEmpty(value))
				{
					continue;
				}

				if (value[0] == '\\')
				{
					value = Split(value, out param);
					if (value == @"\pnindent")
					{
						return param.StringToInt32() + 1;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Depth-first search for the first token containing HYPERLINK; a snippet found in a child
		/// is returned on the next iteration or by the final return.
		/// </summary>
		private Snippet ParseField(LinkedList<RichtextBlock> Blocks)
		{
			Snippet snippet = null;
			LinkedListNode<RichtextBlock> block = Blocks.First;

			for (block = Blocks.First; block != null; block = block.Next)
			{
				if (snippet != null)
				{
					return snippet;
				}

				if ((block.Value.Value != null) && (block.Value.Value.Contains("HYPERLINK")))
				{
					snippet = new Snippet(SnippetTypes.HYPERLINK, char_attribs, "", 0);
					// The target is the part SplitOnceRight returns for a space, with surrounding
					// double quotes trimmed.
					snippet.Value = block.Value.Value.SplitOnceRight(" ");
					snippet.Value = snippet.Value.Trim(new char[] { '\"' });

					break;
				}

				if (block.Value.SubValues.Count != 0)
				{
					snippet = ParseField(block.Value.SubValues);
				}
			}

			return snippet;
		}

		/// <summary>
		/// Partitions characters into digits and non-digits, keeping order in each: "\pnindent360"
		/// returns "\pnindent" and sets Param to "360".
		/// </summary>
		private string Split(string Text, out string Param)
		{
			int i;
			char c;
			string result = "";

			Param = "";

			for (i = 0; i < Text.Length; i++)
			{
				c = Text[i];
				if (no_text.ContainsChar(c))
				{
					Param += c.ToString();
				}
				else
				{
					result += c.ToString();
				}
			}

			return result;
		}

		private Text Richtext2Unicode(string Text)
		{
			bool end_space = false;
			int i;
			int j;
			int k;
			char chr;
			string str;
			Text result = new Text(1024 * 1024);

			for (i = 0; i < Text.Length; i++)
			{
				chr = Text[i];
				if (chr == '\\')
				{
					i++;
					chr = Text[i];
					switch (chr)
					{
					case '\'':
						i++;
						// Two hex digits are read; i ends on the second, and the loop increment
						// moves past it.
						str = Text[i] + Text[i + 1].ToString();
						chr = str.HexToChar();
						i++;
						// end_space starts false and is only ever set to true, so at most one
						// space is inserted, before the first decoded character when no space, '}'
						// or other escape came before it.
						if (!end_space)
						{		
							result.AppendChar(' ');
							end_space = true;
						}
						break;
					case 'u':
						str = "";
						// Collects up to 8 characters before a '?'; j ends as their count, or 8
						// when no '?' appears.
						for (j = 0; j < 8;j++)
						{
							if (Text[i + j + 1] == '?')
							{
								break;
							}
							str += Text[i + j + 1].ToString();
						}

						if (j > 5)
						{
							result.AppendChar('\\');
							break;
						}

						for (k = 0; k < 8; k++)
						{
							if (Text[i + k + 1] == ' ')
							{
								break;
							}
						}

						if (k < j)
						{
							result.AppendChar('\\');
							break;
						}
						try
						{
							chr = Unicode.UnicodeToChar(str, System.Globalization.NumberStyles.Integer);
							i += j + 1;
							if (!end_space)
							{
								result.AppendChar(' ');
								end_space =true;
							}
						}
						catch (Exception)
						{
						}
						break;
					default:
						result.AppendChar('\\');
						end_space = true;
						break;
					}
				}
				else
				{
					end_space = end_space || (chr == ' ') || (chr == '}');
				}
				result.AppendChar(chr);
			}

			return result;
		}
	}

	/// <summary>
	/// A group block has a null Value and its contents in SubValues; a token block has a Value.
	/// SubValues is created in both constructors, so callers can read its Count without a null
	/// check.
	/// </summary>
	public class RichtextBlock
	{
		public LinkedList<RichtextBlock> SubValues;
		public string Value;

		public RichtextBlock()
		{
			SubValues = new LinkedList<RichtextBlock>();

			Value = null;
		}

		public RichtextBlock(string Value)
		{
			SubValues = new LinkedList<RichtextBlock>();
			this.Value = Value;
		}
	}

	/// <summary>
	/// Fixed RTF fragments: header and footer group openings set \pard, font 0, \fs20 and
	/// centering, Close ends a group, PageNo is the current page number, PagesAll is a NUMPAGES
	/// field, and Stylesheets defines styles s0 and s1.
	/// </summary>
	public class Sequences
	{
		public static string Header = @"{\header
\viewkind4\uc1\pard\f0\fs20\qc
";
		public static string Footer = @"{\footer
\viewkind4\uc1\pard\f0\fs20\qc
";
		public static string Close = @"}";
		public static string PageNo = @"\chpgn ";
		public static string PagesAll = @"{\field{\*\fldinst  NUMPAGES }}";
		public static string Stylesheets = "{\\stylesheet\n{\\s0\\snext0\\fs20 Normal;}\n{\\s1\\snext0\\fs30\\outlinelevel0 Überschrift 1;}\r\n}\r\n";
	}
}
