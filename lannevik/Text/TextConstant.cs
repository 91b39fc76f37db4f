using System;

namespace lannevik.Text
{
	/// <summary>
	/// Shared control characters and the char sets used by the text helpers.
	/// </summary>
	public static class TextConstant
	{

		/// <summary>
		/// Chars for splitting the columns in CSV-like format on ASCII-decoded-stream.
		/// </summary>
		public static readonly char[] SplitChars = new char[] { TextConstant.TAB, ',', ';' };

		/// <summary>
		/// Chars for declaring a line of text as commented.
		/// </summary>
		public static readonly char[] CommentChars = new char[] { '#', '\\', '§' };

		public static readonly char[] DelimiterChars = new char[] { ' ' };

		public static readonly char[] LineBreakChars = new char[] { TextConstant.CR, TextConstant.LF };

		/// <summary>
		/// Char CarriageReturn as identified by ASCII [13=0x0D]
		/// </summary>
		public const char CR = (char)13;

		/// <summary>
		/// Byte CarriageReturn as identified by ASCII [13=0x0D]
		/// </summary>
		public const byte CR_BYTE = (byte)CR;

		/// <summary>
		/// Char Linefeed as identified by ASCII [10=0x0A]
		/// </summary>
		public const char LF = (char)10;

		/// <summary>
		/// Byte Linefeed as identified by ASCII [10=0x0A]
		/// </summary>
		public const Byte LF_BYTE = (Byte)LF;

		/// <summary>
		/// Char End-Of-File as identified by ASCII [26=0x1A]
		/// </summary>
		public const char EOF = (char)26;

		/// <summary>
		/// Byte End-Of-File as identified by ASCII [26=0x1A]
		/// </summary>
		public const Byte EOF_BYTE = (Byte)EOF;

		/// <summary>
		/// Char Tabulator as identified by ASCII [9=0x09]
		/// </summary>
		public const char TAB = (char)9;

		/// <summary>
		/// Byte Tabulator as identified by ASCII [9=0x09]
		/// </summary>
		public const byte TAB_BYTE = (byte)TAB;

		/// <summary>
		/// Char non-breaking blank as identified by ANSI Latin [160=0xA0]
		/// </summary>
		public const char BLANK = (char)160;

		/// <summary>
		/// Byte blank as identified by ASCII [32=0x20]
		/// </summary>
		public const byte BLANK_BYTE = (byte)32;

		/// <summary>
		/// Dissect puts this in for an LF found inside quotes.
		/// </summary>
		public const string CRLF = "\r\n";

		public const string INDENT = "  ";

		/// <summary>
		/// Quote char used by Dissect(string) to ignore line breaks inside quotes.
		/// </summary>
		public const char DOUBLESIGN = '"';
	}
}
