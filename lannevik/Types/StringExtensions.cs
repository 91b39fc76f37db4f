using System;
using System.Text;
using System.Text.RegularExpressions;
using lannevik.Generics;
using System.Collections.Generic;


namespace lannevik.Types {
    public static class StringExtensions {



        /// <summary>
        /// Returns the character right after "sep=" and sets AdditionalSeperatorLine when Text
        /// starts with that marker, after any byte order mark. Otherwise it counts candidates: any
        /// tab wins, then any bar, then comma only if strictly more frequent than semicolon. So
        /// "a;b,c" gives ';' on the tie, and text with none of these also gives ';'.
        /// </summary>
        public static char ResearchDelemiter(this string Text, out bool AdditionalSeperatorLine) {

            int pos = Text.IndexOf("sep=");
            if (pos != -1 && pos == Text.Length - Text.TrimStart('\uFEFF').Length && pos + 4 < Text.Length) {// Line is first line in file.
                AdditionalSeperatorLine = true;
                return Text[pos + 4];// There we expect the Delimiter. Straight
            }
            AdditionalSeperatorLine = false;
            // Guess

            int tabdelemiter = 0;
            int semicolondelemiter = 0;
            int commadelemiter = 0;
            int bardelemiter = 0;
            pos = 0;

            while (pos < Text.Length) {
                if (Text[pos] == '\t') {
                    tabdelemiter++;
                }
                if (Text[pos] == ';') {
                    semicolondelemiter++;
                }
                if (Text[pos] == ',') {
                    commadelemiter++;
                }
                if (Text[pos] == '|') {
                    bardelemiter++;
                }
                pos++;
            }

            if (tabdelemiter > 0) {
                return '\t';
            }
            if (bardelemiter > 0) {
                return '|';
            }
            // A tie, including zero of both, falls through to the semicolon.
            if (commadelemiter > semicolondelemiter) {
                return ',';
            }
            return ';';
        }

        public static char[] SplitCharsArray = new char[] {   '\x0009',  // Tabulator
                                                           ',',       //Comma
                                                                ';',       //Semikolon
                                                                '|'        //Vertical bar
                                                            };

        public static char[] EncloseCharsArray = new char[]{ '"',       // Double quotes
                                                              '\'' ,      // Single quotes
                                                              '~'         // Tilde
                                                            };

        public static char[] CommentCharsArray = new char[] { '#',    // Hash
                                                              '\\',    // Backslash
                                                              '§'     // Section sign
                                                            };

        public static string BuildCsvLine(this string[] Parts, char SplittingChar, char EncloseChar, EncloseMode EncloseMode) {
            return BuildCsvLine(new List<string>(Parts), SplittingChar, EncloseChar, EncloseMode);
        }

        /// <summary>
        /// Joins Parts with SplittingChar. With EncloseMode.None nothing is ever enclosed. With
        /// EncloseMode.Minimal only parts holding the separator, the enclose char or a line feed
        /// are enclosed. Otherwise non-numeric, non-empty parts are enclosed as well, and with
        /// EncloseMode.All every part is. A null entry in Parts throws on part.Length.
        /// </summary>
        public static string BuildCsvLine(this List<string> Parts, char SplittingChar, char EncloseChar, EncloseMode EncloseMode) {
           
            string enclosechar = EncloseChar.ToString() ?? "";
            string doubleenclosechar = EncloseChar.ToString() + EncloseChar.ToString();

            string result = "";
            for (int i = 0; i < Parts.Count; i++) {

                string part = Parts[i];
                double dummy;
                bool isnumeric = false;
                bool isempty = part.Length == 0;
                bool mustBeEnclosed = EncloseMode == EncloseMode.All;
                if (!isempty) {
                    // Numeric means parseable as a double under the current culture, so "1,5"
                    // counts as numeric where comma is the decimal separator.
                    isnumeric = Double.TryParse(part, out dummy);
                    mustBeEnclosed = mustBeEnclosed || ( part.IndexOf(SplittingChar) != -1 );         // is Effective seperatorchar in Part
                    mustBeEnclosed = mustBeEnclosed || ( part.IndexOf(EncloseChar) != -1 );          // is Enclosechar in Part
                    mustBeEnclosed = mustBeEnclosed || ( part.IndexOf('\n') != -1 ); // is line feed in Part
                }
                // The enclosing check only enters on mustBeEnclosed or the non-numeric rule, and
                // EncloseMode.None overrides both. An empty part under All is still enclosed, as
                // "".
                if ( ( mustBeEnclosed || ( !( isnumeric || isempty ) && !( EncloseMode == EncloseMode.Minimal ) ) )
                      && !( EncloseMode == EncloseMode.None ) ) {
                    // We always want to enclose it, or can't do without
                    part = part.Replace(enclosechar, doubleenclosechar);  // double embedded enclose chars
                    part = enclosechar + part + enclosechar;
                }
                if (i != 0) {
                    result = result + SplittingChar;
                }
                result = result + part;
            }
            return result;
        }

