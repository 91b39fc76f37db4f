using System;

namespace lannevik.StringExtensions
{
 /// <summary>
 /// [En] Functions to edit Strings / [De] Funktionen um Strings zu ändern.
 /// </summary>
 public static partial class Edit
 {

  /// <summary>
  /// Liefert den letzten Teil eines String nach dem angegebenen Trennzeichen.
  /// Endet der Text mit dem Trennzeichen, wird dieses zuvor entfernt.
  /// Also z.B.
  ///
  /// GetLastPart(":CN=Name,OU=Unit,OU=Adressierung1,OU=Personen,OU=Adressierung2,DC=local",",OU=") 
  /// returns
  /// Adressierung2,DC=local
  /// </summary>
  /// <param name="Text">Text that has been seperated by seperator one or more times</param>
  /// <param name="Delemiter">Seperator that ahs been used to seperate text</param>
  /// <returns></returns>
  public static string GetLastPart(string Text, string Delemiter)
  {
   // Delemiter must be non-empty. When the text is shorter than the delimiter the trailing check
   // is skipped.
   int index;
   int deCnt = Delemiter.Length;
   string Temp = Text;

   index = Temp.Length;
   // A trailing delimiter is stripped first, so "a,b," with "," gives "b".
   if (index >= deCnt && Temp.Subtext(index - deCnt) == Delemiter)
   {
    Temp = Temp.Lefttext(index - deCnt);
   }
   index = Temp.LastIndexOf(Delemiter);
   if (index >= 0)
   {
    Temp = Temp.Subtext(index + deCnt);
   }
   return Temp;
  }

  /// <summary>
  /// Returns true if the text is not null and has at least one char
  /// </summary>
  /// <param name="Text"></param>
  /// <returns></returns>
  public static bool IsNotEmpty(this string Text)
  {
   // IsNotEmpty and IsEmpty accept null and never throw.
   if (Text == null)
   {
    return false;
   }
   return Text.Length > 0;
  }

  /// <summary>
  /// Returns true if the text is null or has no chars
  /// </summary>
  /// <param name="Text"></param>
  /// <returns></returns>
  public static bool IsEmpty(this string Text)
  {
   if (Text == null)
   {
    return true;
   }
   return Text.Length == 0;
  }
 }
}
