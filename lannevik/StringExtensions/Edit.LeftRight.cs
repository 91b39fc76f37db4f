namespace lannevik.StringExtensions
{
 public static partial class Edit
 {
  #region Relativ to index LEFT ⇔ RIGHT

  /// <summary>
  /// returns right len chars from text. if string is shorter than len ten entire string is returned.
  /// </summary>
  /// <param name="str"></param>
  /// <param name="len"></param>
  public static string Righttext(this string str, int len)
  {
   // Null comes back as null. A len of at least the length returns the whole string.
   if (str == null || len >= str.Length)
   {
    return str;
   }
   return Subtext(str, str.Length - len, len);
  }

  /// <summary>
  /// Retuns left len chars from string, if string is shorter than len, then the entire string is returned.
  /// </summary>
  /// <param name="str"></param>
  /// <param name="len"></param>
  public static string Lefttext(this string str, int len)
  {
   // str must not be null, because its Length is read directly.
   if (len >= str.Length)
   {
    return str;
   }
   return str.Substring(0, len);
  }
  #endregion
 }
}