        /// <summary>
        /// Joins the rows with RowsEnd between them and none after the last one. An empty list
        /// gives the value of an empty Text.
        /// </summary>
        public static string BuildCsvText(this List<string> Rows, string RowsEnd)
        {
            using (Text Result = new Text())
            {
                for (int j = 0; j < Rows.Count; j++)
                {
                    Result.AppendString(Rows[j]);
                    if (j < Rows.Count - 1)
                    {
                        Result.AppendString(RowsEnd);
                    }


                }
                return Result.ToString();
            }
        }

       
    
        /// <summary>
        /// True only for the characters in SplitCharsArray; the loop never exits early.
        /// </summary>
        public static bool IsValidSplitChar(this char SplitChar) {
            bool result = false;
            for (int i = 0; i < SplitCharsArray.Length; i++) {
                result = result || ( SplitCharsArray[i] == SplitChar );
            }
            return result;
        }
        public static bool IsValidEncloseChar(this char EncloseChar) {
            bool result = false;
            for (int i = 0; i < EncloseCharsArray.Length; i++) {
                result = result || ( EncloseCharsArray[i] == EncloseChar );
            }
            return result;
        }
        public static bool IsValidCommentChar(this char CommentChar) {
            bool result = false;
           for (int i = 0; i < CommentCharsArray.Length; i++) {
                result = result || ( CommentCharsArray[i] == CommentChar );
            }
            return result;
        }

