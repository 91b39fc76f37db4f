namespace lannevik.StringExtensions
{
 /// <summary>
 /// [En] Functions to get Subtexts from Strings / [De] Funktionen um Teiltexts von Strings zu ermitteln.
 /// </summary>
 public static partial class Edit
 {
  //***************************************************************
  //*
  //* Copy from position
  //*
  //***************************************************************
  #region Subtext for String

  /// <summary>
  /// Cut text, if start is Empty return empty.
  /// no error messages, just Range Checking set to false!
  /// </summary>
  /// <param name="Text"></param>
  /// <param name="Start"></param>
  /// <param name="Len"></param>
  /// <returns></returns>
  public static string Subtext(this string Text, int Start, int Len)
  {
   // Null or a start past the end gives "". A length that runs over the end is clamped.
   int Line;

   if (Text == null)
   {
    //--- No input
    return "";
   }
   Line = Text.Length;
   if (Start >= Line)
   {
    return "";
   }
   Line = Line - Start;
   // The length is clamped to what remains, for example "abc" from 1 with Len 10 gives "bc".
   if (Len > Line)
   {
    Len = Line;
   }
   // A negative Start or Len is not clamped and reaches Substring as is.
   return Text.Substring(Start, Len);
  }

  /// <summary>
  /// Return right part of text from start
  /// </summary>
  /// <param name="Text"></param>
  /// <param name="Start"></param>
  /// <returns></returns>
  public static string Subtext(this string Text, int Start)
  {
   int Line;

   if (Text == null)
   {
    //--- No input
    return "";
   }
   Line = Text.Length;
   if (Start >= Line)
   {
    return "";
   }
   return Text.Substring(Start);
  }
  #endregion
 }
}
