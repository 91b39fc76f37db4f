using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

namespace lannevik.StringExtensions
{

 /// <summary>
 /// Extensionclass: All type of replacer, from opposite of each other, regex, string-comparision and so on.
 /// </summary>
 public static class Replace
 {
  /// <summary>
  /// Replaces one occurence of SearchFor with Replace from the '<param>Text</param>' starting from StartIndex, wether matching case or ignoring it is decided by CaseSensitive.
  /// </summary>
  /// <param name="Text">The input string to operate on</param>
  /// <param name="SearchFor">The string pattern to replace</param>
  /// <param name="ReplaceWith">String to use as a replacement</param>
  /// <param name="StartIndex">Index at which the search starts</param>
  /// <param name="CaseSensitive">False if the search and comparisons should ignore the case</param>
  /// <returns></returns>
  public static string ReplaceOneString(string Text, string SearchFor, string ReplaceWith
                                , int StartIndex, bool CaseSensitive)
  {
   int Index;
   // The case-sensitive path uses the culture-sensitive IndexOf, the other uses ordinal
   // ignore-case.
   if (CaseSensitive)
   {
    Index = Text.IndexOf(SearchFor, StartIndex);
   }
   else
   {
    Index = Text.IndexOf(SearchFor, StartIndex, StringComparison.OrdinalIgnoreCase);
   }
   if (Index < 0)
   {
    return Text;
   }
   // Only the first match at or after StartIndex is replaced.
   return (Text.Lefttext(Index) + ReplaceWith
                                + Text.Subtext(Index + SearchFor.Length));
  }


  /// <summary>
  /// Replaces all occurences of SearchFor with ReplaceWith from the input string, wether matching case or ignoring it is decided by CaseSensitive.
  /// This function also lets you use regex to define your pattern.
  /// </summary>
  /// <param name="Text">The input string to operate on</param>
  /// <param name="Pattern">The string pattern to replace, or the regex pattern to replace</param>
  /// <param name="ReplaceWith">String to use as a replacement</param>
  /// <param name="CaseSensitive">False if the search and comparisons should ignore the case</param>
  /// <returns></returns>
  public static string ReplaceAllPattern(string Text, string Pattern, string ReplaceWith, bool CaseSensitive)
  {
   Regex Regex;

   if (CaseSensitive)
   {
    // Pattern is a regex, so literal special chars must be escaped. With ExplicitCapture only
    // named groups capture, so numbered references like $1 in ReplaceWith find no group.
    Regex = new Regex(Pattern, RegexOptions.ExplicitCapture);
   }
   else
   {
    Regex = new Regex(Pattern, RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
   }
   return (Regex.Replace(Text, ReplaceWith));
  }


  /// <summary>
  /// Replaces each occurence in Dictionary 'Dict' in the input string, wether matching case or ignoring it is decided by CaseSensitive.
  /// </summary>
  /// <param name="Text">The input string to operate on</param>
  /// <param name="Dict">Dictionary of string-string pairs. Dictionary.Key is used as SearchFor pattern for the ReplaceAllString function, and Dictionary.Value as ReplaceWith pattern.</param>
  /// <param name="CaseSensitive">False if the search and comparisons should ignore the case</param>
  /// <returns></returns>
  public static string ReplaceAllString(string Text, Dictionary<string, string> Dict, bool CaseSensitive)
  {
   string Result = Text;

   // Replacements run in the dictionary's enumeration order. Later keys also see text produced by
   // earlier ones.
   foreach (string key in Dict.Keys)
   {
    Result = ReplaceAllString(Result, key, Dict[key], CaseSensitive);
   }
   return Result;
  }


  /// <summary>
  /// Replaces all occurences of SearchFor with ReplaceWith from the input string, wether matching case or ignoring it is decided by CaseSensitive.
  /// </summary>
  /// <param name="Text">The input string to operate on</param>
  /// <param name="SearchFor">The string pattern to replace</param>
  /// <param name="ReplaceWith">String to use as a replacement</param>
  /// <param name="CaseSensitive">False if the search and comparisons should ignore the case</param>
  /// <returns></returns>
  public static string ReplaceAllString(this string Text, string SearchFor, string ReplaceWith, bool CaseSensitive)
  {
   int Index, SearchLen, ReplaceLen;
   string Result;

   if (Text == null)
   {
    return "";
   }
   if (CaseSensitive)
   {
    // The case-sensitive branch uses String.Replace. SearchFor must then be non-empty.
    Result = Text.Replace(SearchFor, ReplaceWith);
   }
   else
   {
    Result = Text;
    SearchLen = SearchFor.Length;
    ReplaceLen = ReplaceWith.Length;
    // An empty SearchFor would match again right after each insert and never end.
    if (SearchLen == 0)
    {
     return Result;
    }
    Index = Result.IndexOf(SearchFor, 0, StringComparison.OrdinalIgnoreCase);
    while (Index >= 0)
    {
     // Rebuilds the string around the match found at Index.
     Result = Result.Lefttext(Index) + ReplaceWith + Result.Subtext(Index + SearchLen);
     try
     {
      // The next search starts right after the inserted text, so a replacement containing
      // SearchFor is never matched again. It ends when too little text remains for another match.
      if (Index + ReplaceLen + SearchLen > Result.Length)
      {
       break;
      }
      Index = Result.IndexOf(SearchFor, Index + ReplaceLen, StringComparison.OrdinalIgnoreCase);
     }
     catch (Exception)
     {
      Index = -1;
     }
    }
   }
   return Result;
  }
 }
}
