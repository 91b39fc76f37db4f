using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using lannevik.Generics;
using lannevik.Transform;

namespace lannevik.Types
{
    /// <summary>
    /// The debugger shows a shortened text for long contents, and DebuggerDisplay builds it.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay(),nq}")]
    [TypeConverter(typeof(TextConverter))]
    public class Text : IDisposable, IEnumerable, IComparable
    {
        /// <summary>
        /// Backing buffer. Only the range [offset, offset + length) is content, and the chars
        /// outside it are leftovers and must never be read as text.
        /// </summary>
        protected internal char[] text;
        private const int granulation = 1024;
        private const int blocks = 8;
        private const int offset_blocks = 1;
        /// <summary>
        /// Shared pool of char buffers. Every buffer taken with Pop should return through Push once
        /// the instance drops it. Otherwise the pool loses that buffer.
        /// </summary>
        private static BufferCache<char> cached = new BufferCache<char>(20);
        /// <summary>
        /// One and a half blocks. DetermineSize adds this before dividing, so every buffer gets
        /// some spare room after the requested size.
        /// </summary>
        private static int determining_granulation = granulation + (granulation / 2);
        /// <summary>
        /// Content starts one block into the buffer, so Prepend can write into this headroom
        /// without reallocating as long as the prepended length fits.
        /// </summary>
        private int offset = offset_blocks * granulation;
        private int length = 0;
        private bool disposed = false;

        #region TEXT - SPECIAL FUNCTIONS
        /// <summary>
        /// Collects the run of letters around Start in the chosen directions.
        /// </summary>
        public Text GetWord(int Start, Direction Direction = Direction.Both, int Length = int.MaxValue, bool IncludeStart = true)
        {
            return GetWord(this, Start, Direction, Length, IncludeStart);
        }
        public static Text GetWord(Text Text, int Start, Direction Direction = Direction.Both, int Length = int.MaxValue, bool IncludeStart = true)
        {
            int i;
            int max;
            Text tx;

            // The char at Start is kept as given, even if it is not a letter.
            if (IncludeStart) tx = new Text(Text[Start]);
            else tx = new Text();

            if ((Direction & Direction.ToRight) != 0)
            {
                max = Text.Length;
                // Length caps the absolute end index, not the char count to the right. For
                // example, Start 5 with Length 8 scans indices 6 and 7.
                if (max > Length) max = Length;

                for (i = Start + 1; i < max; i++)
                {
                    if (!char.IsLetter(Text[i])) break;
                    tx.Append(Text[i]);
                }
            }
            if ((Direction & Direction.ToLeft) != 0)
            {
                max = 0;
                // To the left, Length counts chars back from Start. For example, Start 10 with
                // Length 3 scans indices 9, 8 and 7.
                if (max < Start - Length) max = Start - Length;
                if (max < 0) max = 0;

                for (i = Start - 1; i >= max; i--)
                {
                    if (!char.IsLetter(Text[i])) break;
                    tx.Prepend(Text[i]);
                }
            }

            // When nothing is collected, a one-char text holding '\0' is returned rather than an
            // empty one.
            if (tx.length == 0) return new Text('\0');
            return tx;
        }
        #endregion

        #region TEXT - REPLACE FUNCTIONS
        /// <summary>
        /// Replaces the context in text with regular expressions 
        /// </summary>		
        public Text ReplaceRegular(string Match, string Replace)
        {
            var Regex = new Regex(Match, RegexOptions.Multiline);
            return ReplaceRegular(Regex, Replace);
        }

        /// <summary>
        /// Replaces the context in text with regular expressions 
        /// </summary>
        /// <param name="Regex">A regular expression</param>
        /// <returns>$N is replaced by group N</returns>
        public Text ReplaceRegular(Regex Regex, string Replace)
        {
            int idx = 0;
            var tx = new Text(length);

            // Matches are taken from the whole text up front, so building the result in a separate
            // Text cannot affect them.
            foreach (Match x in TransformCollection.CollectionToList<Match>(Regex.Matches(this)))
            {
                if (!x.Success) continue;

                SubtextFrom(idx, x.Index);
                tx.Append(SubtextFrom(idx, x.Index));
                // Result expands $N and other substitution tokens of Replace against this match.
                var matchedText = x.Result(Replace);
                tx.Append(matchedText);
                // The next copied gap starts right after this match.
                idx = x.Index + x.Length;
            }
            // Copies the tail after the last match, or the whole text when there was no match.
            tx.Append(Subtext(idx));

            return tx;
        }

        #endregion

        #region TEXT - COUNT FUNCTIONS
        /// <summary>Counts how many times a Text (Text) occurs in a Text</summary>
        public int Count(Text Text)
        {
            bool eq;
            char c;
            int i;
            int j;
            int end;
            int count = 0;
            
            // An empty search text counts as zero occurrences, which keeps the loop below from
            // reading a first char that is not there.
            if (Text.IsEmpty()) return 0;

            if (length == 0) return 0;
            if (Text.length > length) return 0;

            c = Text.text[Text.offset];
            i = 0;
            // end is the last start index where the whole search text still fits.
            end = length - Text.length;

            do
            {
                if (text[offset + i] == c)
                {
                    eq = true;

                    for (j = 0; j < Text.length; j++)
                    {
                        eq = eq && (text[offset + i + j] == Text.text[Text.offset + j]);
                    }

                    if (eq)
                    {
                        count++;
                        // After a hit the scan skips the whole match, so occurrences are counted
                        // without overlap. For example, "aa" occurs once in "aaa".
                        i += Text.length;
                    }
                    else i++;
                }
                else i++;
            }
            while (i <= end);

            return count;
        }
        #endregion

        #region TEXT - APPEND FUNCTIONS
        /// <summary>
        /// Writes without any bounds or capacity check. Callers must call ResizeAdd first, or must
        /// size the buffer in the constructor, to hold offset + length + Length chars.
        /// </summary>
        private void AppendRaw(char[] Text, int SourceIndex, int Length)
        {
            Array.Copy(Text, SourceIndex, this.text, offset + length, Length);
            this.length += Length;
        }

        /// <summary>Appends an object flexibly to the end of the Text text</summary>		
        public Text Append(params object[] Text)
        {
            // A null array adds nothing and returns this instance.
            if (Text == null) return this;

            Type type;
            foreach (object item in Text)
            {
                if (item == null) continue;

                // Items that fail to convert or append are skipped silently, and the rest are
                // still appended.
                try
                {
                    type = item.GetType();
                    if (type == typeof(Text)) AppendText(item as Text);
                    else if (type == typeof(string)) AppendString(item as string);
                    else if (type == typeof(char[])) AppendChars(item as char[]);
                    else if (type == typeof(char)) AppendChar((char)item);
                    else AppendString(item.ToString());
                }
                catch (Exception)
                {
                }
            }

            return this;
        }

        /// <summary>Appends chars to the end of the Text text</summary>		
        public Text AppendChar(params char[] Char)
        {
            ResizeAdd(Char.Length);

            foreach (char c in Char)
            {
                this.text[this.length + this.offset] = c;
                this.length++;
            }

            return this;
        }

        /// <summary>Appends chars to the end of the Text text</summary>		
        public Text AppendChars(params char[] Chars)
        {
            ResizeAdd(Chars.Length);
            AppendRaw(Chars, 0, Chars.Length);
            return this;
        }

        /// <summary>Appends chars to the end of the Text text</summary>		
        public Text AppendChar(char[] Chars, int SourceIndex, int Length)
        {
            ResizeAdd(Length);
            AppendRaw(Chars, SourceIndex, Length);
            return this;
        }

        /// <summary>Appends texts to the end of the Text text</summary>		
        public Text AppendText(params Text[] Text)
        {
            foreach (var tx in Text) AppendText(tx);
            return this;
        }

        /// <summary>Appends a text to the end the Text text</summary>		
        public Text AppendText(Text Text)
        {
            if (Text.IsEmpty()) return this;

            ResizeAdd(Text.length);
            AppendRaw(Text.text, Text.offset, Text.length);
            return this;
        }
        /// <summary>Appends a text part to the end the Text text starting at Start</summary>		
        public Text AppendText(Text Text, int Start)
        {
            // A Start at or past the source length appends nothing.
            if (Start >= Text.length) return this;

            ResizeAdd(Text.length - Start);
            AppendRaw(Text.text, Text.offset + Start, Text.Length - Start);
            return this;
        }
        /// <summary>Appends a text part to the end the Text text starting at Start and length Length</summary>		
        public Text AppendText(Text Text, int Start, int Length)
        {
            if (Start >= Text.length || Length <= 0) return this;
            // Length is clamped to the chars the source has after Start.
            if (Start + Length > Text.length) Length = Text.length - Start;
            if (Length <= 0) return this;

            ResizeAdd(Length);
            AppendRaw(Text.text, Text.offset + Start, Length);
            return this;
        }

        /// <summary>Appends texts to the end the Text text</summary>		
        public Text AppendText(bool Trim, params Text[] Text)
        {
            int start;
            int end;

            foreach (var item in Text)
            {
                if (item.IsNull()) continue;
                if (item.length == 0) continue;

                if (Trim)
                {
                    // Each item is trimmed of spaces, commas, semicolons and tabs before it is
                    // appended. GetTrimEndLength returns the index just past the last kept char,
                    // so end - start is the kept length.
                    start = item.GetTrimStartLength(new char[] { ' ', ',', ';', '\t' });
                    end = item.GetTrimEndLength(new char[] { ' ', ',', ';', '\t' });

                    if (end - start >= 0)
                    {
                        ResizeAdd(end - start);
                        AppendRaw(item.text, item.offset + start, end - start);
                    }
                }
                else
                {
                    ResizeAdd(item.Length);
                    AppendRaw(item.text, item.offset, item.length);
                }
            }
            return this;
        }

        public Text AppendText(string Delemiter, bool Trim, params Text[] Text)
        {
            // The first item gets no delimiter in front, and every later one does, including items
            // that trim to nothing.
            var first = false;
            foreach (Text item in Text)
            {
                if (first) AppendString(Delemiter);
                first = true;
                AppendText(Trim, item);
            }
            return this;
        }
        /// <summary>Appends one or more strings to the end the Text text</summary>		
        public Text AppendString(string Text)
        {
            // Null or empty strings append nothing.
            if (Text.IsNotEmpty()) AppendChars(Text.ToCharArray());
            return this;
        }

        /// <summary>Appends one or more strings to the end the Text text</summary>		
        public Text AppendString(params string[] Text)
        {
            foreach (string item in Text)
            {
                if (item != null) AppendChars(item.ToCharArray());
            }
            return this;
        }
        #endregion

        #region TEXT - OPERATORS
        public override int GetHashCode()
        {
            // The hash covers only the content window, not the whole buffer.
            return Crypt.Hashes.GetHashCode(this.text, offset, length);
        }
        public override bool Equals(object Right)
        {
            Text Left = this;
            if (Right == null) return false;
            // The right side goes through TypeDispatcher first, so a string, char array or char
            // with the same chars compares equal.
            return Left.CompareTo(TypeDispatcher(Right)) == 0;
        }
        public static bool operator ==(Text Left, Text Right)
        {
            // Null and empty texts compare equal to each other under ==, so null == "" is true.
            if (Left.IsEmpty()) return Right.IsEmpty();
            return Left.CompareTo(Right) == 0;
        }

        public static bool operator !=(Text Left, Text Right)
        {
            if (Left.IsEmpty()) return Right.IsNotEmpty();
            return Left.CompareTo(Right) != 0;
        }


        /// <summary>
        /// Compairs on text with another
        /// </summary>
        /// <param name="Right">Right text</param>
        /// <param name="Len">Length of the compairsion, min length (Under the length is whitespace ' ')</param>
        /// <returns>result Left - Right</returns>
        public int Compare(int LeftStart, Text Right, int RightStart, int Len, bool CaseSensitive = true)
        {
            return Compare(this, LeftStart, Right, RightStart, Len, CaseSensitive);
        }