        /// <summary>
        /// Splits one record starting at the first char and stops at the first unenclosed line
        /// feed, so only the first line is returned. Null or empty input gives a list with one
        /// empty string. A carriage return is dropped outside enclosures as well as inside. A line
        /// feed inside an enclosure is stored as CRLF.
        /// </summary>
        public static List<string> Dissect(this string Text, char SplittingChar, char EnclosingChar) {

            List<string> AllParts = new List<string>();
            if (IsEmpty(Text)) {
                AllParts.Add("");  // Always a single, maybe empty string 
                return AllParts;
            }

            char NextChar;
            int FPos = 0;
            bool encl = false;
            bool UnclosedEnclosingChar = false;
            StringBuilder sb = new StringBuilder(4096);
            int maj = 0;
            int min = 10000;
            while (FPos < Text.Length) {
                NextChar = Text[FPos];
                FPos++;

                // Each enclose char toggles encl and is not copied. A closing one directly
                // followed by the separator ends the part at once, and the separator is consumed
                // here.
                if (NextChar == EnclosingChar) {
                    encl = !encl;
                    if (encl) {
                        UnclosedEnclosingChar = true;

                        continue;
                    }
                    if (UnclosedEnclosingChar) {
                        if (NextChar == EnclosingChar) {
                            // A closing enclose char at the very end finishes the last part, even
                            // if it is empty.
                            if (FPos == Text.Length) {
                                AllParts.Add(sb.ToString());
                                return AllParts;
                            }

                            // A closing enclose char followed by a line break is dropped, so the break can end the record.
                            if (Text[FPos] == '\r' || Text[FPos] == '\n') {
                                UnclosedEnclosingChar = false;
                                continue;
                            }

                            if (Text[FPos] == SplittingChar) {   // The last char was a properly closing enclosingchar; encchar is end of encl.Sequence
                                AllParts.Add(sb.ToString());
                                sb.Clear();
                                FPos++;
                                UnclosedEnclosingChar = false;
                                continue;
                            }
                        }
                        UnclosedEnclosingChar = false;
                    }
                }

                if (NextChar == SplittingChar) {
                    if (encl) {
                        sb.Append(NextChar);
                    }
                    else {
                        AllParts.Add(sb.ToString());
                        sb.Clear();
                    }
                    continue;
                }

                switch (NextChar) {
                    case '\r':
                            continue;
                       
                    case '\n':
                        if (encl) {  // line break inside an enclosed part
                            sb.Append("\r\n");
                        }
                        else {
                            AllParts.Add(sb.ToString());
                            sb.Clear();                          
                            // maj and min are tracked but never read before the return.
                            maj = GenericMajorMinor.Major(AllParts.Count, maj);
                            min = GenericMajorMinor.Minor(AllParts.Count, min);
                            return AllParts;
                        }
                        continue;
                    
                    // Char 26 ends parsing. A pending part is added only if non-empty, so a
                    // trailing empty field before it is lost.
                    case (char)26:   // End of file marker
                        if (sb.Length > 0) {
                            AllParts.Add(sb.ToString());
                        }
                        return AllParts;
                }
                sb.Append(NextChar);
            }

            // A trailing separator yields a final empty part. For example, "a,b," gives three
            // parts.
            if ( ( Text[Text.Length - 1] == SplittingChar ) || ( sb.Length > 0 ) ) {
                AllParts.Add(sb.ToString());
            }
            return AllParts;
        }

        /// <summary>
        /// Splits text on CR, LF, CRLF or char 26, ignoring line breaks inside a quoted field. A
        /// quote opens a field only right after a tab, or at the start, since PrevChar begins as a
        /// tab. The field closes at a tab or a line break right after a quote. Empty lines between
        /// breaks are kept as empty entries.
        /// </summary>
        public static List<string> DissectTabbedLines(this string MultipleLines) {



            // Tabbed lines
            bool InQuotes = false;
            
            List<string> ListOfLines = new List<string>();

            int OldPos = 0;
            char ThisChar = '\0';
            char PrevChar = '\t';  // dummy
            int i = 0;
            for (i = 0; i < MultipleLines.Length; i++) {// Collect all the lines
                ThisChar = MultipleLines[i];
                if ((ThisChar == '\t' || ThisChar == '\r' || ThisChar == '\n' || ThisChar == (char)26) && PrevChar == '"') // Tab or line break after a quote ends the quoted part
                {
                    InQuotes = false;
                }

                if (ThisChar == '"' && PrevChar == '\t') // Quote after a tab starts a quoted part
                {
                    InQuotes = true;
                }

                if (!InQuotes)
                {
                    if (ThisChar == '\r' || ThisChar == '\n' || ThisChar == (char)26) {
                        string tempText = Subtext(MultipleLines, OldPos, i - OldPos);

                        ListOfLines.Add(tempText);
                        OldPos = i + 1;

                        // Treats CRLF as one break, so it does not produce an extra empty line.
                        if (ThisChar == '\r' && OldPos < MultipleLines.Length && MultipleLines[OldPos] == '\n') {
                            i++;  // Skips the LF of a CRLF
                            OldPos++;
                        }
                    }

                }
                PrevChar = ThisChar;
            }
            // Adds the last line when the text does not end with a break.
            if (OldPos < i) {
                // Line Buffer ist nicht leer.
                string tempText = Subtext(MultipleLines, OldPos, i - OldPos);
                ListOfLines.Add(tempText);
            }

            return ListOfLines;
        }

      



