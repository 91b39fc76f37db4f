namespace lannevik.StringExtensions
{
 /// <summary>
 /// Some workarounds to convert and right align certain values
 /// </summary>
 public static partial class Edit
 {
  #region Pad extensions
  /// <summary>
  /// Convert and pad string value
  /// </summary>
  /// <param name="Value">Integer Value to convert</param>
  /// <param name="format">Paddingformat like 0000 or 00'/'00 (10# == 01/10</param>
  /// <returns></returns>
  public static string PadLeftInteger(this int Value, string format)
  { return Value.ToString(format).PadLeft(format.Length); }
  /// <summary>
  /// The format also sets the minimum width, for example 5 with "0000" gives "0005".
  /// </summary>
  public static string PadLeftInteger(this long Value, string format)
  { return Value.ToString(format).PadLeft(format.Length); }
  public static string PadLeftInteger(this ulong Value, string format)
  { return Value.ToString(format).PadLeft(format.Length); }


  /// <summary>
  /// Ensure that the String has exactly param.len chars, padded with spaces at the right side or cut
  /// </summary>
  /// <param name="Value"></param>
  /// <param name="len"></param>
  public static string PadRight(this string Value, int len)
  {
   // The result is exactly len chars: shorter values are padded with spaces, longer ones are cut.
   if (Value.Length <= len)
   {
    return Value.PadRight(len);
   }
   else
   {
    return Value.Substring(0, len);
   }
  }
  #endregion
 }
}