        private static int CompareCaseSensitive(Text Left, int LeftStart, Text Right, int RightStart, int Len)
        {
            int val = 0;
            int i;
            int pl = Left.offset + LeftStart;
            int lstart = LeftStart;
            int pr = Right.offset + RightStart;
            int rstart = RightStart;

            for (i = 0; i < Len; i++)
            {
                // The loop ends with 0 once both sides run out together. Running out first on the
                // left gives -1.
                if (lstart == Left.length && rstart == Right.length) return 0;
                if (lstart >= Left.length && rstart >= Right.length) return 0;
                if (lstart >= Left.length && rstart < Right.length) return -1;
                if (rstart >= Right.text.Length && lstart < Left.length) return 1;
                // A difference returns the raw char difference, not only -1 or 1.
                val = Left.text[pl] - Right.text[pr];
                if (val != 0) return val;
                pl++; lstart++;
                pr++; rstart++;
            }
            return val;
        }
        /// <summary>
        /// Compairs on text with another
        /// </summary>
        /// <param name="Right">Right text</param>
        /// <param name="Len">Length of the compairsion, min length (Under the length is whitespace ' ')</param>
        /// <returns>result Left - Right</returns>
        public static int Compare(Text Left, int LeftStart, Text Right, int RightStart, int Len, bool CaseSensitive = true)
        {
            // A null right side sorts the left after it.
            if (Right.IsNull()) return 1;

            if (CaseSensitive) return CompareCaseSensitive(Left, LeftStart, Right, RightStart, Len);

            int val = 0;
            int i;
            int pl = Left.offset + LeftStart;
            int lstart = LeftStart;
            int pr = Right.offset + RightStart;
            int rstart = RightStart;

            for (i = 0; i < Len; i++)
            {
                if (lstart == Left.length && rstart == Right.length) return 0;
                if (lstart >= Left.length && rstart >= Right.length) return 0;
                if (lstart >= Left.length && rstart < Right.length) return -1;
                if (rstart >= Right.text.Length && lstart < Left.length) return 1;
                // The case-insensitive branch compares invariant lower-case forms.
                val = char.ToLowerInvariant(Left.text[pl]) - char.ToLowerInvariant(Right.text[pr]);
                if (val != 0) return val;
                pl++; lstart++;
                pr++; rstart++;
            }
            return val;
        }
        /// <summary>
        /// Compares the two text
        /// returns  0 if both strings are equals
        /// returns -1 if the left text shorter than the right text
        /// returns +1 if the left text is longer than the right text
        /// </summary>
        /// <returns>result Left - Right</returns>
        public int CompareTo(int LeftStart, Text Text)
        {
            // A null argument sorts this text after it.
            if (Text.IsNull()) return 1;

            // Compares over the longer of the two lengths, so a text that is a prefix of the other
            // is not equal to it.
            int len = GenericMajorMinor.Major(Text.length, length - LeftStart);
            return Compare(this, LeftStart, Text, 0, len);
        }

        /// <summary>
        /// Compares the two text
        /// returns  0 if both strings are equals
        /// returns -1 if the left text shorter than the right text
        /// returns +1 if the left text is longer than the right text
        /// </summary>
        /// <returns>result Left - Right</returns>
		public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            return CompareTo(obj as Text);
        }
        /// <summary>
        /// Compares the two text
        /// returns  0 if both strings are equals
        /// returns -1 if the left text shorter than the right text
        /// returns +1 if the left text is longer than the right text
        /// </summary>
        /// <returns>result Left - Right</returns>
        public int CompareTo(Text Text)
        {
            return CompareTo(0, Text);
        }

        /// <summary>
        /// Compares the two texts, if one text have more letters the comparisosion will finish with the first text wich encountered an end.
        /// </summary>
        /// <returns>result Left - Right</returns>
        public int Compare(object Text)
        {
            return Compare(this, Text);
        }

        /// <summary>
        /// Compares the two texts, if one text have more letters the comparisosion will finish with the first text wich encountered an end.
        /// </summary>
        /// <returns>result Left - Right</returns>
        public static int Compare(object Left, object Right)
        {
            Text LeftText = TypeDispatcher(Left);
            Text RightText = TypeDispatcher(Right);
            // Both sides are normalized by TypeDispatcher, so mixed types such as string and Text
            // can be compared.
            return Compare(LeftText, 0, RightText, 0, GenericMajorMinor.Major(LeftText.length, RightText.length));
        }

        /// <summary>
        /// Compairs on text with another
        /// </summary>
        /// <param name="Right">Right text</param>
        /// <param name="Len">Length of the compairsion, min length (Under the length is whitespace ' ')</param>
        /// <returns>result Left - Right</returns>
        public int CompareCaseInsensitive(int LeftStart, Text Right, int RightStart, int Len)
        {
            return CompareCaseInsensitive(this, LeftStart, Right, RightStart, Len);
        }

        /// <summary>
        /// Compairs on text with another
        /// </summary>
        /// <param name="Right">Right text</param>
        /// <param name="Len">Length of the compairsion, min length (Under the length is whitespace ' ')</param>
        /// <returns>result Left - Right</returns>
        public static int CompareCaseInsensitive(Text Left, int LeftStart, Text Right, int RightStart, int Len)
        {
            if (Right.IsNull()) return 1;

            char lc, rc;
            int val = 0, i;
            int pl = Left.offset + LeftStart;
            int lstart = LeftStart;
            int pr = Right.offset + RightStart;
            int rstart = RightStart;

            //
            // Check
            //
            for (i = 0; i < Len; i++)
            {
                if (lstart == Left.length && rstart == Right.length) return 0;
                if (lstart >= Left.length && rstart >= Right.length) return 0;
                if (lstart >= Left.length && rstart < Right.length) return -1;
                //
                //  Right text ends and Left text continues
                if (rstart >= Right.text.Length && lstart < Left.length) return 1;
                //
                lc = Left.text[pl];
                rc = Right.text[pr];
                val = lc - rc;
                if (val != 0)
                {
                    val = char.ToLower(lc) - char.ToLower(rc);
                    if (val != 0) return val;
                }
                //
                pl++; lstart++;
                pr++; rstart++;
            }

            return val;
        }

        /// <summary>
        /// Compares the two text
        /// returns  0 if both strings are equals
        /// returns -1 if the left text shorter than the right text
        /// returns +1 if the left text is longer than the right text
        /// </summary>
        /// <returns>result Left - Right</returns>
        public int CompareToCaseInsensitive(Text Text)
        {
            return CompareToCaseInsensitive(0, Text);
        }
        /// <summary>
        /// Compares the two text
        /// returns  0 if both strings are equals
        /// returns -1 if the left text shorter than the right text
        /// returns +1 if the left text is longer than the right text
        /// </summary>
        /// <returns>result Left - Right</returns>
        public int CompareCaseInsensitive(object Text)
        {
            return CompareCaseInsensitive(this, Text);
        }

        /// <summary>
        /// Compairs on text with another
        /// </summary>
        /// <returns>result Left - Right</returns>
        public int CompareToCaseInsensitive(int LeftStart, Text Text)
        {
            if (Text.IsNull()) return 1;

            int len = GenericMajorMinor.Major(Text.length, length - LeftStart);
            return CompareCaseInsensitive(this, LeftStart, Text, 0, len);
        }
        /// <summary>
        /// Compares the two texts, if one text have more letters the comparisosion will finish with the first text wich encountered an end.
        /// </summary>
        /// <returns>result Left - Right</returns>
        public static int CompareCaseInsensitive(object Left, object Right)
        {
            Text LeftText = TypeDispatcher(Left);
            Text RightText = TypeDispatcher(Right);
            return CompareCaseInsensitive(LeftText, 0, RightText, 0, GenericMajorMinor.Major(LeftText.length, RightText.length));
        }

        /// <summary>
        /// Concats all obejects to the one text
        /// </summary>
        /// <param name="Delemiter">Delemiter string</param>
        /// <param name="Text">data colllection</param>
        /// <returns>Text (self)</returns>
        public Text Concat(string Delemiter, params object[] Text)
        {
            return Concat(Delemiter, false, false, false, Text);
        }

        /// <summary>
        /// Concats all obejects to the one text
        /// </summary>
        /// <param name="Delemiter">Delemiter string</param>
        /// <param name="Text">data colllection</param>
        /// <returns>Text (self)</returns>
        public Text Concat(string Delemiter, bool Trim, bool SuppressFirstDelemiter, bool SuppressEmpty, params object[] Text)
        {
            Text txt;
            // Unless the first delimiter is suppressed, a delimiter goes in front of each item
            // whenever this text already has content.
            bool prepend = !SuppressFirstDelemiter;

            foreach (object x in Text)
            {
                if (x == null) continue;
                txt = TypeDispatcher(x);
                // Trim changes the dispatched item in place. When the item is a Text, that is the
                // caller's instance.
                if (Trim) txt.Trim();

                if ((prepend) && (length != 0))
                {
                    // With SuppressEmpty, an empty item after existing content is skipped together
                    // with its delimiter.
                    if (SuppressEmpty && txt.length == 0) continue;
                    AppendString(Delemiter);
                }

                try
                {
                    AppendText(txt);
                    prepend = true;
                }
                catch (Exception) { }

            }
            return this;
        }

        /// <summary>
        /// Concats all pairs which appear in the collection
        /// Example: in the collection "Name", "Value". "Name" will be added only if "Value is not null
        /// </summary>
        /// <param name="Text">data collection</param>
        /// <returns>Text (self)</returns>
        public Text ConcatPairsIf(bool Trim, params object[] Text)
        {
            return ConcatPairsIf(null, Trim, Text);
        }

        /// <summary>
        /// Concats Texts currently ConcatPairsNotNull<T>
        /// </summary>
        /// <param name="Text">data colllection</param>
        /// <returns>Text (self)</returns>
        public Text ConcatPairsIf(string Delemiter, bool Trim, params object[] Text)
        {
            // The first delimiter is suppressed only when this text is still empty.
            return ConcatPairsIf(Delemiter, length == 0, Trim, Text);
        }

        /// <summary>
        /// Concats Texts currently ConcatPairsNotNull<T>
        /// </summary>
        /// <param name="Text">data colllection</param>
        /// <returns>Text (self)</returns>
        public Text ConcatPairsIf(string Delemiter, bool SuppressFirstDelemiter, bool Trim, params object[] Text)
        {
            // Arguments must come as name/value pairs.
            if (Text.Length % 2 != 0) throw new Exception("Incorrect number of parameters");

            for (int i = 0; i < Text.Length; i += 2)
            {
                // A pair with a null value adds nothing, neither the delimiter nor the name.
                if (Text[i + 1] != null)
                {
                    try
                    {
                        if (!SuppressFirstDelemiter) AppendString(Delemiter);
                        Append(Text[i]);

                        AppendText(Trim, TypeDispatcher(Text[i + 1]));
                        // After the first appended pair, every later pair gets a delimiter.
                        SuppressFirstDelemiter = false;
                    }
                    catch (Exception) { }
                }
            }

            return this;
        }
        #endregion

        #region TEXT - CONTAINS FUNCTIONS
        public bool ContainsText(bool CaseSensitive, object Item)
        {
            return IndexOf(TypeDispatcher(Item), 0, CaseSensitive) >= 0;
        }
        /// <summary>Checks if a text is a sub-text of the Text text</summary>
        /// <returns>True if the SearchText is a sub-text</returns>		
        public bool Contains(object Item)
        {
            return IndexOf(TypeDispatcher(Item)) >= 0;
        }

        /// <summary>
        /// How many text inside a text
        /// </summary>
		public int ContainingsText(object Item)
        {
            int start = 0;
            int result = 0;
            Text Text = TypeDispatcher(Item);
            while ((start = IndexOf(Text, start)) >= 0)
            {
                // After a hit, the search resumes past the match, so overlapping occurrences are
                // not counted.
                start += Text.Length;
                result++;
            }
            return result;
        }

        public bool ContainsOne(bool CaseSensitive, params object[] CompareItems)
        {
            foreach (var txt in CompareItems)
            {
                if (ContainsText(CaseSensitive, txt)) return true;
            }
            return false;
        }

        public bool ContainsAll(bool CaseSensitive, params object[] CompareItems)
        {
            foreach (var txt in CompareItems)
            {
                if (!ContainsText(CaseSensitive, txt)) return false;
            }
            return true;
        }

