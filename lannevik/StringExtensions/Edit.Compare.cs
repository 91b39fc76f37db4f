namespace lannevik.StringExtensions
{
 /// <summary>
 /// Some check functions
 /// </summary>
 public static partial class Edit
 {
  /// <summary>
  /// Vergleiche die zwei übergebenen Strings, null ist kleiner als jeder String
  /// </summary>
  /// <param name="Left"></param>
  /// <param name="Right"></param>
  /// <returns>&lt;0 if Left is less, 0 if equal, &gt;0 if Left is greater</returns>
  public static int Compare(this string Left, string Right)
  {
   // Null sorts before every string. Non-null values use culture-sensitive CompareTo.
   if (Left == null)
    if (Right == null)
     return 0;
    else
     return -1;
   else
    if (Right == null)
    return 1;
   else
    return Left.CompareTo(Right);
  }


  /// <summary>
  /// Count occurances of char in string
  /// </summary>
  /// <param name="str"></param>
  /// <param name="chr"></param>
  public static int CharCount(this string str, char chr)
  {
   int Result;

   // Null and empty both count as zero.
   if (str == null) { return 0; }
   if (str.Length == 0) { return 0; }

   Result = 0;
   foreach (char chr2 in str)
    if (chr2 == chr)
     Result += 1;

   return Result;
  }
 }
}