        /// <summary>
        /// Returns the part after the last Delemiter, ignoring one trailing Delemiter. Example:
        /// "a/b/c/" with "/" gives "c". Without any delimiter the whole text is returned. Delemiter
        /// must not be empty, otherwise the trailing check removes nothing and LastIndexOf finds a
        /// match.
        /// </summary>
        public static string GetLastPart(string Text, string Delemiter) {

            int lastdelemiterpos;
            int delemiterlen = Delemiter.Length;
            string lastpart = Text;
            // Remove a trailing delimiter
            lastdelemiterpos = lastpart.Length;
            if (lastdelemiterpos >= delemiterlen && Subtext(lastpart, lastdelemiterpos - delemiterlen) == Delemiter) {
                lastpart = Lefttext(lastpart, lastdelemiterpos - delemiterlen);  // remove the delemiter
            }

            lastdelemiterpos = lastpart.LastIndexOf(Delemiter);

            if (lastdelemiterpos >= 0) {
                lastpart = Subtext(lastpart, lastdelemiterpos + delemiterlen);
            }

            return lastpart;
        }
       



      

        public static bool IsNotEmpty( this string Text) {
            if(Text==null)
            {
                return false;
            }
 
            return (Text.Length > 0);
        }


        /// <summary>
        /// bulletproof test
        /// </summary>
        public static bool IsEmpty(this string Text) {
            if (Text == null) {
                return true;
            }

            return Text.Length == 0;
        }
       

        /// <summary>
        /// A negative Start still throws through Substring. A Len past the end is clipped to the
        /// remaining length.
        /// </summary>
        public static string Subtext(this string Text, int Start, int Len) {
            if (Text == null) {
                return "";
            }
            int Stop = Text.Length;
            if (Start >= Stop) {
                return "";
            }
            int I = Stop - Start;
            if (Len > I) {
                Len = I;
            }
            return Text.Substring(Start, Len);
        }

        public static string Subtext(this string Text, int Start) {
            if (Text == null) {
                return "";
            }
            int Stop = Text.Length;
            if (Start >= Stop) {
                return "";
            }
            return Text.Substring(Start);
        }

       
        /// <summary>
        /// Tries Delimiters in array order and splits on the first one contained in Text, so an
        /// earlier delimiter wins even if another occurs sooner. Delimiter reports the one used, or
        /// null when none match.
        /// </summary>
        public static string SplitOnce(this string Text, string[] Delimiters, bool DefaultOrder, out string Right, out string Delimiter) {

            foreach (string s in Delimiters) {
                Delimiter = s;
                if (Text.Contains(s)) {
                    return SplitOnce(Text, s, DefaultOrder, out Right);
                }
            }
            Delimiter = null;
            Right = "";
            return Text;
        }

        /// <summary>
        /// Splits at the first Delimiter. With DefaultOrder the left part is returned and the right
        /// part goes out. Otherwise the two are swapped. With no match, Text is returned and Right
        /// is "".
        /// </summary>
        public static string SplitOnce(this string Text, string Delimiter, bool DefaultOrder, out string Right) {
            Right = "";
            if (IsEmpty(Text)) {
                return Text;
            }
            int x = Text.IndexOf(Delimiter);
            if (x == -1) {
                return Text;
            }
            if (DefaultOrder) {
                Right = Subtext(Text, x + Delimiter.Length);
                return Lefttext(Text, x);
            }
            else {

                Right = Lefttext(Text, x);
                return Subtext(Text, x + Delimiter.Length);
            }
        }

        public static string SplitOnceRight(this string Text, string Delimiter) {
            return SplitOnceRight(Text, Delimiter, false, false);
        }