        public static bool ContainsAll(List<Text> Text, List<Text> CompareItems, bool CaseSensitive)
        {
            bool val;
            var _CompareItems = new List<Text>();
            var _Text = new List<Text>();
            int i;
            Text item;

            if (!CaseSensitive)
            {
                // For a case-insensitive check, both lists are filled with lower-cased copies;
                // ToLower works in place, so the caller's texts are copied first.
                for (i = 0; i < CompareItems.Count; i++) _CompareItems.Add(new Text(CompareItems[i]).ToLower());
                for (i = 0; i < Text.Count; i++) _Text.Add(new Text(Text[i]).ToLower());
            }
            else
            {
                for (i = 0; i < CompareItems.Count; i++) _CompareItems.Add(CompareItems[i]);
                for (i = 0; i < Text.Count; i++) _Text.Add(Text[i]);
            }

            for (i = 0; i < CompareItems.Count; i++)
            {
                item = _CompareItems[i];
                val = false;

                foreach (var _item in _Text)
                {
                    val = val || _item.Contains(item);
                    if (val) break;
                }

                if (!val) return false;
            }
            return true;
        }

        /// <summary>Checks if a one character is a subcharacter of the text</summary>
        /// <param name="Ch">Search Character</param>
        /// <returns>True if any character is a subcharacter</returns>		
        public bool ContainsChar(char Ch)
        {
            return (IndexOfChar(0, 0, Order.Forward, Ch) != -1);
        }
        /// <summary>Checks if a character is a subcharacter of the text</summary>
        /// <returns>True if any character is a subcharacter</returns>		
        public bool ContainsOneChar(bool CaseSensitive, params char[] SearchFor)
        {
            if (CaseSensitive)
            {
                foreach (var ch in SearchFor)
                {
                    if (ContainsChar(ch)) return true;
                }
                return false;
            }
            else
            {
                // Lower-cases a clone once, so this text keeps its case.
                Text txt = Clone().ToLower();
                foreach (var ch in SearchFor)
                {
                    if (txt.ContainsChar(char.ToLower(ch))) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks if a Text starts with a Text (Sample)
        /// </summary>
        public bool StartsWith(Text Sample, bool CaseSensitive = true)
        {
            // A sample longer than this text can never be a prefix or suffix.
            if (length - Sample.length < 0) return false;
            if (CaseSensitive) return Compare(0, Sample, 0, Sample.length) == 0;
            return Compare(0, Sample, 0, Sample.length, false) == 0;
        }
        /// <summary>
        /// Checks if a text starts with a text
        /// </summary>
        public bool StartsWith(object Text)
        {
            Text CompareTo = TypeDispatcher(Text);
            return Compare(0, CompareTo, 0, CompareTo.length) == 0;
        }

        /// <summary>
        /// Checks if a Text ends with a Text (Sample)
        /// </summary>
        public bool EndsWith(Text Sample, bool CaseSensitive = true)
        {
            if (length - Sample.length < 0) return false;
            // The comparison starts at the position where the suffix would begin. For example,
            // length 10 and a sample of 3 compare from index 7.
            if (CaseSensitive) return Compare(length - Sample.length, Sample, 0, Sample.length) == 0;
            return Compare(length - Sample.length, Sample, 0, Sample.length, false) == 0;
        }



        #endregion

        #region TEXT TYPE CONVERSION
        public static implicit operator Text(string Text)
        {
            return new Text(Text);
        }
        public static implicit operator string(Text Text)
        {
            // Null and empty texts both convert to "".
            if (Text.IsEmpty()) return "";
            return Text.ToString();
        }
        public static implicit operator char[](Text Text)
        {
            if (Text.IsEmpty()) return new char[0];
            return Text.ToCharArray();
        }

        public static Text[] ArrayToArray(string[] Strings)
        {
            var txts = new Text[Strings.Length];
            for (int i = 0; i < Strings.Length; i++) txts[i] = new Text(Strings[i]);
            return txts;
        }
        #endregion

        #region TEXT - TO DIFFERENT TYPES
        /// <summary>
        /// Converts the current object to a char array
        /// </summary>
        public char[] ToCharArray()
        {
            var chrs = new char[length];
            Array.Copy(text, offset, chrs, 0, length);
            return chrs;
        }
        /// <summary>
        /// Converts an object to a Text type
        /// </summary>
        /// <param name="Item">Object to convert</param>
        /// <returns>Text</returns>
        public static Text TypeDispatcher(object Item)
        {
            // Null becomes a new empty text, and a Text argument is returned as the same instance,
            // not a copy.
            if (Item == null) return new Text();

            char[] NewText;
            Type ItemType = Item.GetType();

            if (ItemType == typeof(Text)) return Item as Text;

            if (ItemType == typeof(string)) NewText = (Item as string).ToCharArray();
            else if (ItemType == typeof(char[])) NewText = Item as char[];
            else if (ItemType == typeof(char))
            {
                NewText = new char[1];
                NewText[0] = (char)Item;
            }
            else
            {
                string tmp = Item.ToString();
                if (tmp.Length == 0) return new Text();
                NewText = tmp.ToCharArray();
            }

            // The new text is sized for the converted chars, so the raw append needs no resize.
            Text tx = new Text(NewText.Length);
            tx.AppendRaw(NewText, 0, NewText.Length);

            return tx;
        }
        #endregion

        #region TEXT - OBJECT OVERRIDES
        /// <summary>
        /// Creates an empty text
        /// </summary>
        public Text() { text = cached.Pop(DetermineSize(0)); }
        /// <summary>
        /// Creates an emtpy text with a size
        /// </summary>
        /// <param name="BufferSize">Buffer Size in chars</param>
        public Text(int BufferSize) { if (BufferSize >= 0) text = cached.Pop(DetermineSize(BufferSize)); }
        /// <summary>
        /// Creates a text filled with characters of a selected character.
        /// </summary>
        /// <param name="Count">Count</param>
        /// <param name="FillChar">Fill character</param>
        public Text(int Count, char FillChar) { if (Count >= 0) text = cached.Pop(DetermineSize(Count)); Fill(Count, FillChar); }
        /// <summary>
        /// Creates a text filled with a character
        /// </summary>
        /// <param name="Char">Character</param>
        public Text(char Char)
        {
            text = cached.Pop(DetermineSize(1));
            text[offset] = Char;
            length = 1;
        }
        public Text(char[] Text)
        {
            if (Text == null)
            {
                text = cached.Pop(DetermineSize(0));
                return;
            }

            text = cached.Pop(DetermineSize(Text.Length));
            AppendChars(Text);
        }
        /// <summary>
        /// Creates a clone of another text
        /// </summary>
        /// <param name="Text">Text to clone</param>
        public Text(Text Text)
        {
            // Cloning a null text gives an empty text.
            if (Text.IsNotNull()) text = cached.Pop(DetermineSize(Text.Length));
            else text = cached.Pop(DetermineSize(0));
            AppendText(Text);
        }

        /// <summary>
        /// Creates a new text from a string
        /// </summary>
        /// <param name="Text">Text object</param>
        public Text(string Text)
        {
            if (Text != null) text = cached.Pop(DetermineSize(Text.Length));
            else text = cached.Pop(DetermineSize(0));
            AppendString(Text);
        }

        /// <summary>
        /// Each object is appended as by Append. Null entries are skipped.
        /// </summary>
        public Text(params object[] Objects)
        {
            text = cached.Pop(DetermineSize(0));
            Append(Objects);
        }

        /// <summary>
        /// Clones the current texts
        /// </summary>
        public Text Clone()
        {
            return new Text(this);
        }

        #endregion

        public string DebuggerDisplay()
        {
            // Above one block of content, only the first 255 chars are shown, followed by "...".
            if (length > granulation) return Subtext(0, 255).ToString() + "...";
            return ToString();
        }
        public Text AppendDebuggerDisplay(string NameOf, object Value, bool Quotes = true)
        {
            AppendString(NameOf);
            if (Value == null)
            {
                AppendString("=null; ");
                return this;
            }
            if (Quotes) AppendString("=\"", Value.ToString(), "\"; ");
            else AppendString("=", Value.ToString(), "; ");

            return this;
        }
        public Text AppendDebuggerDisplay(string NameOf, object Value, string LeftQuote, string RightQuote)
        {
            AppendString(NameOf);
            if (Value == null)
            {
                AppendString("=null; ");
                return this;
            }

            AppendString("=", LeftQuote, Value.ToString(), RightQuote, "; ");
            return this;
        }

        #region TEXT - SPECIAL CHAR ENCODIND
        public Text XmlEncode(bool ForceUtfEncoding = false)
        {
            // A negative size skips the buffer allocation, because the encoder supplies the result
            // buffer and the length through the ref argument.
            var txs = new Text(-1);
            txs.length = this.length;
            // The encoder receives the source buffer with this content's offset and the
            // granulation used for headroom and growth. It writes back the encoded length.
            txs.text = UnmanagedTransform.XmlEncode(text, offset, granulation, granulation, ref txs.length, ForceUtfEncoding);
            return txs;
        }
        public static Text XmlEncode(Text Text, bool ForceUtfEncoding = false) { var txs = new Text(-1); txs.length = Text.length; txs.text = UnmanagedTransform.XmlEncode(Text.text, Text.offset, granulation, granulation, ref txs.length, ForceUtfEncoding); return txs; }
        /// <summary>
        /// Pre-sets the length to the source length. The decoder updates it to the decoded length
        /// and returns the new buffer.
        /// </summary>
        public Text XmlDecode() { var txs = new Text(this.length); txs.length = length; txs.text = UnmanagedTransform.XmlDecode(text, offset, granulation, granulation, ref txs.length); return txs; }
        public static Text XmlDecode(Text Text) { var txs = new Text(Text.length); txs.length = Text.length; txs.text = UnmanagedTransform.XmlDecode(Text.text, Text.offset, granulation, granulation, ref txs.length); return txs; }


        #endregion

        #region TEXT - ENUMERATION
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < this.length; i++) yield return text[i + offset];
        }
        #endregion

        #region TEXT - FILL FUNCTIONS
        /// <summary>Appends "Count" by characters "Fillchar" to the text</summary>
        public Text Fill(int Count, char FillChar = ' ')
        {
            // Always reallocates to fit Count more chars, so Count must not be negative.
            ResizeTo(length + Count);
            int i = offset + length;

            for (int j = 0; j < Count; j++)
            {
                text[i] = FillChar;
                i++;
            }
            length += Count;
            return this;
        }
        #endregion


        #region TEXT - INDEXOF FUNCTIONS

        /// <summary>Looks for a text in the text  </summary>
        /// <param name="Text">Is the searched text</param>
        /// <returns>-1 If not found otherwise positive index</returns>
        public int IndexOf(Text Text)
        {
            return IndexOf(Text, 0);
        }

        /// <summary>Looks for a text in the text </summary>
        /// <param name="Text">Is the searched  text</param>
        /// <param name="Start">The starting point</param>
        /// <param name="CaseSensitive">true if compairsion is case sensitive</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>
        public int IndexOf(Text Text, int Start, bool CaseSensitive)
        {
            if (CaseSensitive) return IndexOf(Text, Start);
            return IndexOfNotCaseSensitive(Text, Start);
        }

        private int IndexOfNotCaseSensitive(Text Text, int Start)
        {
            // An empty pattern is never found, and a pattern longer than the rest of the text from
            // Start returns -1 before the scan.
            if (Text.IsEmpty()) return -1;
            if (length == 0) return -1;
            if (Start + Text.length > length) return -1;


            bool eq;
            char c;
            int j;

            // Only the first char is pre-filtered. The full comparison lower-cases both sides char
            // by char.
            c = char.ToLower(Text.text[Text.offset]);
            int i = Start;
            int end = length - Text.length;

            do
            {
                if (char.ToLower(text[offset + i]) == c)
                {
                    eq = true;

                    for (j = 0; j < Text.length; j++)
                    {
                        eq = eq && (char.ToLower(text[offset + i + j]) == char.ToLower(Text.text[Text.offset + j]));
                    }

                    if (eq)
                        return i;
                }
                i++;
            }
            while (i <= end);

            return -1;
        }
        /// <summary>Looks for a text in the text </summary>
        /// <param name="Text">Is the searched text</param>
        /// <param name="Start">The starting point</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>
        public int IndexOf(Text Text, int Start)
        {
            // Returns -1 for an empty search text, an empty source, or a search text that cannot
            // fit between Start and the end.
            if (Text.IsEmpty()) return -1;
            if (length == 0) return -1;
            if (Start + Text.length > length) return -1;


            bool eq;
            char c;
            int j;

            c = Text.text[Text.offset];
            int i = Start;
            // Last start index at which the search text still fits. For example, length 10 with a
            // 3-char search gives 7.
            int end = length - Text.length;

            do
            {
                if (text[offset + i] == c)
                {
                    eq = true;

                    for (j = 0; j < Text.length; j++)
                    {
                        eq = eq && (text[offset + i + j] == Text.text[Text.offset + j]);
                    }

                    if (eq)
                        return i;
                }
                i++;
            }
            while (i <= end);

            return -1;
        }

        /// <summary>Searches rearward for a text </summary>
        /// <returns>-1 If not found otherwise a positiv index</returns>
        public int LastIndex(object Text)
        {
            return LastIndexOf(TypeDispatcher(Text), 0);
        }
        /// <summary>Searches rearward for a text </summary>
        /// <param name="Text">Is the searched text</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>
        public int LastIndex(Text Text)
        {
            return LastIndexOf(Text, 0);
        }


        /// <summary>Searches rearward for a character from end </summary>
        /// <param name="Text">Is the searched text</param>
        /// <param name="Start">The starting point</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>
        public int LastIndexOf(Text Text, int Start)
        {
            if (Text.IsEmpty()) return -1;
            bool eq;
            char c;

            // Start counts back from the end of the text. The scan starts at the last position
            // where the search text still fits and moves left.
            int i = (length - Start) - 1;
            if (i < 0) return -1;

            if ((i + Text.length) > length)
            {
                i = length - Text.length;
            }

            c = Text.text[Text.offset];
            do
            {
                if (text[offset + i] == c)
                {
                    eq = true;

                    for (int j = 0; j < Text.length; j++)
                    {
                        eq = eq && (text[offset + i + j] == Text.text[Text.offset + j]);
                    }

                    if (eq) return i;
                }
                i--;
            }
            while ((i >= 0) && (i < text.Length - Text.length));

            return -1;
        }

        /// <summary>
        /// Returns the index of the Multiple-th occurrence of any char in Find. Multiple values
        /// below 1 mean the first. Backward scans treat Offset as a count from the end.
        /// </summary>
        public int IndexOfChar(int Offset, int Multiple, Order Order, params char[] Find)
        {
            int i, multiple;

            if (Order == Order.Forward)
            {
                multiple = 0;
                if (Multiple < 1) Multiple = 1;

                i = Offset;
                while (i < length)
                {
                    if (Find.Contains(text[offset + i]))
                    {
                        multiple++;
                        if (multiple == Multiple)
                            return i;
                    }
                    i++;
                }
                return -1;
            }
            else
            {
                multiple = 0;
                if (Multiple < 1) Multiple = 1;

                // Backward Offset counts from the end. For example, length 10 with Offset 2 starts
                // at index 7.
                i = (length - Offset) - 1;
                while (i >= 0)
                {
                    if (Find.Contains(text[offset + i]))
                    {
                        multiple++;
                        if (multiple == Multiple)
                            return i;
                    }
                    i--;
                }
                return -1;
            }
        }

        /// <summary>Searches forward for a character</summary>
        /// <param name="Find">Is the searched character</param>
        /// <param name="Start">The starting point, if -1 then whole the text will be search</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>		
        public int IndexOfChar(char Find, int Start, int Multiple)
        {
            return IndexOfChar(Start, Multiple, Order.Forward, Find);
        }
        /// <summary>Searches forward for a character</summary>
        /// <param name="Find">Is the searched character</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>		
        public int IndexOfChar(params char[] Find)
        {
            return IndexOfChar(0, Order.Forward, Find);
        }
        /// <summary>Searches rearward for a character from end </summary>
        /// <param name="Find">Is the searched character</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>		
        public int LastIndexOfChar(params char[] Find)
        {
            return IndexOfChar(0, Order.Backward, Find);
        }

        /// <summary>Searches forward or rearward for a character</summary>
        /// <param name="Offset">The starting point from beggining if Order == Forward, or length point if Souce == Rearward, if -1 then whole the text will be search</param>
        /// <param name="Find">Is the searched character examples: \r ; \t ; \n, ...</param>		
        /// <param name="Order">The search order</param>
        /// <returns>-1 If not found otherwise a positiv index</returns>		
        public int IndexOfChar(int Offset, Order Order, params char[] Find)
        {
            int i;
            char Ch;

            if (Order == Order.Forward)
            {
                i = Offset;
                while (i < length)
                {
                    Ch = text[offset + i];

                    for (int j = 0; j < Find.Length; j++)
                    {
                        if (Ch == Find[j])
                            return i;
                    }
                    i++;
                }
                return -1;
            }
            else
            {
                // Backward Offset counts chars skipped from the end, as in the overload above.
                i = (length - Offset) - 1;
                while (i >= 0)
                {
                    Ch = text[offset + i];

                    for (int j = 0; j < Find.Length; j++)
                    {
                        if (Ch == Find[j])
                            return i;
                    }
                    i--;
                }
                return -1;
            }
        }

        /// <summary>Searches rearward for a up letter from the end</summary>
        /// <returns>-1 If not found otherwise a positiv index</returns>		
        public int LastUppercaseIndex()
        {
            for (int i = length - 1; i >= 0; i--)
            {
                if (char.IsUpper(text[offset + i]))
                    return i;
            }
            return -1;
        }
        /// <summary>Searches forward for a up letter</summary>
        /// <returns>-1 If not found otherwise a positiv index</returns>		
        public int NextUppercaseIndex(int Offset)
        {
            for (int i = Offset; i < length; i++)
            {
                if (char.IsUpper(text[offset + i]))
                    return i;
            }
            return -1;
        }
        /// <summary>Searches rearward for a up letter</summary>
        /// <returns>-1 If not found otherwise a positiv index</returns>		
        public int PreviousUppercaseIndex(int Offset)
        {
            // Offset is counted from the end, so Offset 0 starts at the last char.
            for (int i = (length - Offset) - 1; i >= 0; i--)
            {
                if (char.IsUpper(text[offset + i]))
                    return i;
            }
            return -1;
        }
        #endregion

        #region TEXT - INSERT FUNCTIONS
        /// <summary>Inserts one or more objects into the text text</summary>
        /// <param name="Index">The starting point</param>
        /// <param name="Source">The sources</param>
        public Text Insert(int Index, params object[] Source)
        {
            int len = 0, i;
            Text txt;
            var txts = new List<Text>();

            //Create a result container and calc. the result length
            for (i = 0; i < Source.Length; i++)
            {
                txt = TypeDispatcher(Source[i]);
                if (txt.IsEmpty()) continue;
                txts.Add(txt);
                len += txt.length;
            }

            //create the new text with the correct size
            txt = new Text(len + this.length);

            // An Index past the end appends the sources. Index 0 or less puts them in front of the
            // old content, because no leading part is copied.
            if (Index >= this.length) Index = this.length;
            if (Index > 0) txt.AppendRaw(text, this.offset, Index);
            foreach (var p in txts)
            {
                txt.AppendRaw(p.text, p.offset, p.length);
            }
            if (Index < this.length) txt.AppendRaw(text, this.offset + Index, this.length - Index);


            // The built buffer is moved into this instance rather than copied. txt.text is set to
            // null so the temporary no longer refers to the array this instance now owns.
            cached.Push(text);
            this.text = txt.text;
            txt.text = null;
            this.length = txt.length;
            this.offset = txt.offset;

            return this;
        }
        #endregion

        #region TEXT - PATTERN MATCHING

        /// <summary>
        /// Splits the pattern at '*' and keeps empty pieces, because MatchCompare reads them as
        /// leading or trailing wildcards. For a case-insensitive match, the pattern is lower-cased
        /// on a clone.
        /// </summary>
        public static List<Text> GetPreparedPatternList(Text Pattern, bool CaseSensitive)
        {
            // Empty pieces are kept because they mark '*' at the ends.
            if (CaseSensitive) return Pattern.Split('*', false, false);
            return Pattern.Clone().ToLower().Split('*', false, false);
        }

        /// <summary>
        /// Compares the piece char by char from SourceOffset. '?' in the piece accepts any source
        /// char, and every other char must be equal.
        /// </summary>
        private static bool MatchQuestentionMarks(Text Source, int SourceOffset, Text Pattern)
        {
            char f;
            int i;
            int p = SourceOffset - 1;

            for (i = 0; i < Pattern.length; i++)
            {
                f = Pattern[i];
                p++;
                if (f != Source[p] && f != '?') return false;
            }
            return true;
        }

        /// <summary>
        /// Wildcard matcher over the pieces of a pattern split at '*'. Each piece may contain '?'
        /// for one char. Piece 0 must match at the current source start, while later pieces may
        /// start at any later position.
        /// </summary>
        private static bool MatchCompare(Text Source, int SourceOffset, int SourceLength, List<Text> Patterns, int PatternOffset)
        {
            if (Patterns.Count == 0 || PatternOffset >= Patterns.Count) return false;

            int sourceOffset, sourceLength;
            Text pattern = Patterns[PatternOffset];
            // A piece longer than the remaining source can never match.
            if (SourceLength < pattern.length) return false;
            // An empty piece comes from a leading, doubled or trailing '*'. A trailing one accepts
            // the remainder, and otherwise the next piece is tried at the same position.
            if (pattern.length == 0)
            {
                if (PatternOffset == Patterns.Count - 1) return true;
                return MatchCompare(Source, SourceOffset, SourceLength, Patterns, PatternOffset + 1);
            }

            sourceOffset = SourceOffset;
            sourceLength = SourceLength;

            do
            {
                if (!MatchQuestentionMarks(Source, sourceOffset, pattern))
                {
                    // The first piece is anchored to the source start, so a miss there ends the
                    // match.
                    if (PatternOffset == 0) return false;

                    sourceOffset++;
                    sourceLength--;
                    if (sourceLength < pattern.length) return false;
                }
                else
                {
                    // The last piece must end exactly at the source end. For example, "a*c"
                    // against "abc" needs "c" to fill the last 1 char.
                    if (PatternOffset + 1 == Patterns.Count)
                    {
                        if (sourceLength == pattern.length) return true;
                        // Piece 0 is anchored, so it cannot be tried further right.
                        if (PatternOffset == 0) return false;
                    }
                    // Backtracking: if the rest fails after this placement, the piece is tried one
                    // char further right.
                    else if (MatchCompare(Source, sourceOffset + pattern.length, sourceLength - pattern.length, Patterns, PatternOffset + 1)) return true;

                    sourceOffset++;
                    sourceLength--;
                }

            } while (sourceLength >= pattern.length);
            return false;
        }
        /// <param name="Source">the white space carrier</param> 
        /// <param name="PatternList">text is disintegred in several sub-text, can be generated with function PreparePatternMatch</param> 
        public static bool MatchCompare(Text Source, List<Text> PatternList)
        {
            return MatchCompare(Source, 0, Source.length, PatternList, 0);
        }
        private static bool MatchCompare(Text Source, Text Pattern)
        {
            var pat = Pattern.Split('*', false, false);
            return MatchCompare(Source, 0, Source.length, pat, 0);
        }
        /// <summary>
        /// matches a placeholder with some valid characters *
        /// </summary>
        public static bool MatchesPlaceholder(Text Source, Text PlaceholderFind, bool CaseSensitive)
        {
            // Case-insensitive matching lower-cases clones of both sides, so the inputs stay
            // unchanged.
            if (CaseSensitive) return MatchCompare(Source, PlaceholderFind);

            var tmp = Source.CloneToLower();
            var mutation = PlaceholderFind.CloneToLower();
            return MatchCompare(tmp, mutation);
        }
        /// <summary>
        /// matches a placeholder with some valid characters *
        /// </summary>
        public bool MatchesPlaceholder(Text PlaceholderFind, bool CaseSensitive)
        {
            return MatchesPlaceholder(this, PlaceholderFind, CaseSensitive);
        }

        /// <summary>
        /// Checks if a text matches with one element of a list of text maintaining a bevavior of matching. Character "*" matches optional any character or any character sequence. 
        /// </summary>
        /// <param name="CompareItems">text to macht</param>
        /// <returns>TRUE if one element of the list of text is matching</returns>
        public bool MatchesOne(bool CaseSensitive, params Text[] CompareItems)
        {
            // Despite the summary, this compares whole texts for equality, and '*' is not given
            // wildcard meaning here.
            if (!CaseSensitive)
            {
                // Lower-cases clones, so neither this text nor the items are changed.
                Text txt = Clone().ToLower();
                foreach (var Item in CompareItems)
                {
                    if (Item.Clone().ToLower() == txt) return true;
                }
                return false;
            }
            else
            {
                foreach (var Item in CompareItems)
                {
                    if (Item == this) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks if a text matches with one element of a list of text maintaining a bevavior of matching. Character "*" matches optional any character or any character sequence. 
        /// </summary>
        /// <returns>TRUE if one element of the list of text is matching</returns>
        public bool MatchesOne(bool CaseSensitive, params string[] CompareItems)
        {
            return MatchesOne(CaseSensitive, ArrayToArray(CompareItems));
        }

        /// <summary>
        /// Checks if a text matches with one element of a list of text maintaining a behavior of matching.
        /// </summary>
        /// <param name="CompareItem">text to macht</param>
        /// <returns>TRUE if one element of the list of text is matching</returns>
        public bool MatchesByOrder(Text CompareItem, MatchOrder MatchOrder, bool CaseSensitive)
        {
            int len = CompareItem.Length;
            int sl = length;

            // A compare item longer than this text can match under no order.
            if (sl < len) return false;

            Text thisTX = this;
            Text itmTX = CompareItem;
            if (!CaseSensitive)
            {
                thisTX = Clone().ToLower();
                itmTX = CompareItem.Clone().ToLower();
            }

            switch (MatchOrder)
            {
                // Full needs the whole texts equal. Left and Right compare only the first or last
                // len chars.
                case MatchOrder.Full: return thisTX == itmTX;
                case MatchOrder.Left: return thisTX.Compare(0, itmTX, 0, len) == 0;
                case MatchOrder.Right: return thisTX.Compare(sl - len, itmTX, 0, len) == 0;
                case MatchOrder.Contains: return thisTX.Contains(itmTX);
                default: return false;
            }
        }
        #endregion

        #region TEXT - REGEX

        /// <summary>
        /// Matches a pattern to a text
        /// </summary>
        /// <param name="Pattern">pattern</param>
        /// <returns> found text or NULL if no text found</returns>
		public string MatchPattern(Text Pattern)
        {
            // The pattern is used with default options, and only the last group of the first match
            // is returned.
            Regex rex = new Regex(Pattern);
            Match val = rex.Match(this.ToString());

            if (val.Success)
            {
                // The last group is group 0, the whole match, when the pattern has no capture
                // groups.
                return val.Groups[val.Groups.Count - 1].ToString();
            }
            return null;
        }

        /// <summary>
        /// Checks if the pattern matches the text
        /// </summary>
        /// <param name="Pattern">A regex pattern</param>
        /// <returns> true if the pattern matches the text</returns>
        public bool MatchesPattern(Text Pattern, bool CaseSensitive)
        {
            Regex rex;

            // With ExplicitCapture only named groups capture. Matching here needs just a yes or
            // no.
            if (CaseSensitive) rex = new Regex(Pattern, RegexOptions.ExplicitCapture);
            else rex = new Regex(Pattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

            return rex.IsMatch(ToString());
        }
        #endregion

        #region TEXT - PREPEND FUNCTIONS
        public Text Prepend(params object[] Items)
        {
            int len, i;
            Text txt;
            List<Text> txts = new List<Text>();

            //Create a result container and calc. the result length
            if (Items == null) return new Text();
            len = 0;
            foreach (var p in Items)
            {
                if (p == null) continue;
                txt = TypeDispatcher(p);
                if (txt.length == 0) continue;
                len += txt.length;
                txts.Add(txt);
            }

            // Fast path for Prepend. When the headroom in front of the content is at least the
            // total prepended length, the items are copied into it in their given order and no
            // allocation takes place.
            if (offset >= len)
            {
                offset -= len;
                i = offset;
                foreach (var p in txts)
                {
                    txt = p;
                    Array.Copy(txt.text, txt.offset, text, i, txt.length);
                    i += txt.length;
                }
                length += len;
            }
            else
            {
                //create the new text with the correct size
                txt = new Text(len + this.length);
                foreach (var p in txts)
                {
                    txt.AppendRaw(p.text, p.offset, p.length);
                }
                txt.AppendRaw(this.text, offset, this.length);

                // The old buffer goes back to the pool, and txt.text is nulled so the temporary
                // never holds the same array this instance now owns.
                cached.Push(text);
                this.text = txt.text;
                txt.text = null;
                this.length = txt.length;
                this.offset = txt.offset;
            }
            return this;
        }
        #endregion

        #region TEXT - REMOVE FUNCTIONS
        /// <summary>
        /// Removes the text text starting at Start to the end of the text
        /// </summary>		
        /// <param name="Start">The end</param>
        public void Remove(int Start)
        {
            // Start counts from the front, and everything from Start on is dropped. For example,
            // length 10 and Start 4 truncate 6 chars.
            TruncateRear(length - Start);
        }
        /// <summary>
        /// Removes the text from Start to Start + Length
        /// </summary>
        /// <param name="Start">The start of the text to remove (0 for first character)</param>
        /// <param name="Length">The length of text to remove (at least 1 character)</param>
        public Text Remove(int Start, int Length)
        {
            // The amount removed is clamped to the chars available after Start. If nothing remains
            // to remove, the text is unchanged.
            int remove = GenericMajorMinor.Minor(Length, length - Start);
            if (remove <= 0) return this;
            // Removing the tail needs no copy. Only the length shrinks.
            if (Start + remove == length) { this.length = Start; return this; }

            int dif = length - Start - remove;
            // The trailing part is staged in a temporary array before it is moved left over the
            // removed range.
            var tmp = new char[dif];

            Array.Copy(text, offset + Start + remove, tmp, 0, dif);
            Array.Copy(tmp, 0, text, offset + Start, dif);
            length -= remove;

            return this;
        }

        /// <summary>
        /// Removes all unallowed text
        /// </summary>
        /// <param name="PrimaryChars">All allowed text</param>
        /// <returns>Text</returns>
        public Text RemoveAllChar(Text PrimaryChars, bool Invert)
        {
            // Invert is flipped so that the XOR keeps chars found in PrimaryChars when Invert is
            // false. Chars are looked up lower-cased, so PrimaryChars should be lower-case, while
            // kept chars keep their original case.
            Invert = !Invert;
            int i, idx = offset;
            // The result holds at most this length, so writing straight into its buffer needs no
            // resize.
            Text txt = new Text(this.length);

            char c;
            for (i = 0; i < this.length; i++)
            {
                c = text[idx];
                c = char.ToLower(c);

                if (PrimaryChars.ContainsChar(c) ^ Invert)
                {
                    txt.text[txt.offset + txt.length] = text[idx];
                    txt.length++;
                }

                idx++;
            }

            return txt;
        }
        /// <summary>
        /// Removes all unallowed text
        /// </summary>
        /// <param name="PrimaryChars">All allowed text</param>
        /// <returns>Text</returns>
        public Text RemoveAllChar(bool Invert, params char[] PrimaryChars)
        {
            Invert = !Invert;
            int i, idx = offset;
            Text txt = new Text(this.length);

            char c;
            for (i = 0; i < this.length; i++)
            {
                c = text[idx];
                c = char.ToLower(c);

                if (PrimaryChars.Contains(c) ^ Invert)
                {
                    txt.text[txt.offset + txt.length] = text[idx];
                    txt.length++;
                }

                idx++;
            }

            return txt;
        }
        #endregion

        #region TEXT - REPLACE FUNCTIONS
        /// <summary>
        /// Replaces a text if found, all text will be replaced, or insert of the replaceable text to insert text
        /// </summary>
        /// <param name="Replaceable">Text to replace</param>
        /// <param name="Replacement">Text</param>
        /// <param name="OccurrenceN">N occurrence</param>
        public Text Replace(string Replaceable, string Replacement, int OccurrenceN)
        {
            // Equal lengths allow an in-place overwrite without moving chars.
            if (Replaceable.Length == Replacement.Length)
            {
                return Substitute((string)TypeDispatcher(Replaceable), TypeDispatcher(Replacement), OccurrenceN);
            }

            // Finds the OccurrenceN-th match, counted from 0, and each search starts after the
            // previous match. If there are too few matches, the text stays unchanged.
            int pos = -Replaceable.Length;
            int count = -1;
            do
            {
                pos += Replaceable.Length;
                if (pos + Replaceable.Length > length) return this;

                count++;
                pos = IndexOf(Replaceable, pos);
                if (pos == -1) return this;
            }
            while (count < OccurrenceN);

            // Only that one occurrence is replaced.
            var txt = new Text(length - Replaceable.Length + Replacement.Length);
            txt.AppendText(this, 0, pos);
            txt.AppendString(Replacement);
            txt.AppendText(this, pos + Replaceable.Length, length - pos - Replaceable.Length);

            cached.Push(text);
            this.text = txt.text;
            txt.text = null;
            this.length = txt.length;
            this.offset = txt.offset;

            return this;
        }
        /// <summary>
        /// Replaces a text against a new text
        /// </summary>
        /// <param name="Replaceable">Text to replace</param>
        /// <param name="Replacement">Text</param>
        public Text Replace(string Replaceable, string Replacement)
        {
            // All occurrences are replaced left to right without overlap, and the text is rebuilt
            // in a new buffer.
            int startIndex = IndexOf(Replaceable, 0);
            if (startIndex == -1) return this;

            Text txt;
            int startPoint = 0;

            txt = new Text(this.text.Length);
            while (startIndex != -1)
            {
                txt.AppendText(this, startPoint, startIndex - startPoint);
                txt.AppendString(Replacement);

                startPoint = startIndex + Replaceable.Length;
                startIndex = IndexOf(Replaceable, startPoint);
            }

            // Appends the tail after the last match.
            startIndex = Length - startPoint;
            txt.AppendText(this, startPoint, startIndex);

            cached.Push(text);
            this.text = txt.text;
            txt.text = null;
            this.length = txt.length;
            this.offset = txt.offset;

            return this;
        }

        /// <summary>
        /// Replaces a text against a new text. The size of start to start+length most be equals  Replacement.length
        /// </summary>
        /// <param name="Start">Start point</param>
        /// <param name="Length">Length of text that will replaced</param>
        /// <param name="Replacement">Text</param>
        public Text Replace(int Start, int Length, Text Replacement)
        {
            // Same length means the replacement can overwrite in place.
            if (Length == Replacement.length)
            {
                return Substitute(Start, Replacement);
            }

            // Rebuilds in a buffer sized for the new length: the head, then the replacement, then
            // the tail after Start + Length.
            Text txt = new Text(this.length - Length + Replacement.length);

            txt.AppendRaw(text, offset, Start);

            txt.AppendRaw(Replacement.text, Replacement.offset, Replacement.length);

            txt.AppendRaw(text, offset + Start + Length, this.length - Start - Length);

            cached.Push(text);
            this.text = txt.text;
            txt.text = null;
            this.length = txt.length;
            this.offset = txt.offset;

            return this;
        }
        /// <summary>
        /// Replaces all text without following types A-Z, a-z, 0-9 against a text
        /// </summary>
        /// <param name="Replacement">Replacement text</param>
        public Text ToSpecialChar(char Replacement)
        {
            int i, idx = offset;
            for (i = 0; i < length; i++)
            {
                char cur = text[idx];
                // Only ASCII digits and letters stay. Every other char, accented letters included,
                // becomes Replacement.
                if (!((cur >= '0') && (cur <= '9')))
                {
                    if (!((cur >= 'A') && (cur <= 'Z')))
                    {
                        if (!((cur >= 'a') && (cur <= 'z')))
                        {
                            text[idx] = Replacement;
                        }
                    }
                }

                idx++;
            }
            return this;
        }
        /// <summary>
        /// Replaces all text without following types A-Z, a-z, 0-9 against a text
        /// </summary>
        /// <param name="Replacement">Replacement text</param>
        public Text ReplaceAllChar(bool CaseSensitive, object Replacement, string ReplaceableChars)
        {
            return ReplaceAllChar(CaseSensitive, Replacement, ReplaceableChars.ToArray());
        }
        /// <summary>
        /// Replaces all text without following types A-Z, a-z, 0-9 against a text
        /// </summary>
        /// <param name="Replacement">Replacement text</param>
        public Text ReplaceAllChar(bool CaseSensitive, object Replacement, params char[] ReplaceableChars)
        {
            int i, idx = offset;
            char cur;
            Text result;
            Text Replace = TypeDispatcher(Replacement);

            result = new Text(length);
            for (i = 0; i < length; i++)
            {
                cur = text[idx];
                // For a case-insensitive search, the char is lower-cased before lookup, so
                // ReplaceableChars should hold lower-case chars. Kept chars are copied unchanged.
                if (!CaseSensitive) cur = char.ToLower(cur);

                if (ReplaceableChars.Contains(cur)) result.AppendText(Replace);
                else result.AppendChar(text[idx]);

                idx++;
            }

            cached.Push(text);
            this.text = result.text;
            result.text = null;
            this.length = result.length;
            this.offset = result.offset;

            return this;
        }


        /// <summary>
        /// Replaces a text against a new text
        /// </summary>
        /// <param name="Replaceable">Text to replace</param>
        /// <param name="Replacement">New text</param>
        public Text ReplaceAll(Text Replaceable, Text Replacement)
        {
            int startIndex = IndexOf(Replaceable);
            int lastIndex = 0;

            // Each pass replaces the occurrence at startIndex. The next search starts after the
            // inserted replacement.
            while (startIndex >= 0)
            {
                Replace(startIndex, Replaceable.length, Replacement);

                lastIndex = startIndex + Replacement.length;
                startIndex = IndexOf(Replaceable, lastIndex);

            }
            return this;
        }
        #endregion

        #region TEXT - SIZE FUNCTIONS
        /// <summary>
        /// Rounds a requested size up to whole blocks of granulation chars and adds one more block
        /// for the front headroom. With granulation 1024 and determining_granulation 1536:
        /// DetermineSize(0) = ((0 + 1536) / 1024 + 1) * 1024 = 2048, and DetermineSize(1000) =
        /// ((2536 / 1024) + 1) * 1024 = 3072.
        /// </summary>
        private static int DetermineSize(int Size)
        {
            // Integer division floors the sum, so the extra half block in determining_granulation
            // leaves at least half a block of spare room behind the requested size before the
            // headroom block is added.
            return (((Size + determining_granulation) / granulation) + offset_blocks) * granulation;
        }

        private bool ResizeRequested(int AdditionalSize)
        {
            return (offset + length + AdditionalSize) > text.Length;
        }
        /// <summary>
        /// Grows the buffer to hold at least NewSize chars plus reserve blocks, then moves the
        /// content to offset granulation. The old buffer goes back to the pool only after the copy,
        /// so the copy never reads a buffer that another instance may already have popped.
        /// </summary>
        private void ResizeTo(int NewSize)
        {
            char[] newtxt;
            int newsize;

            // The reserve grows with the current size: one extra block for every three blocks
            // already used. For example, length 6144 gives 6144 / 1024 / 3 = 2, so 2 + 8 = 10
            // blocks are added to NewSize before rounding.
            int extend_blocks = length / granulation / 3;
            newsize = DetermineSize(NewSize + ((extend_blocks + blocks) * granulation));
            newtxt = cached.Pop(newsize);

            // The content is copied to a fixed offset of one block, and this resets any front
            // headroom that earlier trims or prepends used.
            Array.Copy(this.text, offset, newtxt, granulation, this.length);
            this.offset = granulation;

            cached.Push(text);
            text = newtxt;
        }
        /// <summary>
        /// Callers rely on this before any AppendRaw. It reallocates only when the content end plus
        /// AdditionalNeeded would pass the buffer end.
        /// </summary>
        private void ResizeAdd(int AdditionalNeeded)
        {
            try
            {
                if ((offset + length + AdditionalNeeded) > text.Length)
                {
                    ResizeTo(length + AdditionalNeeded);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region TEXT - SPLIT FUNCTIONS

        /// <summary>
        /// Splits a text chain per identifier and returns the corresponding string list.
        /// </summary>
        /// <param name="SplitString">Identifier of the struts divided</param>
        /// <param name="SkipEmptyEntries">Determines, whether empty elements of the list must remain or not</param>
        /// <param name="Trim">Determines, which characters must be deleted before and behind the strings</param>
        /// <param name="MaxSplits">Number of elements of the string list (0 = all)</param>
        /// <returns>List of strings</returns>
        public List<Text> Split(string SplitString, bool SkipEmptyEntries, TrimMode Trim, int MaxSplits)
        {
            int idx, i, start, count, len;
            List<Text> txps = new List<Text>();
            Text txt = new Text();

            count = 0;
            i = 0;
            start = 0;
            len = SplitString.Length;

            // MaxSplits 0 means no limit. Otherwise at most MaxSplits separators are split on, and
            // the rest goes whole into the last piece.
            while (MaxSplits == 0 || count < MaxSplits)
            {
                idx = IndexOf(SplitString, i);
                if (idx < 0) break;
                count++;
                txt = this.Subtext(start, idx - start);
                i = idx + len;
                start = i;
                if (Trim != TrimMode.None) txt.Trim(Trim);
                if (!SkipEmptyEntries || txt.length > 0)
                {
                    txps.Add(txt);
                }
            }
            // The remainder after the last separator is always a candidate piece, even when it is
            // empty.
            txt = this.Subtext(start);
            if (Trim != TrimMode.None) txt.Trim(Trim);
            if (!SkipEmptyEntries || txt.length > 0)
            {
                txps.Add(txt);
            }

            return txps;
        }
        /// <summary>
        /// Splits a text chain per identifier, keeping empty elements and white space
        /// </summary>
        public List<Text> Split(char SplitChar)
        {
            return Split(SplitChar, false, false);
        }

        /// <summary>
        /// Splits a text chain per string, keeping empty elements and white space
        /// </summary>
        public List<Text> Split(string SplitString)
        {
            return Split(SplitString, false, TrimMode.None, 0);
        }

        /// <summary>
        /// Splits a text chain per identifier
        /// </summary>
        /// <param name="SplitChar">Identifier of the struts divided</param>
        /// <param name="SkipEmptyEntries">Determines, whether empty elements of the list must remain or not</param>
        /// <param name="Trim">Determines, whether white space must be deleted before and behind the strings</param>
        /// <param name="MaxSplits">Number of elements of the list (0 = all)</param>
        /// <param name="EncloseChar">Do not split the elements up in between the closely opened and closed characteres e.g. EncloseChar = '"'</param>
        /// <returns>List of strings</returns>
        public List<Text> Split(char SplitChar, bool SkipEmptyEntries, bool Trim, int MaxSplits = 0, char EncloseChar = '\0')
        {
            return Split(new char[] { SplitChar }, SkipEmptyEntries, Trim, MaxSplits, EncloseChar);
        }

        /// <summary>
        /// Splits a text chain per identifier
        /// </summary>
        /// <param name="SplitChar">Identifier of the struts divided</param>
        /// <param name="SkipEmptyEntries">Determines, whether empty elements of the list must remain or not</param>
        /// <param name="Trim">Determines, whether white space must be deleted before and behind the strings</param>
        /// <param name="MaxSplits">Number of elements of the list (0 = all)</param>
        /// <param name="EncloseChar">Do not split the elements up in between the closely opened and closed characteres e.g. EncloseChar = '"'</param>
        /// <returns>List of strings</returns>
        public List<Text> Split(char[] SplitChar, bool SkipEmptyEntries, bool Trim, int MaxSplits = 0, char EncloseChar = '\0')
        {
            bool Split;
            int i;
            char txtChar;
            List<Text> txts = new List<Text>();

            Text txp = new Text();

            Split = false;
            for (i = 0; i < this.length; i++)
            {
                txtChar = text[offset + i];
                // Each enclose char toggles quoted mode, and separators inside quotes are kept as
                // content. The enclose chars themselves stay in the pieces.
                if (EncloseChar != 0 && txtChar == EncloseChar) Split = !Split;

                if ((!SplitChar.Contains(txtChar)) || Split)
                {
                    // Grows the piece by 8 blocks at a time once its buffer is full.
                    if (txp.offset + txp.length >= txp.text.Length) txp.ResizeAdd((granulation * blocks));
                    txp.text[txp.offset + txp.length] = txtChar;
                    txp.length++;
                }
                else
                {
                    if (Trim) txp.Trim();

                    if (txp.length > 0 || !SkipEmptyEntries)
                    {
                        txts.Add(txp);
                        txp = new Text();
                        // With MaxSplits, the scan stops after that many kept pieces, and the
                        // unscanned rest is dropped.
                        if (MaxSplits > 0 && txts.Count >= MaxSplits) return txts;
                    }
                }
            }
            if (Trim) txp.Trim();

            if (txp.length > 0 || !SkipEmptyEntries)
            {
                txts.Add(txp);
            }
            return txts;
        }

        /// <summary>
        /// Gives the part before the last SplitChar ("a.b.txt" gives "a.b"), the whole text without one.
        /// </summary>
        public Text Split(char SplitChar, bool SkipEmptyEntries)
        {
            return Split(SplitChar, SkipEmptyEntries, false, Order.Backward, Order.Forward);
        }

        /// <summary>
        /// Splits a text chain per identifier
        /// </summary>
        /// <param name="SplitChar">Identifier of the struts divided</param>
        /// <param name="SkipEmptyEntries">Determines, whether empty elements of the list must remain or not</param>
        /// <param name="Trim">Determines, whether white space must be deleted before and behind the strings</param>
        /// <param name="SplitOrder">Split order</param>
        /// <returns>List of strings</returns>
        public Text Split(char SplitChar, bool SkipEmptyEntries, bool Trim, Order SplitOrder)
        {
            return Split(SplitChar, SkipEmptyEntries, Trim, SplitOrder, SplitOrder);
        }

        /// <summary>
        /// Splits a text chain per identifier
        /// </summary>
        /// <param name="SplitChar">Identifier of the struts divided</param>
        /// <param name="SkipEmptyEntries">Determines, whether empty elements of the list must remain or not</param>
        /// <param name="Trim">Determines, whether white space must be deleted before and behind the strings</param>
        /// <param name="SplitOrder">Split order</param>
        /// <param name="DeliveryOrder">Delivery order</param>
        /// <returns>List of strings</returns>
        public Text Split(char SplitChar, bool SkipEmptyEntries, bool Trim, Order SplitOrder, Order DeliveryOrder)
        {
            return Split(new char[] { SplitChar }, SkipEmptyEntries, Trim, SplitOrder, DeliveryOrder);
        }
        /// <summary>
        /// Splits a text chain per identifier
        /// </summary>
        /// <param name="SplitChar">Identifier of the struts divided</param>
        /// <param name="SkipEmptyEntries">Determines, whether empty elements of the list must remain or not</param>
        /// <param name="Trim">Determines, whether white space must be deleted before and behind the strings</param>
        /// <param name="SplitOrder">Split order</param>
        /// <param name="DeliveryOrder">Delivery order</param>
        /// <returns>List of strings</returns>
        public Text Split(char[] SplitChar, bool SkipEmptyEntries, bool Trim, Order SplitOrder, Order DeliveryOrder)
        {
            int id, add = 0;
            Text txt;

            if (SplitOrder == Order.Forward)
            {
                // Forward split takes only the first piece.
                var d = Split(SplitChar, SkipEmptyEntries, Trim, 1);
                if (d.Count == 0) return new Text();
                if (DeliveryOrder == Order.Forward) return d[0];
                // Backward delivery gives the rest after the first separator.
                id = IndexOfChar(0, 0, SplitOrder, SplitChar);
                txt = id >= 0 ? Subtext(id + 1) : Clone();
                if (Trim) txt.Trim();
                return txt;
            }

            // Finds the last separator when searching backward.
            id = IndexOfChar(0, 0, SplitOrder, SplitChar);
            // A separator as the very last char gives an empty result unless empty entries are
            // skipped. In that case the search is repeated one char further back, and one char
            // less is delivered.
            if (id == (length - 1))
            {
                if (!SkipEmptyEntries) return new Text();
                else add = 1;

                id = IndexOfChar(1, 0, SplitOrder, SplitChar);
            }
            // Without a separator, a copy of the whole text is returned.
            if (id == -1) { txt = this.Clone(); if (Trim) txt.Trim(); return txt; }


            if (DeliveryOrder == Order.Backward)
            {
                txt = new Text(length - id);
                txt.AppendRaw(text, offset + id + 1, length - id - 1 - add);
            }
            else
            {
                txt = new Text(id);
                txt.AppendRaw(text, offset, id);
            }

            if (Trim) txt.Trim();
            return txt;
        }

        /// <summary>
        /// Splits a text chain per identifier
        /// </summary>
        /// <param name="SplitChar">Identifier of the struts divided</param>
        /// <param name="SkipEmptyEntries">Determines, whether empty elements of the list must remain or not</param>
        /// <param name="Trim">Determines, whether white space must be deleted before and behind the strings</param>
        /// <param name="SplitOrder">Split order</param>
        /// <param name="DeliveryOrder">Delivery order</param>
        /// <param name="Indices">Array of Indices for determination of the SplitChar position. Be sure the array is in sorting order</param>
        /// <returns>List of strings</returns>
        public List<Text> Split(char SplitChar, bool SkipEmptyEntries, bool Trim, Order SplitOrder, Order DeliveryOrder, params int[] Indices)
        {
            List<Text> result = new List<Text>();
            int i, j, start;

            if (SplitOrder == Order.Forward)
            {
                start = 0;
                for (j = 0; j < Indices.Length; j++)
                {
                    // Indices[j] selects the n-th separator counted from start, so each entry is
                    // relative to the previous split point.
                    i = IndexOfChar(start, Indices[j], Order.Forward, SplitChar);
                    if (i >= 0)
                    {
                        var txt = Subtext(start, i - start);
                        if (Trim) txt.Trim();
                        if (txt.length > 0 || !SkipEmptyEntries)
                        {
                            if (DeliveryOrder == Order.Forward) result.Add(txt);
                            else result.Insert(0, txt);
                        }
                        start = i + 1;
                    }
                }

                // The rest after the last split is added only when it is not empty, and it is not
                // trimmed.
                if (start < length)
                {
                    Text txt = Subtext(start);
                    if (DeliveryOrder == Order.Forward) result.Add(txt);
                    else result.Insert(0, txt);
                }

            }

            return result;
        }

        /// <summary>
        /// Splits a text chain per identifier in just two parts
        /// </summary>
        /// <param name="SplitChar">Identifier of the struts divided</param>
        /// <param name="SplitOrder">Split order</param>
        /// <param name="DeliveryOrder">Delivery order</param>
        /// <returns>List of strings</returns>
        public (Text, Text) SplitOnce(char SplitChar, bool Trim, Order SplitOrder = Order.Forward, Order DeliveryOrder = Order.Forward)
        {
            int id;
            Text l;

            id = IndexOfChar(0, 0, SplitOrder, SplitChar);

            if (id == -1)
            {
                l = this.Clone();
                if (Trim) l.Trim();
                // Without a separator, the whole text goes to the delivered first slot and the
                // other slot is null.
                if (DeliveryOrder == Order.Forward) return (l, null);
                return (null, l);
            }

            l = new Text(id);
            l.AppendRaw(text, offset, id);

            Text r = new Text(this.length - id - 1);
            r.AppendRaw(text, offset + id + 1, this.length - id - 1);

            if (Trim)
            {
                l.Trim();
                r.Trim();
            }

            if (DeliveryOrder == Order.Forward) return (l, r);
            return (r, l);
        }

        /// <summary>
        /// Splits a text chain per identifier in just two parts
        /// </summary>
        /// <param name="SplitOrder">Split order</param>
        /// <param name="DeliveryOrder">Delivery order</param>
        /// <returns>List of strings</returns>
        public (Text, Text) SplitOnce(string SplitText, bool Trim, Order SplitOrder = Order.Forward, Order DeliveryOrder = Order.Forward)
        {
            int id, len = SplitText.Length;
            Text l;

            // The string overload always splits at the last occurrence, whatever SplitOrder says.
            id = LastIndexOf(SplitText, 0);

            if (id == -1)
            {
                l = this.Clone();
                if (Trim) l.Trim();
                if (DeliveryOrder == Order.Forward) return (l, null);
                return (null, l);
            }


            l = new Text(id);
            l.AppendRaw(this.text, offset, id);

            Text r = new Text(length - id - len);
            r.AppendRaw(this.text, offset + id + len, length - id - len);

            if (Trim)
            {
                l.Trim();
                r.Trim();
            }

            if (DeliveryOrder == Order.Forward) return (l, r);
            return (r, l);
        }


        #endregion

        #region TEXT - SUBSTITUTE FUNCTIONS
        /// <summary>
        /// Substitutes a text at the first index with a new text
        /// </summary>
        /// <param name="Replaceable">Text to find and replace</param>
        /// <param name="Replacement">Replacement text</param>
        /// <param name="FindIndex">Occurrence</param>
        public Text Substitute(string Replaceable, Text Replacement, int FindIndex)
        {
            // Substitution overwrites in place, so both texts must have the same length.
            if (Replaceable.Length != Replacement.Length) throw new Exception("Paramter-Fehler: FindItem und ReplaceItem müssen exakt die selbe Länge haben.");

            // Same occurrence search as Replace. OccurrenceN 0 is the first match.
            int pos = -Replaceable.Length;
            int count = -1;
            do
            {
                pos += Replaceable.Length;
                if (pos + Replaceable.Length > length) return this;

                count++;
                pos = IndexOf(Replaceable, pos);
                if (pos == -1) return this;
            }
            while (count < FindIndex);

            // Overwrites the found chars in place, and no length changes.
            Array.Copy(Replacement.text, Replacement.offset, this.text, this.offset + pos, Replacement.Length);
            return this;
        }

        public Text Substitute(object Replaceable, object Replacement, int FindIndex)
        {
            return Substitute((string)TypeDispatcher(Replaceable), TypeDispatcher(Replacement), FindIndex);
        }
        /// <summary>
        /// Substitutes each text against a new text
        /// </summary>
        /// <param name="Replaceable">Text to replace</param>
        /// <param name="Replacement">Replacement text</param>
        public Text Substitute(Text Replaceable, Text Replacement)
        {
            if (Replaceable.Length != Replacement.Length) throw new Exception("Paramter-Fehler: FindItem und ReplaceItem müssen exakt die selbe Länge haben.");

            int startIndex = IndexOf(Replaceable);
            if (startIndex == -1) return this;

            int lastIndex = 0;

            while (startIndex != -1)
            {
                // Each match is overwritten in place, and the search continues after it.
                Array.Copy(Replacement.text, Replacement.offset, this.text, this.offset + startIndex, Replacement.length);
                lastIndex = startIndex + Replaceable.Length;
                startIndex = IndexOf(Replaceable, lastIndex);
            }

            return this;
        }

        public Text Substitute(object Replaceable, object Replacement)
        {
            return Substitute(TypeDispatcher(Replaceable), TypeDispatcher(Replacement));
        }

        /// <summary>
        /// Substitutes a text against a text at Start index, Replacement length must be equal the replaceable target text lenght. 
        /// </summary>
        /// <param name="Start">Start point</param>
        /// <param name="Replacement">Replacement text</param>
        public Text Substitute(int Start, Text Replacement)
        {
            // The replacement must fit completely between Start and the content end.
            if (Start > length - Replacement.length) throw new Exception("Lengths do not fit together!");
            Array.Copy(Replacement.text, Replacement.offset, this.text, this.offset + Start, Replacement.length);
            return this;
        }
        /// <summary>
        /// Substitutes all text without following types A-Z, a-z, 0-9 and unallowed signs (_ ,- ,SPACE) against a text
        /// </summary>
        /// <param name="Replacement">Replacement text</param>
        public Text SubstituteCriticalChar(char Replacement)
        {
            char c;
            for (int i = 0; i < length; i++)
            {
                c = text[i + offset];
                // Letters, digits, space, '_' and '-' stay, and every other char becomes
                // Replacement.
                if (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-') continue;
                text[i + offset] = Replacement;
            }
            return this;
        }
        /// <summary>
        /// Substitutes all text against a text
        /// </summary>
        /// <param name="Replacement">Replacement text</param>
        public Text SubstituteAllChar(char Replacement, char Replaceable)
        {
            int i, idx = offset;
            for (i = 0; i < length; i++)
            {
                if (text[idx] == Replaceable) text[idx] = Replacement;
                idx++;
            }
            return this;
        }
        /// <summary>
        /// Substitutes a text against a text
        /// </summary>
        public Text SubstituteAllChar(char Replacement, params char[] Replaceable)
        {
            int i, idx = offset;
            char c;
            for (i = 0; i < length; i++)
            {
                // Chars are matched lower-cased, so Replaceable should list lower-case chars.
                c = char.ToLower(text[idx]);
                if (Replaceable.Contains(c)) text[idx] = Replacement;
                idx++;
            }
            return this;
        }

        public Text SubstituteAllChar(char Replacement, Text PrimaryChars)
        {
            return SubstituteAllChar(Replacement, PrimaryChars.ToCharArray());
        }

        public Text SubstituteAllChar(char Replacement, string PrimaryChars)
        {
            return SubstituteAllChar(Replacement, PrimaryChars.ToCharArray());
        }

        #endregion

        #region TEXT - SUBTEXT FUNCTIONS
        /// <summary>Extracts the first "length" characters out of the  text.</summary>
        /// <param name="Length">0 based!</param>
        /// <returns>The left text </returns>
        public Text Lefttext(int Length)
        {
            // Length is capped at the content length. A negative Length is not checked here.
            if (Length > length) Length = length;
            Text txt = new Text(Length);
            txt.AppendRaw(text, offset, Length);
            return txt;
        }
        /// <summary>Extracts the last "length" characters out of the text.</summary>
        /// <param name="Length">0 based!</param>
        /// <returns>The right text</returns>
        public Text Righttext(int Length)
        {
            if (Length > length) Length = length;
            Text txt = new Text(Length);
            txt.AppendRaw(text, offset + length - Length, Length);
            return txt;
        }
        /// <summary>Extracts from "start" to the end ot the text.</summary>
        /// <param name="Start">0 based!</param>
        /// <returns>The sub-part of the text</returns>
        public Text Subtext(int Start)
        {
            return Subtext(Start, this.length - Start);
        }
        /// <summary>Extracts from "start" to "start + Length" of the text.</summary>
        /// <param name="Start">0 based!</param>
        /// <param name="Length">Characters after the Start index</param>
        /// <returns>The sub text</returns>
        public Text Subtext(int Start, int Length)
        {
            // The result is created before the checks, so a Start beyond the end yields an empty
            // text.
            Text txt = new Text(Length);

            if (Start > this.length) return txt;
            // Length is clamped to the chars after Start.
            if (Start + Length > this.length) Length = this.length - Start;
            if (Length <= 0) return txt;

            txt.AppendRaw(text, offset + Start, Length);
            return txt;
        }
        /// <summary>Extracts from "Start" to "End" the text.</summary>
        /// <param name="Start">0 based!</param>
        /// <param name="End">From 0 to this point, the length is (End - Start)</param>
        /// <returns>The text</returns>
        public Text SubtextFrom(int Start, int End)
        {
            // End is exclusive. For example, Start 2 and End 5 give 3 chars.
            return Subtext(Start, End - Start);
        }

        /// <summary>Converts a Text text to a .NET string</summary>
        /// <returns>The text content as .NET string object as local buffer</returns>		
        public override String ToString()
        {
            // A disposed or unallocated text converts to "".
            if (this.text == null) return "";
            if (this.length <= 0) return "";

            try
            {
                return new string(this.text, this.offset, this.length);
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        #region  TEXT - BUFFER OPERATIONS
        /// <summary>Clears the text buffer </summary>
        /// <remarks>The buffer is not realsed even if the text is empty</remarks>
        public Text Clear()
        {
            // The buffer is kept. Only the window resets, and offset goes back to one block so the
            // full headroom is available for Prepend again.
            this.length = 0;
            this.offset = granulation;
            return this;
        }

        /// <summary>
        /// Exposes the whole backing buffer, headroom and spare room included. Only chars from
        /// Offset for Length count as content.
        /// </summary>
        public char[] Value { get { return this.text; } }
        #endregion

        #region TEXT - BUFFER PROPERTIES
        /// <summary>This read-only property gives a char representation of the text text on position Index</summary>
        public char this[int Index]
        {
            // Index is relative to the content start and is not checked against length. Reads past
            // the content return stale buffer chars.
            get { return text[offset + Index]; }
        }

        /// <summary>
        /// Sets how many buffers the shared pool can hold, and the setting applies to all
        /// instances.
        /// </summary>
        public static int CacheLines { get { return cached.Capacity; } set { cached.Capacity = value; } }
        public int Length
        {
            get { return this.length; }
            set
            {
                // The new length must leave the content inside the buffer. Truncate uses this
                // setter, so a value at or beyond the remaining capacity throws.
                if (value < 0 || value >= (text.Length - offset)) throw new Exception("lannevik.Types.Text - Invalid length: " + value.ToString());
                this.length = value;
            }
        }


        /// <summary>This read-only property should not be used but can be useful.</summary>
        /// <remarks>The property gives access to the data pointer but also has an offset (padding).
        /// For this reason Text -> Char operation should not be used and replaced by the ToChar() method.</remarks>
        public int Offset { get { return this.offset; } }
        /// <summary>
        /// Same whole buffer as Value. Read it through Offset and Length.
        /// </summary>
        public char[] CharArray { get { return this.text; } }
        #endregion

        #region TEXT - OPERATORS
        /// <summary>
        /// Creates a new text with the left and right side text
        /// </summary>
        public static Text operator +(Text Left, Text Right)
        {
            // Builds a new text. Neither operand is changed.
            Text tx = new Text(Left.length + Right.Length);
            tx.AppendRaw(Left.text, Left.offset, Left.length);
            tx.AppendRaw(Right.text, Right.offset, Right.length);
            return tx;
        }
        /// <summary>
        /// Creates a new text with the left and right side text
        /// </summary>
        public static Text operator +(Text Left, string Right)
        {
            Text tx = new Text(Left.length + Right.Length);
            tx.AppendRaw(Left.text, Left.offset, Left.length);
            tx.AppendString(Right);
            return tx;
        }
        /// <summary>
        /// Appends a text to the left side text and returns the new text
        /// </summary>
        public static Text operator &(Text Left, Text Right)
        {
            // Unlike +, & appends to the left operand and returns that same instance.
            return Left.AppendText(Right);
        }

		public static Text operator &(Text Left, char Right)
		{
			return Left.AppendChar(Right);
		}

		public static Text operator &(Text Left, string Right)
        {
            return Left.AppendString(Right);
        }

        #endregion

        #region TEXT - TRIM FUNCTIONS
        /// <summary>
        /// Returns the count of chars up to and including the last char not in TrimCharacters. It
        /// is 0 when all chars are trim chars.
        /// </summary>
        private int GetTrimEndLength(params char[] TrimCharacters)
        {
            int count = length;
            for (int i = (offset + length) - 1; count > 0; count--, i--)
            {
                if (!TrimCharacters.Contains(text[i])) break;
            }
            return count;
        }
        /// <summary>
        /// Returns how many leading chars are trim chars. It equals length when all are.
        /// </summary>
        private int GetTrimStartLength(params char[] TrimCharacters)
        {
            int count = 0;
            for (int i = offset; count < length; count++, i++)
            {
                if (!TrimCharacters.Contains(text[i])) break;
            }
            return count;
        }


        private bool CharArrayContains(char Contains, params char[] CharArray)
        {
            foreach (char ch in CharArray)
            {
                if (ch == Contains) return true;
            }
            return false;
        }

        /// <summary>Cuts selected heading and trailing characters</summary>
        /// <returns>self</returns>		
        public Text TrimEnd(params char[] Trim)
        {
            for (int i = (offset + length) - 1; (length > 0) && (CharArrayContains(text[i], Trim)); i--)
                length--;

            // When everything is trimmed, offset resets to one block so the next prepend has its
            // headroom back.
            if (length == 0) offset = granulation;

            return this;
        }

        /// <summary>Cuts selected heading and trailing characters</summary>
        /// <returns>self</returns>		
        public Text TrimStart(params char[] Trim)
        {
            int cnt = 0;
            int i = offset;
            while ((cnt < length) && (Trim.Contains(text[i])))
            {
                cnt++;
                i++;
            }
            if (cnt == 0) return this;
            // Trimming the front only moves the window start, and no chars are copied. The
            // headroom grows by cnt.
            this.offset = i;
            this.length -= cnt;
            if (length == 0) offset = granulation;
            return this;
        }

        /// <summary>
        /// Cuts selected heading and trailing characters
        /// </summary>
        /// <returns>self</returns>		
        public Text Trim(params char[] Trim)
        {
            // Without arguments, only spaces and tabs are trimmed.
            if (Trim.Length == 0) Trim = new char[] { ' ', '\t' };

            // The end is trimmed first, so TrimStart scans only the remaining content.
            this.TrimEnd(Trim);
            this.TrimStart(Trim);
            return this;
        }

        /// <summary>
        /// Cuts selected heading and trailing characters
        /// </summary>
        /// <returns>self</returns>		
        public Text Trim(TrimMode Mode)
        {
            // Builds the trim set from the mode flags. None yields an empty set, and then nothing
            // is trimmed.
            Text txt = new Text();
            if ((Mode & TrimMode.WhiteSpaces) != 0) txt.AppendChar(' ', '\t');
            if ((Mode & TrimMode.CarrigeReturns) != 0) txt.AppendChar('\r');
            if ((Mode & TrimMode.LineFeeds) != 0) txt.AppendChar('\n');
            var tc = txt.ToCharArray();

            this.TrimEnd(tc);
            this.TrimStart(tc);
            return this;
        }

        /// <summary>
        /// Clone the text and cuts selected heading and trailing characters
        /// </summary>
        public Text TrimClone(params char[] Trim)
        {
            // Leaves this text unchanged and returns the trimmed copy. If nothing remains, an
            // empty text is returned.
            int start = GetTrimStartLength(Trim);
            int end = GetTrimEndLength(Trim);

            int len = end - start;
            if (len <= 0) return new Text();

            Text txt = new Text(len);
            txt.AppendRaw(text, offset + start, len);
            return txt;
        }

		/// <returns>self</returns>		
		public Text Truncate(int Index)
        {
            Length = Index;
            return this;
        }

        /// <summary>Removes Length Characters From the Text</summary>
        /// <param name="Length">Length</param>
        /// <remarks>Be careful, all out of scope informations are definitive lost</remarks>
        public Text TruncateRear(int Length)
        {
            int i = GenericMajorMinor.Minor(Length, this.length);
            this.length -= i;
            if (this.length == 0) offset = granulation;
            return this;
        }
        /// <summary>Removes Length Characters From the Text</summary>
        /// <param name="Length">Length</param>
        /// <remarks>Be careful, all out of scope informations are definitive lost</remarks>
        public Text TruncateFront(int Length)
        {
            int i = GenericMajorMinor.Minor(Length, this.length);
            // As in TrimStart, the front cut only advances offset, and no data moves.
            this.offset += i;
            this.length -= i;
            if (this.length == 0) offset = granulation;
            return this;
        }

        /// <summary>
        /// Finds the first index of the Text, and cuts rearward or forward selected characters
        /// </summary>
        public Text Truncate(Text Text, Order Order = Order.Backward, Order SearchOrder = Order.Backward, bool KeepUpIfNotFound = true)
        {
            return Truncate(Text, 0, Order, SearchOrder, KeepUpIfNotFound);
        }
        /// <summary>
        /// Finds the index of the Text, and cuts rearward or forward selected characters
        /// </summary>
        public Text Truncate(Text Text, int Offset, Order TruncateOrder = Order.Backward, Order SearchOrder = Order.Backward, bool KeepUpIfNotFound = true)
        {
            int idx;
            // A backward search takes the last match counted from the end by Offset, while a
            // forward search takes the first match from Offset.
            if (SearchOrder == Order.Backward) idx = LastIndexOf(Text, Offset);
            else idx = IndexOf(Text, Offset);
            if (idx == -1)
            {
                // When nothing is found, the text stays as it is by default. Otherwise idx 0
                // truncates everything in backward mode.
                if (KeepUpIfNotFound) return this;
                else idx = 0;
            }

            if (TruncateOrder == Order.Backward)
            {
                // Backward truncation keeps only what is in front of the match.
                this.length = idx;
                if (this.length == 0) this.offset = granulation;
            }
            else
            {
                // Forward truncation drops everything up to and including the match by moving the
                // window start.
                idx += Text.length;
                this.length -= idx;
                this.offset += idx;
                if (this.length == 0) this.offset = granulation;
            }
            return this;
        }
        #endregion

        #region TEXT - CONVERSION FUNCTIONS
        /// <summary>
        /// Converts all text to UpperCase
        /// </summary>
        public Text ToUpper()
        {
            // Changes this text in place.
            int i, idx = offset;
            for (i = 0; i < length; i++)
            {
                text[idx] = char.ToUpper(text[idx]);
                idx++;
            }

            return this;
        }

        /// <summary>
        /// Returns an upper-cased copy, and this text is unchanged.
        /// </summary>
        public Text ToUpperNT()
        {
            int i, no, idx_tx;
            Text txt = new Text(length);

            idx_tx = txt.offset;
            no = offset;
            for (i = 0; i < length; i++)
            {
                txt.text[idx_tx] = char.ToUpper(text[no]);
                idx_tx++;
                no++;
            }
            txt.length = length;

            return txt;
        }
        /// <summary>
        /// Converts all text to LowerCase
        /// </summary>
        public Text ToLower()
        {
            int i, idx = offset;
            for (i = 0; i < length; i++)
            {
                text[idx] = char.ToLower(text[idx]);
                idx++;
            }

            return this;
        }

        /// <summary>
        /// Returns a lower-cased copy, and this text is unchanged.
        /// </summary>
        public Text CloneToLower()
        {
            int i, old, idx_tx;
            Text txt = new Text(length);

            idx_tx = txt.offset;
            old = offset;
            for (i = 0; i < length; i++)
            {
                txt.text[idx_tx] = char.ToLower(text[old]);
                idx_tx++;
                old++;
            }
            txt.length = length;

            return txt;
        }

        /// <summary>
        /// Removes every '_' and upper-cases the char that follows it (and the first char),
        /// lower-casing all others. For example, "my_name" becomes "MyName". The text is compacted
        /// in place because the write index never runs ahead of the read index.
        /// </summary>
        public Text ToUpLower()
        {
            bool upper_next = true;
            int i;
            char cur;
            int idx = offset;
            int old = offset;

            for (i = 0; i < length; i++)
            {
                cur = text[old];

                if (cur == '_') upper_next = true;
                else
                {
                    if (upper_next) { text[idx] = char.ToUpper(cur); upper_next = false; }
                    else text[idx] = char.ToLower(cur);
                    idx++;
                }
                old++;
            }
            // The new length counts only the chars written back, which is the old length minus the
            // removed '_' chars.
            length = idx - offset;
            return this;
        }
        /// <summary>
        /// Converts a certain format to a readable format e.g. CamelCase to Camel_Case
        /// </summary>
        /// <returns>the same object</returns>
        public Text ToBlankedLower()
        {
            char c;
            int lenght = offset;
            int i;
            int s;
            int lng = length;

            // First pass counts upper-case chars from the second char on, because each one gains a
            // '_' in front. For example, "CamelCase" (9 chars) becomes "camel_case" (10 chars).
            for (i = 1; i < length; i++)
            {
                if (char.IsUpper(text[lenght])) lng++;
                lenght++;
            }

            // The new content starts one block into the buffer, which matches the usual front
            // headroom.
            int space = granulation;
            char[] tmp = cached.Pop(lng + space);

            lenght = offset;
            s = space;
            for (i = 0; i < length; i++)
            {
                c = text[lenght];

                if (char.IsUpper(c))
                {
                    if (i > 0)
                    {
                        tmp[s] = '_';
                        s++;
                    }
                    tmp[s] = char.ToLower(c);
                }
                else tmp[s] = c;

                s++;
                lenght++;
            }

            // The widened buffer replaces the current one, and the old buffer returns to the pool.
            cached.Push(text);
            this.text = tmp;
            this.offset = space;
            this.length = lng;
            return this;
        }
        #endregion

        /// <summary>
        /// Returns the buffer to the shared pool once. After that the instance holds no buffer, and
        /// further use is not valid.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose must not push the same buffer to the pool twice.
            if (disposed) return;

            if (disposing)
            {
                if (text != null)
                {
                    cached.Push(text);
                    text = null;
                    length = 0;
                }

                disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Forward scans from the start and Backward from the end. Offsets for Backward count from
        /// the end.
        /// </summary>
        public enum Order
        {
            Forward = 1,
            Backward = 2,
            First = Forward,
            Next = Forward,
            Last = Backward,
            Desc = Backward,
            Reverse = Backward,
            Rightmost = Backward
        }

        /// <summary>
        /// Flags. All covers spaces, tabs, carriage returns and line feeds.
        /// </summary>
        public enum TrimMode
        {
            None = 0,
            WhiteSpaces = 1,
            LineFeeds = 2,
            CarrigeReturns = 4,
            All = 255
        }
    }
}
