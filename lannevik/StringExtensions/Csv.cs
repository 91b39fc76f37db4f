using lannevik.Basic;
using lannevik.Transform;
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace lannevik.StringExtensions
{
	using Text = lannevik.Types.Text;
 /// <summary>
 /// Extensionclass for reading and writing CSV-files
 /// </summary>
 public static class Csv
 {
  /// <summary>
  /// Tries to derive the splitter char from a CSV Text
  /// </summary>
  /// <param name="Text">Text, containing at least multibe occurance of one of char splitters</param>
  /// <param name="AdditionalSeperatorLine">Returns <b>TRUE</b> if the first row starts with "<b>sep=</b> and the sixth charcter is the separator char.</param>
  /// <returns>The found splitter, or one of "<b>\t</b>", "<b>|</b>", "<b>,</b>", or default "<b>;</b>"</returns>
  public static char ResearchDelemiter(this string Text, out bool AdditionalSeperatorLine)
  {
   // Scans the whole text to guess the column delimiter.
   int P;
   int Tab, Dot, Comma, Strich;

   //--- Is the first line an delemiter line (used by excel excport)
   P = Text.IndexOf("sep=");
   if (P != -1 && P == Text.Length - Text.TrimStart('\uFEFF').Length && P + 4 < Text.Length)
   {
    AdditionalSeperatorLine = true;
    return (Text[P + 4]);
   }
   AdditionalSeperatorLine = false;

   Tab = 0;
   Strich = 0;
   Dot = 0;
   Comma = 0;
   P = 0;
   while (P < Text.Length)
   {
    if (Text[P] == Const.fTabulator)
     Tab += 1;
    if (Text[P] == Const.fSemicolon)
     Dot += 1;
    if (Text[P] == Const.fComma)
     Comma += 1;
    if (Text[P] == '|')
     Strich += 1;
    P += 1;
   }
   // Priority is tab, then pipe, then the majority of comma versus semicolon. A tie, including
   // none of either, yields semicolon.
   if (Tab > 0)
    return Const.fTabulator;
   else
   {
    if (Strich > 0)
     return '|';
    else
    {
     if (Comma > Dot)
      return (Const.fComma);
     else
      return (Const.fSemicolon);
    }
   }
  }


  /// <summary>
  /// Fügt alle Parts zu einem String zusammen der für ein CSV-KOMPATIBLER String
  /// </summary>
  /// <param name="Membervariables">Texte</param>
  /// <param name="SplittingChar">MOST: only  Const.fTabulator, Const.fSemicolon, Const.fDot</param>
  /// <returns></returns>
  public static string BuildCsvLine(
   this String[] Parts,
   char SplittingChar,         //MOST: only  Const.fTabulator, Const.fSemicolon, Const.fDot
   char EncloseChar,         // only Const.fDoubleQuote or fSimpleQuote
   EncloseMode EncloseMode)
  {
   // Copies the array into a list and uses the list overload, so both overloads behave the same.
   return
    new List<string>(Parts).BuildCsvLine(SplittingChar, EncloseChar, EncloseMode);
  } 


  /// <summary>
  /// Fügt alle Parts zu einem String zusammen der für ein CSV-KOMPATIBLER String
  /// </summary>
  /// <param name="Membervariables">Texte</param>
  /// <param name="SplittingChar">MOST: only  Const.fTabulator, Const.fSemicolon, Const.fDot</param>
  /// <returns></returns>
  public static string BuildCsvLine(
   this List<string> Parts,
   char SplittingChar,         //MOST: only  Const.fTabulator, Const.fSemicolon, Const.fDot
   char EncloseChar,         // only Const.fDoubleQuote or fSimpleQuote
   EncloseMode EncloseMode)
  {
   #region Vars

   //--- Speed up
   string Quote = EncloseChar + "";
   // The doubled enclose char is the escaped form used inside enclosed fields.
   string dQuote = EncloseChar + EncloseChar.ToString();

   //--- Iterator
   string Part;
   int i;

   //--- Result
   string Result;

   //--- Tech
   bool Have_Splitter;
   bool Have_IntOfHeaven;
   bool Is_Empty;

   #endregion

   Result = "";

   // Every part must be non-null, because Part.Length is read without a check.
   for (i = 0; i < Parts.Count; i++)
   {
    Part = Parts[i];

    Is_Empty = Part.Length == 0;

    //--- Is it an inteligable Value
    Have_IntOfHeaven = false;
    // In All mode every part is enclosed, even empty and numeric ones.
    Have_Splitter = (EncloseMode == EncloseMode.All);
    if (!Is_Empty)
    {
     // Numbers and empty parts stay bare in every mode except All. Other text is also enclosed
     // unless the mode is Minimal.
     Have_IntOfHeaven = Double.TryParse(Part, out _);
     Have_Splitter = Have_Splitter || (Part.IndexOf(SplittingChar) != (-1));
     Have_Splitter = Have_Splitter || (Part.IndexOf(EncloseChar) != (-1));
     Have_Splitter = Have_Splitter || (Part.IndexOf('\n') != (-1));
    }

    // None never encloses anything, even when the part contains the splitter or a line feed.
    if ((Have_Splitter ||
    (!(Have_IntOfHeaven || Is_Empty) && (EncloseMode != EncloseMode.Minimal))) &&
    (EncloseMode != EncloseMode.None))
    {
     // Enclose chars are doubled before wrapping, for example a"b becomes "a""b".
     Part = Part.Replace(Quote, dQuote);
     Part = Quote + Part + Quote;
    }

    // The splitter goes between parts only, so no splitter is written before the first part or
    // after the last.
    if (i != 0)
     Result = Result + SplittingChar;
    Result = Result + Part;
   }//For
   return (Result);
  }

  /// <summary>
  /// Builds a valid CSV string from an list
  /// </summary>
  /// <param name="Rows"></param>
  /// <param name="Delemiter_Rows">Standard is Const.fvbCrLf </param>
  /// <returns></returns>
  public static string BuildCsvText(
   this List<string> Rows,
   string RowsEnd
   )      // Standard is Const.vbCrLf
  {
   #region Vars

   //--- Iterator
   int r;

   //--- Result
   Text Result;

   #endregion

   using (Result = new Text())
   {
    for (r = 0; r < Rows.Count; r++)
    {
     Result.AppendString(Rows[r]);

     // RowsEnd goes only between rows; an empty list yields "".
     if (r < Rows.Count - 1) //--- No row end after the last row
      Result.AppendString(RowsEnd);
    }
    return (Result.ToString());
   }
  }


  /// <summary>
  /// Prüft ist das übergeben Zeichen ein SpaltenTrenner, also einer der folgenden "<b>\t , ; |</b>" 
  /// </summary>
  /// <param name="SplitChar"></param>
  /// <returns></returns>
  public static bool IsValidSplitChar(this char SplitChar)
  {
   bool Result;
   char[] Chars;

   // The accepted chars come from the SplitChars enumeration. The same pattern is used for enclose
   // and comment chars.
   Chars = Transform.Enumeration<SplitChars>.ToCharArray();
   Result = false;
   for (int i = 0; i < Chars.Length; i++)
    Result = Result || (Chars[i] == SplitChar);
   return (Result);
  }


  /// <summary>
  /// Prüft ist das übergeben Zeichen einem zulaessigen SringËini-Zeichen, also einer der folgenden "<b>' "</b> 
  /// </summary>
  /// <param name="EncloseChar"></param>
  /// <returns></returns>
  public static bool IsValidEncloseChar(this char EncloseChar)
  {
   bool Result;
   char[] Chars;

   Chars = Transform.Enumeration<EncloseChars>.ToCharArray();
   Result = false;
   for (int i = 0; i < Chars.Length; i++)
    Result = Result || (Chars[i] == EncloseChar);
   return (Result);
  }


  /// <summary>
  /// Prüft ist das übergeben Zeichen ein gültiges Kommentarepression-Zeicheln in CSV-String: d.h. einer der folgenden "<b>#</b>" 
  /// </summary>
  /// <param name="CommentChar"></param>
  /// <returns></returns>
  public static bool IsValidCommentChar(this char CommentChar)
  {
   bool Result;
   char[] Chars;

   Chars = Transform.Enumeration<CommentChars>.ToCharArray();
   Result = false;
   for (int i = 0; i < Chars.Length; i++)
    Result = Result || (Chars[i] == CommentChar);
   return (Result);
  }


  /// <summary>
  /// Parses one CSV record and stops at the first line feed outside quotes. Text after that line is
  /// ignored.
  /// </summary>
  public static List<string> Dissect(this string Text, char SplittingChar, char EnclosingChar)
  {
   #region Vars

   //--- Iterator
   char _char;
   int _pos;

   //--- Tech
   bool _inString;
   bool _secondFound;

   List<string> _result;
   StringBuilder _word;

   #endregion
   // Null or empty text yields one empty field rather than an empty list.
   if (Text.IsEmpty())
   {
    _result = new List<string>
    {
     ""
    };
    return (_result);
   }

   _pos = 0;
   _inString = false;
   _secondFound = false;

   _result = new List<string>();
   // Sized up front so that long fields do not force the builder to grow repeatedly.
   _word = new StringBuilder(131072);

   while (_pos < Text.Length) {
    _char = Text[_pos];
    _pos += 1;
    #region Char is EnclosingChar
    // Each enclose char flips the in-string state. An opening one is dropped from the field.
    if (_char == EnclosingChar) {

     //--- Wir sind in String, wenn wir die 1 den 2ten finden
     _inString = !_inString;
     if (_inString) {
      _secondFound = true;
      continue;
     }

     if (_secondFound) {

      //--- EnclosingChar ist am anfang des String, wenn wir einen String finden
      if (_char == EnclosingChar) {
       // A closing quote at the very end of the text ends the record with the current field.
       if (_pos == Text.Length) {
        _result.Add(_word.ToString());
        return (_result);
       }
       // A closing quote followed by a line break is dropped, so the break can end the record.
       if (Text[_pos] == Const.fCarriageReturn || Text[_pos] == Const.fLineFeed) {
        _secondFound = false;
        continue;
       }
       // A closing quote followed by the splitter ends the field and consumes the splitter too.
       if (Text[_pos] == SplittingChar) {
        _result.Add(_word.ToString());
        _word.Clear();
        _pos += 1;
        _secondFound = false;
        continue;
       }
      }
      _secondFound = false;
     }
    }
    #endregion
    #region Char is SplittingChar
    if (_char == SplittingChar)
    {
     if (_inString)
     {
      _word.Append(_char);
     }
     else
     {
      _result.Add(_word.ToString());
      _word.Clear();
     }
    }
    #endregion
    #region Copy, skip szenr. ENTER/LF

    //--- Test if End of row
    else
    //--- Copy until vbCrLf
     switch (_char)
     {
      // CR is always dropped. Inside quotes the LF branch writes "\r\n" instead.
      case Const.fCarriageReturn:
       {
        continue;  //--- Skip CR, we are windows hopefully.
       }
      // A line feed inside quotes becomes part of the field. Outside quotes it ends the record.
      case Const.fLineFeed:
       {
        //Workaround: decouple enter
        if (_inString)
        {
         _word.Append("\r\n");
        }
        else
        {
         _result.Add(_word.ToString());
         _word.Clear();
         return (_result);
        }
        break;
       }
      // The 0x1A end-of-file char ends parsing. A pending empty field is not added.
      case '\u001A':
       {
        if (_word.Length > 0)
         _result.Add(_word.ToString());
        return (_result);
       }
      default:
       {
        //--- Copy character
        _word.Append(_char);
        break;
       }
     }//switch
    #endregion
   }//While

   // A trailing splitter adds a final empty field, so "a;b;" gives a, b and "".
   if (Text[Text.Length - 1] == SplittingChar)
   {
    _result.Add(_word.ToString());
   }
   else
   {
    if (_word.Length > 0)
    {
       _result.Add(_word.ToString());
    }
   }
   return (_result);
  }


  /// <summary>
  /// Decode Selection from tabbed line
  /// </summary>
  /// <param name="MultipleLines"></param>
  /// <returns></returns>
  public static List<string> DissectTabbedLines(this string MultipleLines)
  {
   // Splits clipboard-style tab-separated text into lines. Breaks inside quoted cells are kept.
   bool _inQuote;
   int Start;
   char Chr, last;
   string Line;
   int _pos;
   List<string> Lines;

   Lines = new List<string>();
   Start = 0;
   Chr = Char.MinValue;
   // Starting with a tab lets a quote at the very beginning open a quoted cell.
   last = Const.fTabulator;
   _inQuote = false;

   for (_pos = 0; _pos < MultipleLines.Length; _pos++)
   {
    // Set current Char:
    Chr = MultipleLines[_pos];

    // Change quote status:
    if ((Chr == Const.fTabulator || Chr == Const.fCarriageReturn || Chr == Const.fLineFeed || Chr == '\u001A') && last == Const.fDoubleQuote) _inQuote = false;
    // A quote opens a quoted cell only at cell start, after a tab. It closes only when a tab or
    // a line break follows a quote.
    if (Chr == Const.fDoubleQuote && last == Const.fTabulator) _inQuote = true;

    // Only read non-quote contents:
    if (!_inQuote)
    {
     // Look for new-line or EOF indicators:
     if (Chr == Const.fCarriageReturn ||
      Chr == Const.fLineFeed ||
      Chr == '\u001A')
     {
      // Read rest of data from start position:
      Line = MultipleLines.Subtext(Start, _pos - Start);

      // Add to Lines array:
      Lines.Add(Line);

      // Update start point for's next read:
      Start = _pos + 1;

      // If new-line then jump over \n:
      if (Chr == Const.fCarriageReturn && Start < MultipleLines.Length && MultipleLines[Start] == Const.fLineFeed)
       // Update start point for's next read:
      {
       // CRLF counts as one break, so no empty line is added between CR and LF.
       _pos++;
       Start += 1;
      }
     }
    }
    // Save last char:
    last = Chr;
   }
   // Catch the last line:
   if (Start < _pos)
   {
    Line = MultipleLines.Subtext(Start, _pos - Start);
    Lines.Add(Line);
   }
   return (Lines);
  }
 }
}