        /// <summary>
        /// Text after the chosen occurrence: the last one by default, the first when FromLeft. With
        /// no match it returns Text, or "" when Empty is set.
        /// </summary>
        public static string SplitOnceRight(this string Text, string Delimiter, bool FromLeft, bool Empty) {
            if (IsEmpty(Text)) {
                return Text;
            }
            int x;
            if (FromLeft) {
                x = Text.IndexOf(Delimiter);
            }
            else {
                x = Text.LastIndexOf(Delimiter);
            }
            if (x == -1) {
                if (Empty) {
                    return "";
                }
                return Text;
            }
            return Subtext(Text, x + Delimiter.Length);
        }

      

        public static string SplitOnceLeft(this string Text, string Delimiter) {
            return SplitOnceLeft(Text, Delimiter, true, false);
        }

        /// <summary>
        /// Text before the chosen occurrence: the first one by default, the last when FromLeft is
        /// false.
        /// </summary>
        public static string SplitOnceLeft(this string Text, string Delimiter, bool FromLeft, bool Empty) {
            if (IsEmpty(Text)) {
                return Text;
            }
            int x;
            if (FromLeft) {
                x = Text.IndexOf(Delimiter);
            }
            else {
                x = Text.LastIndexOf(Delimiter);
            }
            if (x == -1) {
                if (Empty) {
                    return "";
                }
                return Text;
            }
            return Lefttext(Text, x);
        }


        /// <summary>
        /// Without a match the whole text lands on the side the search started from. From the left,
        /// "abc" gives ("abc",""); from the right it gives ("","abc").
        /// </summary>
        public static ( string, string ) SplitTuple(this string Text, string Delimiter, bool FromLeft) {
            if (IsEmpty(Text)) {
                return (Text, Text);
            }
            int x;
            if (FromLeft) {
                x = Text.IndexOf(Delimiter);
                if (x == -1) {
                    return (Text,"");
                }
            }
            else {
                x = Text.LastIndexOf(Delimiter);
                if (x == -1) {
                    return ("",Text);
                }
            }

            return (Subtext(Text, 0, x), Subtext(Text, x + Delimiter.Length));
        }

        #region Char handling

        /// <summary>
        /// Index of the last uppercase character, or -1 if there is none.
        /// </summary>
        public static int LastUppercaseIndex(this string Value) {
            if (Value == null || Value.Length == 0) {
                return -1;
            }

            int i = Value.Length - 1;
            for (; i >= 0; i--) {
                if (char.IsUpper(Value[i])) {
                    break;
                }
            }

            return i;
        }

        /// <summary>
        /// How many times does a speciffied char occure.
        /// </summary>
        public static int CharCount(this string str, char chr) {
            if (str == null) {
                return 0;
            }

            if (str.Length == 0) {
                return 0;
            }

            int Count = 0;
            foreach (char x in str) {
                if (x == chr) {
                    Count++;
                }
            }

            return Count;
        }
        #endregion

        #region Substring handling

        /// <summary>
        /// Returns the trailing Len characters. If Len is not less than the length, returns Text.
        /// </summary>
        public static string Righttext(this string str, int len) {
            if ((str == null) || (len >= str.Length)) {
                return str;
            }
            return str.Subtext(str.Length - len, len);
        }

        /// <summary>
        /// Returns the leading Len characters. If Len is not less than the length, returns Text.
        /// </summary>
        public static string Lefttext(this string str, int len) {
            // Unlike Righttext, null throws here, and a negative len throws through Substring.
            if (len >= str.Length) {
                return str;
            }
            return str.Substring(0, len);
        }


        /// Formats an integer number and pads it to the left to the length of the format
        public static string PadLeftInteger(this Int32 Value, string format = "#,##0") {
            // Pads to the length of the format string itself. For example, 5 with "000" gives
            // "005", and 12345 with "0" stays "12345", longer than the format.
            return Value.ToString(format).PadLeft(format.Length);
        }

        /// Formats an integer number and pads it to the left to the length of the format
        public static string PadLeftInteger(this Int64 Value, string format = "#,##0") {
            return Value.ToString(format).PadLeft(format.Length);
        }
        public static string PadLeftInteger(this UInt64 Value, string format) {
            return Value.ToString(format).PadLeft(format.Length);
        }


