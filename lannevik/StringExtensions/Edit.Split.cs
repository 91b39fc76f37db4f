using lannevik.Basic;

namespace lannevik.StringExtensions
{
 /// <summary>
 /// [En] Functions to split or join Strings / [De] Funktionen um Strings zu Trennen oder zu Verbinden.
 /// </summary>
 public static partial class Edit
 {
  //***************************************************************
  //*
  //* Split-Once-Extensions
  //* 
  //* Text
  //*  |param|  Position   |splitter|  
  //*  |L   R|  |     R|  |L  |L   R|  
  //*  
  //* Unterscheidungen
  //* Einfache Funktionen, Keine Trennung
  //* Split-Once-Extensions,offsets 
  //* 
  //* Text
  //*  |param|  Position   |splitter|  Start  Stop  Line-Break
  //*  |L   R|  |     R|  |L  |L   R|  |L |L  R|L   R|
  //* 
  //* 
  //***************************************************************
  #region Split-Once-Extensions

  /***************************************************************
  // SplitOnce
  // Splits a string once at the first occurence of the delimiter
  // and returns the result in two strings. Adds an empty string
  // to right if the first separator is not found.
  /// <summary>
  /// Searches for delimiter parts, devides text in left and right.
  /// </summary>
  /// <param name="Delimiters">
  /// Each delimiter the this function searches for.
  /// (if programmer doesnt knows what is in this, there happens nothing)
  /// </param>
  /// <param name="DefaultOrder">
  /// True: Text left to delimiter, delmiiter, left of delimiter right
  /// False: All text left delimiter, delimiter, right of delimiter
  /// </param>
  /// <param name="Right">
  /// Text right of delimiter
  /// </param>
  /// <param name="Delimiter">
  /// Found delimiter
  /// </param>
  /// <returns>
  /// Text left of delimiter, delimiter, right of delimiter.
  /// </returns>
  /// ***************************************************************/
  public static string SplitOnce(this string Text, string[] Delimiters, bool DefaultOrder, out string Right, out string Delimiter)
  {
   // The first delimiter in array order that occurs anywhere wins, not the earliest one in the
   // text.
   foreach (string del in Delimiters)
   {
    Delimiter = del;
    if (Text.Contains(del))
    {
     return Text.SplitOnce(del, DefaultOrder, out Right);
    }
   }
   // When no delimiter is found, Delimiter is null, Right is "", and the whole text is returned.
   Delimiter = null;
   Right = "";
   return Text;
  }

  /// <summary>
  /// Searches for delimiter parts, devides text in left and right.
  /// </summary>
  /// <param name="Delimiter">The delimiter the this function searches for</param>
  /// <param name="DefaultOrder">True: returns text left of delimiter, Right receives text right of delimiter. False: returns text right of delimiter, Right receives text left of delimiter.</param>
  /// <param name="Right">Text right of delimiter</param>
  /// <returns></returns>
  public static string SplitOnce(this string Text, string Delimiter, bool DefaultOrder, out string Right)
  {
   // Null or empty text is returned unchanged, and Right becomes "".
   if (Text.IsEmpty())
   {
    Right = "";
    return Text;
   }
   int i = Text.IndexOf(Delimiter);
   if (i == -1)
   {
    Right = "";
    return Text;
   }
   // With DefaultOrder false the sides swap: "a=b" returns "b" and Right receives "a".
   if (DefaultOrder)
   {
    Right = Text.Subtext(i + Delimiter.Length);
    return Text.Lefttext(i);
   }
   else
   {
    Right = Text.Lefttext(i);
    return Text.Subtext(i + Delimiter.Length);
   }
  }


  /// <summary>
  /// Splits a string once at the last occurence of the delimiter
  /// and returns the result to the right.
  /// </summary>
  /// <param name="Text"></param>
  /// <param name="Delimiter"></param>
  /// <returns>Text right of Delimiter or the original text on missing delimiter</returns>
  public static string SplitOnceRight(this string Text, string Delimiter)
  {
   return Text.SplitOnceRight(Delimiter, false, false);
  }


