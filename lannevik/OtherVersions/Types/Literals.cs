/*
 * Named char and byte constants for control characters, the quotation mark, tilde and line
 * endings. They come with small character sets for line breaks, the word delimiter, comment
 * markers and field splitting. Control characters appear both as char and as byte constants.
 */
namespace lannevik.Types
{
  public static class Literals
  {
    public const char CR = '\r';

    public const byte CR_BYTE = 13;

    public const char LF = '\n';

    public const byte LF_BYTE = 10;

    public const char EOF = (char)26;

    public const byte EOF_BYTE = 26;

    public const char TAB = '\t';

    public const byte TAB_BYTE = 9;

    public const char BLANK = '\u00a0';

    public const byte BLANK_BYTE = 32;

    public const char BACKSPACE = '\b';

    public const byte BACKSPACE_BYTE = 8;

    public const char QUOTATIONMARK = '"';

    public const char TILDE = '~';

    public const string CRLF = "\r\n";

    public const string INDENT = "  ";

    public static readonly char[] LineBreakChars = new char[2]
    {
      '\r',
      '\n'
    };

    public static readonly char[] DelimiterChars = new char[1]
    {
      ' '
    };

    public static readonly char[] CommentChars = new char[3]
    {
      '#',
      '\\',
      '§'
    };

    public static readonly char[] SplitChars = new char[3]
    {
      '\t',
      ',',
      ';'
    };
  }
}