        /// Returns a string consisting of Len Characters Value
        public static string PadRight(this String Value, int len) {
            // Truncates as well as pads, so the result is always exactly len characters.
            if (Value.Length <= len) {
                return Value.PadRight(len);
            }

            return Value.Substring(0, len);
        }
        #endregion

        #region String comparison functions
        /// <summary>
        /// String.Compare and String.CompareOrdinal do not handle null properly
        /// (maybe as they should). Which causes the problem that you cannot use them as
        /// compare function in data structures. Either you need to insert a custom
        /// null comparison or convert them into functions.
        /// </summary>
        public static int Compare(this string Left, string Right) {
            // Null sorts before any string. Two nulls are equal. Non-null strings use
            // culture-sensitive CompareTo.
            if (Left == null) {
                if (Right == null) {
                    return 0;
                }
                else {
                    return -1;
                }
            }
            else if (Right == null) {
                return 1;
            }
            else {
                return Left.CompareTo(Right);
            }
        }

   


        #endregion



        public static string ReplaceOneString(string Text, string SearchFor, string ReplaceWith, int StartIndex,   bool CaseSensitive) {
            int pos;
            if (CaseSensitive) {
                pos = Text.IndexOf(SearchFor, StartIndex);
            }
            else {
                pos = Text.IndexOf(SearchFor, StartIndex, StringComparison.OrdinalIgnoreCase);
            }
            if (pos < 0) {
                return Text;
            }
            // Replaces only the first match at or after StartIndex.
            return Lefttext(Text, pos) + ReplaceWith + ( Subtext(Text, pos + SearchFor.Length ) );
        }

        public static string ReplaceAllPattern(string Text, string Pattern, string ReplaceWith, bool CaseSensitive) {
            Regex rx;
            if (CaseSensitive) {
                // ExplicitCapture makes unnamed groups non-capturing, so $1 in ReplaceWith has
                // nothing to refer to. Only named groups can be referenced.
                rx = new Regex(Pattern, RegexOptions.ExplicitCapture);
            }
            else {
                rx = new Regex(Pattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
            }
            return rx.Replace(Text, ReplaceWith);
        }


        /// <summary>
        /// Keys are applied one after another in dictionary order, so a later key can match text
        /// produced by an earlier replacement.
        /// </summary>
        public static string ReplaceAllString(this string Text, Dictionary<string, string> Dict, bool CaseSensitive) {
            string Result = Text;
            foreach (string key in Dict.Keys) {
                Result = ReplaceAllString(Result, key, Dict[key], CaseSensitive);
            }
            return Result;
        }


        public static string ReplaceAllString(this string Text, string SearchFor, string ReplaceWith,   bool CaseSensitive) {
            if (Text == null) {
                return "";
            }
            string Result;
            if (CaseSensitive) {
                Result = Text.Replace(SearchFor, ReplaceWith);
            }
            else {
                Result = Text;
                int lSearch = SearchFor.Length;
                int lReplace = ReplaceWith.Length;
                if (lSearch == 0) {
                    return Result;
                }
                int pos = Result.IndexOf(SearchFor, 0, StringComparison.OrdinalIgnoreCase);
                while (pos >= 0) {
                    Result = Lefttext(Result, pos) + ReplaceWith + ( Subtext(Result, pos + lSearch) );
                    try {
                        // The next search starts right after the replacement, so a replacement
                        // containing SearchFor is never matched again. The length check ends the
                        // loop once no full match can fit.
                        if (pos + lReplace + lSearch > Result.Length) {
                            return Result;
                        }

                        // The catch covers the start index running beyond Result and ends the
                        // loop.
                        pos = Result.IndexOf(SearchFor, pos + lReplace,  StringComparison.OrdinalIgnoreCase);
                    }
                    catch (Exception) {
                        pos = -1;
                    }
                }
            }
            return Result;
        }

    }
}
