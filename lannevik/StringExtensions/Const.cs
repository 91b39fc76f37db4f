namespace lannevik.StringExtensions
{
 /// <summary>
 /// The separator, enclosing and line-break characters the CSV helpers test for.
 /// </summary>
 public static class Const
 {
  public const char fTabulator = '\t';
  public const char fSemicolon = ';';
  public const char fComma = ',';
  public const char fDoubleQuote = '"';
  public const char fCarriageReturn = '\r';
  public const char fLineFeed = '\n';
 }
}