  /// <summary>
  /// Splits a string once at the first occurence of the delimiter
  /// and returns the result to the right.
  /// 
  /// if arg Empty==true then returns an empty string adds an empty string.
  /// if arg Empty==false then it returns the original text if separator isn't present.
  ///  
  /// [ 2.11.20 Refactored to overloads ]
  /// </summary>
  /// <param name="Text">Text to split</param>
  /// <param name="Delimiter">Seperator the both parts are seperated by, must present in text.</param>
  /// <param name="FromLeft">True if the delimiter is searched from left (default), False from right</param>
  /// <param name="Empty">True if result should be empty '' when delimiter not fond, False then the original text is returned</param>
  /// <returns>Text to right of Delimiter. If <b>Empty</b> is not set, and delimiter is missing, the oiginal text is returned</returns>
  public static string SplitOnceRight(this string Text, string Delimiter, bool FromLeft, bool Empty)
  {
   // Null input comes back as null, and empty input as "".
   if (Text.IsEmpty())
   {
    return Text;
   }
   int index;
   if (FromLeft)
   {
    index = Text.IndexOf(Delimiter);
   }
   else
   {
    index = Text.LastIndexOf(Delimiter);
   }
   if (index == -1)
   {
    if (Empty)
    { 
     return "";
    }
    else
    {
     return Text;
    }
   }
   // For "a/b/c" with "/", from the right this gives "c" and from the left "b/c".
   return Text.Subtext(index + Delimiter.Length);
  }



  /// <summary>
  /// Splits a string once at the first occurence of the delimiter
  /// and returns the result to the left.
  /// 
  /// If delimiter is missing, the original text is returned. 
  /// </summary>
  /// <param name="Text"></param>
  /// <param name="Delimiter"></param>
  /// <returns></returns>
  public static string SplitOnceLeft(this string Text, string Delimiter)
  {
   return Text.SplitOnceLeft(Delimiter, true, false);
  }
  
  


  /// <summary>
  /// Splits a string once at the first occurence of the delimiter
  /// and returns the result to the left.
  /// </summary>
  /// <param name="Text">Text to split</param>
  /// <param name="Delimiter">Seperator the both parts are seperated by, must present in text.</param>
  /// <param name="FromLeft">True if the delimiter is searched from left (default), False from right</param>
  /// <param name="Empty">True if result should be empty '' when delimiter not fond, False then the original text is returned</param>
  /// <returns>Text to left of Delimiter. If <b>Empty</b> is not set, and delimiter is missing, the oiginal text is returned</returns>
  public static string SplitOnceLeft(this string Text, string Delimiter, bool FromLeft, bool Empty)
  {
   if (Text.IsEmpty())
   {
    return Text;
   }
   int index;
   if (FromLeft)
   {
    index = Text.IndexOf(Delimiter);
   }
   else
   {
    index = Text.LastIndexOf(Delimiter);
   }
   if (index == -1)
   {
    if (Empty)
    { 
     return "";
    }
    else
    {
     return Text;
    }
   }
   // For "a/b/c" with "/", from the left this gives "a" and from the right "a/b".
   return Text.Lefttext(index);
  }



  // Splits a string once at the first occurence of the delimiter
  // and returns the result in two strings. Adds an empty string
  // to right if the left separator is not found.
  /// <summary>
  /// Searches for delimiter parts, devides text in left and right.
  /// </summary>
  /// <param name="Text"></param>
  /// <param name="Delimiter">The delimiter the this function searches for</param>
  /// <param name="FromLeft">True: left of delimiiter,right of delimiter and there is no delmiter. False: there is no delmiter and all text is at right.</param>
  /// <returns>Text left of delimiter, right of delimiter</returns>
  public static (string Left, string Right) SplitTuple(this string Text, string Delimiter, bool FromLeft)
  {
   // Null or empty text returns the same value on both sides.
   if (Text.IsEmpty())
   {
    return (Text, Text);
   }
   int index;

   if (FromLeft)
   {
    index = Text.IndexOf(Delimiter);
    if (index == -1)
    {
     // A missing delimiter puts the whole text on the side the search started from.
     return (Text, ""); //--- we are on left
    }
   }
   else
   { 
    index = Text.LastIndexOf(Delimiter);
    if (index == -1)
    {
     return ("", Text); 
    }
   }
   return 
    (Text.Subtext(0, index), 
     Text.Subtext(index + Delimiter.Length));
  }

  #endregion
 }
}
