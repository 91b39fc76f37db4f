/*
 * Implements Text, a mutable character string kept in a char array larger than its content: the
 * characters sit from index offset for length positions, with a gap before them so that prepending
 * and cutting from the front can move offset instead of copying. Arrays come from a static
 * BufferCache shared by all instances. Growing, every rebuilding method and Dispose push the old
 * array back and adopt a new one. Most editing methods change the instance in place and return it
 * for chaining, while Subtext, Clone, the clone-returning methods and the + operators build new
 * instances. Arguments of other types become Text through TypeDispatcher, which passes a Text
 * argument through as the same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using lannevik.File;
using lannevik.Generic;
using lannevik.Generic.Adapter;
using lannevik.Math;
using lannevik.Parse.Csv;
using lannevik.Structure;
using lannevik.Universal;
using lannevik.x86;


namespace lannevik.Types
{
    /// <summary>
    /// The DebuggerDisplay attribute makes the debugger show the result of the DebuggerDisplay
    /// method without quotes, so long contents appear shortened. Enumeration yields the characters
    /// of the live range, and Dispose hands the buffer back to the shared cache.
    /// </summary>
    [CompactClassAttrib(CompactClassTypes.IsCompactClass)]
	[TypeConverter(typeof(TextConverter))]
	[DebuggerDisplay("{DebuggerDisplay(),nq}")]
	public class Text:IDisposable, IEnumerable
	{
		/// <summary>
		/// Backing array; only positions offset to offset+length-1 hold content, and the rest is
		/// spare room on either side. CharArray and Value hand out this same array.
		/// </summary>
		protected internal Char [] text;
		/// <summary>
		/// Pool of arrays shared by every instance. Constructors and ResizeTo draw from it, and
		/// Dispose and every method that swaps in a new buffer feed it. CacheLines reads and sets
		/// its Capacity.
		/// </summary>
		static BufferCache <Char> cached=new BufferCache<Char>(20);
        /// <summary>
        /// Added to a requested size in DetermineSize before it is rounded down to whole granules;
        /// see DetermineSize for the resulting sizes.
        /// </summary>
        private static Int32 determining_granulation = 1536;
        /// <summary>
        /// Unit of buffer sizes and the default front gap: a fresh or emptied instance starts its
        /// content at index 1024.
        /// </summary>
        const Int32 granulation=1024;
		/// <summary>
		/// Number of extra granules ResizeTo adds to the requested size, so a growing append asks
		/// for about 8192 spare characters beyond what it needs.
		/// </summary>
		const Int32 blocks=8;
		/// <summary>
		/// One more granule added in DetermineSize, which becomes the front gap used by the default
		/// offset.
		/// </summary>
		const Int32 offset_blocks=1;
		/// <summary>
		/// Start of the content inside text. It goes back to granulation when trimming, truncation
		/// or Clear empties the content, and after ResizeTo.
		/// </summary>
		Int32 offset=granulation;
		Int32 length;
		/// <summary>
		/// Set by Dispose(bool) so the buffer is pushed back to the cache only once.
		/// </summary>
		Boolean disposed=false;
		/// <summary>
		/// Instance form of the static case-insensitive comparison, with this as the left side; Len
		/// bounds the number of characters examined.
		/// </summary>
		public Int32 CompareCaseInsensitve(Int32  LeftStart, Text Right, Int32 RightStart, Int32 Len)
		{
			return(CompareCaseInsensitive(this,LeftStart,Right,RightStart,Len));
		}
		/// <summary>
		/// Compares up to Len characters from LeftStart and RightStart, and a null Right gives 1.
		/// Each step first checks whether either side has run out: both at or past their end gives
		/// 0, only the left gives -1, only the right gives 1. Characters that differ as stored are
		/// compared again after Char.ToLower, and the first difference still left is returned as a
		/// raw char difference, not clamped to -1 or 1. Example: "Abc" against "abd" with Len 3
		/// passes 'A'/'a' and 'b'/'b', then returns 'c'-'d' = -1.
		/// </summary>
		public static Int32 CompareCaseInsensitive(Text Left, Int32  LeftStart, Text Right, Int32 RightStart, Int32 Len)
		{
			if(Right.IsNull())
				return(1);
			Char l,r;
			Int32 result=0;
			Int32 i;
			// include_left and include_right are array positions; x and y are the matching
			// positions inside each live range and drive the end checks.
			Int32 include_left,x=LeftStart;
			Int32 include_right,y=RightStart;
			include_left=Left.offset+LeftStart;
			include_right=Right.offset+RightStart;
			for(i=0;i<Len;i++)
			{
				if(x==Left.length && y==Right.length)
				{
					return(0);
				}
				else if(x>=Left.length && y>=Right.length)
				{
					return(0);
				}
				else if(x>=Left.length && y<Right.length)
				{
					return(-1);
				}
				else if(y>=Right.length && x<Left.length)
				{
					return(1);
				}
				l=Left.text[include_left];
				r=Right.text[include_right];
				result=l-r;
				if(result!=0)
				{
					// Culture-sensitive lowering here, whereas the case-insensitive branch of
					// Compare uses ToLowerInvariant.
					result=Char.ToLower(l)-Char.ToLower(r);
					if(result!=0)
						return result;
				}
				include_left++;
				x++;
				include_right++;
				y++;
			}
			return(result);
		}
		public Int32 CompareToCaseInsensitive(Text Text)
		{
			return CompareToCaseInsensitive(0,Text);
		}
		public Int32 CompareCaseInsensitive(Object Text)
		{
			return(CompareCaseInsensitive(this,Text));
		}
		public Int32 CompareToCaseInsensitive(Int32  LeftStart, Text Text)
		{
			if(Text.IsNull())
				return(1);
			// The count passed on comes from Numeric.Major of the right text's length and the
			// characters left after LeftStart; the end checks in the loop stop the scan once
			// either side runs out.
			int len=lannevik.Basic.Numeric.Major(Text.length,length-LeftStart);
			return CompareCaseInsensitive(this,LeftStart,Text,0,len);
		}
		public static Int32 CompareCaseInsensitive(Object Left,Object Right)
		{
			// Both arguments go through TypeDispatcher, so strings, chars, char arrays and any
			// object's ToString can be compared, and null becomes an empty Text.
			Text l = TypeDispatcher (Left);
			Text r = TypeDispatcher (Right);
			return CompareCaseInsensitive(l,0,r,0,lannevik.Basic.Numeric.Major(l.length,r.length));
		}
		public string DebuggerDisplay()
		{
			// Contents longer than granulation are shown as their first 255 characters followed by
			// "...".
			if (this.length > granulation)
				return Subtext (0, 255).ToString () + "...";
			return ToString ();
		}

		/// <summary>
		/// Appends NameOf followed by ="Value"; or, with Quotes false, =Value; and a null Value as
		/// =null; so repeated calls build a list such as Id="7"; Name=null; .
		/// </summary>
		public Text AppendDebuggerDisplay (string NameOf, object Value, bool Quotes=true)
		{
			this.AppendString (NameOf);
			if (Value == null) 
			{
				this.AppendString ("=null; ");
				return this;
			}
			if (Quotes)
				this.AppendString ("=\"", Value.ToString (), "\"; ");
			else
				this.AppendString ("=", Value.ToString (), "; ");
			return this;
		}

		public Text XmlEncode(Boolean ForceUtfEncoding=false)
		{
			// Text(-1) takes no array from the cache; the array returned by UnsafeFixes.XmlEncode
			// becomes the buffer, and result.length goes by ref so the call can set the encoded
			// length. The result keeps its default offset of granulation, so its content is read
			// from that index of the returned array.
			Text result = new Text(-1);
			result.length=this.length;
			result.text = UnsafeFixes.XmlEncode(text, offset, granulation, granulation, ref result.length, ForceUtfEncoding);
			return result;
		}
		public static Text XmlEncode(Text Text, Boolean ForceUtfEncoding=false)
		{
			Text result = new Text(-1);
			result.length=Text.length;
			result.text = UnsafeFixes.XmlEncode(Text.text, Text.offset, granulation, granulation, ref result.length, ForceUtfEncoding);
			return result;
		}
		public Text XmlDecode(Boolean ForceUtfEncoding=false)
		{
			// Same pattern as XmlEncode: the decoded array and length go into a new instance and
			// this stays unchanged.
			Text result = new Text(length);
			result.length=this.length;
			result.text = UnsafeFixes.XmlDecode(text, offset, granulation, granulation, ref result.length);
			return result;
		}
		public static Text XmlDecode(Text Text, Boolean ForceUtfEncoding=false)
		{
			Text result = new Text(Text.length);
			result.length=Text.length;
			result.text = UnsafeFixes.XmlDecode(Text.text, Text.offset, granulation, granulation, ref result.length);
			return result;
		}
		/// <summary>
		/// Compares the last Sample.length characters with Sample; a sample longer than this text
		/// gives false before any comparison.
		/// </summary>
		public Boolean EndsWith(Text Sample, Boolean CaseSensitive)
		{
			if(this.length-Sample.length<0)
				return(false);
			if(CaseSensitive==true)
				return (this.Compare (this.length - Sample.length, Sample, 0, Sample.length, true) == 0);
			return(this.Compare (this.length - Sample.length, Sample, 0, Sample.length, false) == 0);
		}
		/// <summary>
		/// Compares the first Sample.length characters with Sample, again after rejecting samples
		/// longer than this text.
		/// </summary>
		public Boolean StartsWith(Text Sample, Boolean CaseSensitive)
		{
			if(this.length-Sample.length<0)
				return(false);
			if(CaseSensitive==true)
				return (this.Compare (0, Sample, 0, Sample.length, true) == 0);
			return(this.Compare (0, Sample, 0, Sample.length, false) == 0);
		}
		/// <summary>
		/// Yields the live characters in order, each boxed because the enumerator is the
		/// non-generic IEnumerator.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			for(int i=0;i<this.length;i++)
				yield return this.text[i+this.offset];
		}
		/// <summary>
		/// Appends Count copies of FillChar. ResizeTo runs on every call, even when room exists, so
		/// the content always moves to a new array with the default front gap before the fill is
		/// written after it.
		/// </summary>
		public void Fill(Int32 Count, Char FillChar=' ')
		{
			ResizeTo(this.length+Count);
			int start = this.offset + this.length;
			for(int i=0;i<Count;i++)
			{
				this.text[start] = FillChar;
				start++;
			}
			this.length+=Count;
		}
		/// <summary>
		/// Splits at every occurrence of SplitString, searching again just past each match, until
		/// MaxSplits pieces have been cut (0 means no limit); whatever follows the last cut is the
		/// final piece. Pieces are trimmed per Trim and dropped when empty if SkipEmptyEntries is
		/// set. Example: "a,,b" split at "," with SkipEmptyEntries cuts "a" at 1, an empty piece at
		/// 2 that is dropped, then leaves "b".
		/// </summary>
		public xList<Text> Split(string SplitString, Boolean SkipEmptyEntries, TrimMode Trim, Int32 MaxSplits)
		{
			Int32 split_string_length,
				  newindex,
				  new_end_index,
				  split_counter;
			xList<Text> split_list = new xList<Text>();
			Text new_text = new Text ();
			split_counter = 0;
			newindex = 0;
			new_end_index = 0;
			split_string_length = SplitString.Length;
			// IndexOf takes a Text, so SplitString is converted by the implicit string operator on
			// each loop test.
			while ((MaxSplits == 0 || split_counter < MaxSplits) &&
				   (newindex=(IndexOf(SplitString,newindex))) >= 0)
			{
				split_counter++;
				new_text = this.Subtext(new_end_index,newindex - new_end_index);
				newindex += split_string_length;
				new_end_index = newindex;
				if (Trim != TrimMode.None)
					new_text.Trim (Trim);
				if (!SkipEmptyEntries || new_text.length > 0)
					split_list.Add (new_text);
			}
			new_text = this.Subtext(new_end_index);
			if (Trim != TrimMode.None)
				new_text.Trim (Trim);
			if (!SkipEmptyEntries || new_text.length > 0)
				split_list.Add (new_text);
			return split_list;
		}
		/// <summary>
		/// Single-separator form of the character split below.
		/// </summary>
		public xList<Text> Split(char SplitChar, Boolean SkipEmptyEntries, Boolean Trim, Int32 MaxSplits=0, char EncloseChar='\0')
		{
			return Split (new char[] { SplitChar }, SkipEmptyEntries, Trim, MaxSplits, EncloseChar);
		}
		/// <summary>
		/// Walks the characters once, copying each into the current piece unless it is a separator
		/// outside an enclosed section. EncloseChar, when not '\0', toggles the enclosed state and
		/// is itself kept, so 'a,"b,c",d' split at ',' with '"' gives a, "b,c" and d. With
		/// SkipEmptyEntries a separator that ends an empty piece adds nothing. Once MaxSplits
		/// pieces are in the list the method returns at once, so the characters after that
		/// separator are not added to the list.
		/// </summary>
		public xList<Text> Split(char[] SplitChar, Boolean SkipEmptyEntries, Boolean Trim, Int32 MaxSplits=0, char EncloseChar='\0')
		{
			bool isEnclose = false;
			xList<Text> split_list = new xList<Text> ();
			Text new_text = new Text ();
			for(int I = 0; I < this.length; I++) 
			{
				char ch = this.text [this.offset + I];
				if (EncloseChar != '\0' && ch == EncloseChar)
					isEnclose = !isEnclose;
				if (!SplitChar.Contains (ch) || isEnclose)
				{
					// The piece grows in 8192-character steps when its next write position would
					// pass the end of its array, because the write below goes straight into the
					// array.
					if (new_text.offset + new_text.length >= new_text.text.Length)
						new_text.ResizeAdd (8192);
					new_text.text [new_text.offset + new_text.length] = ch;
					new_text.length++;
				}
				else if (new_text.length > 0 || !SkipEmptyEntries)
				{
					if (Trim)
						new_text.Trim ();
					split_list.Add (new_text);
					// A fresh Text for the next piece, since the finished one now belongs to the
					// list.
					new_text = new Text ();
					if (MaxSplits > 0 && split_list.Count >= MaxSplits)
						return split_list;
				}
			}
			// Final piece after the last separator; without SkipEmptyEntries a trailing separator
			// produces an empty last piece.
			if (new_text.length > 0 || !SkipEmptyEntries) {
				if (Trim)
					new_text.Trim ();
				split_list.Add (new_text);
			}
			return split_list;
		}
		/// <summary>
		/// Uses SplitOrder as the delivery order too.
		/// </summary>
		public Text Split(char SplitChar, Boolean SkipEmptyEntries, Boolean Trim, Text.Order SplitOrder)
		{
			return Split (SplitChar, SkipEmptyEntries, Trim, SplitOrder, SplitOrder);
		}
		public Text Split(char SplitChar, Boolean SkipEmptyEntries, Boolean Trim, Text.Order SplitOrder, Text.Order DeliveryOrder)
		{
			return Split (new char[] { SplitChar }, SkipEmptyEntries, Trim, SplitOrder, DeliveryOrder);
		}
		/// <summary>
		/// Returns one side of a single split. Forward: the piece before the first separator, or
		/// with Backward delivery everything after it. Backward: the text after the last separator
		/// (Backward delivery) or before it (Forward delivery). When the last separator is the
		/// final character, SkipEmptyEntries off returns an empty Text; on, the search continues
		/// before it and that final character is left out. Example: "a.b.c" gives "c", or "a.b"
		/// with Forward delivery; "a.b." with Backward/Backward and SkipEmptyEntries gives "b".
		/// Without any separator a copy of the whole text comes back.
		/// </summary>
		public Text Split(char[] SplitChar, Boolean SkipEmptyEntries, Boolean Trim, Text.Order SplitOrder, Text.Order DeliveryOrder)
		{
			Int32 newindex;
			if (SplitOrder == Order.Forward)
			{
				// MaxSplits 1 stops after the first piece, so only element 0 is used.
				List<Text> split_list = Split (SplitChar, SkipEmptyEntries, Trim,1);
				if (split_list.Count > 0)
				{
					if (DeliveryOrder == Order.Forward)
						return(split_list [0]);
					newindex = this.IndexOfChar (0, Order.Forward, SplitChar);
					Text rest_text = newindex >= 0 ? this.Subtext (newindex + 1) : Clone ();
					if (Trim)
						rest_text.Trim ();
					return rest_text;
				}
				return new Text ();
			}
			Int32  PreOffset = 0;
			// Multiple 0 is raised to 1 inside IndexOfChar, so this finds the last separator.
			newindex = this.IndexOfChar (0,0,SplitOrder,SplitChar);
			if (newindex == this.length - 1) 
			{
				if (!SkipEmptyEntries)
					return new Text ();
				PreOffset = 1;
				// Offset 1 starts the backward scan one position before the final character.
				newindex = this.IndexOfChar (1,0,SplitOrder,SplitChar);
			}
			if (newindex == -1)
			{
				Text splittext = Clone ();
				if (Trim)
					splittext.Trim ();
				return splittext;
			}
			Text string_result;
			if(DeliveryOrder == Order.Backward)
			{
				// Copies from just after the separator to the end, less the final character when
				// PreOffset is 1.
				string_result = new Text (this.length - newindex);
				string_result.AppendRaw (this.text, this.offset+newindex + 1, this.length - newindex-1-PreOffset);
			}
			else
			{
				string_result = new Text (newindex);
				string_result.AppendRaw (this.text, this.offset, newindex);
			}
			if (Trim)
				string_result.Trim ();
			return string_result;
		}
		/// <summary>
		/// Cuts at chosen occurrences of SplitChar: for each value in Indices, IndexOfChar counts
		/// that many separators from the current start, the text up to the found one becomes a
		/// piece, and the start moves past it. Counting begins afresh at each new start, so Indices
		/// 1,2 on "a,b,c,d" give "a", "b,c" and the rest "d". The remainder is added without
		/// trimming or the empty check. Backward delivery inserts each piece at the front,
		/// reversing the list. Only Forward SplitOrder is handled; any other order returns an empty
		/// list.
		/// </summary>
		public xList<Text> Split(char SplitChar, Boolean SkipEmptyEntries, Boolean Trim, Text.Order SplitOrder, Text.Order DeliveryOrder, params Int32[] Indices)
		{
			Int32 u,newindex;
			xList<Text> split_list=new xList<Text>();
			if(SplitOrder==Order.Forward)
			{
				Int32 start=0;
				for(u=0;u<Indices.Length;u++)
				{
					newindex=this.IndexOfChar(start,Indices[u],Order.Forward,SplitChar);
					if(newindex>=0)
					{
						Text split=this.Subtext(start,newindex-start);
						if (Trim)
							split.Trim ();
						if(split.length>0 || !SkipEmptyEntries)
						{
							if(DeliveryOrder==Order.Forward)
								split_list.Add(split);
							else
								split_list.Insert(0,split);
						}
						start=newindex+1;
					}
				}
				if(start<this.length)
				{
					Text split=this.Subtext(start);
					if(DeliveryOrder==Order.Forward)
						split_list.Add(split);
					else
						split_list.Insert(0,split);
				}
			}

			return split_list;
		}
		/// <summary>
		/// Overwrites in place the FindIndex-th occurrence, counting from 0; the lengths must match
		/// because nothing is shifted. Each round resumes just after the previous match, so matches
		/// do not overlap. Example: "x-x-x" with "x" to "y" and FindIndex 1: the first round finds
		/// 0, the second starts at 1 and finds 2, giving "x-y-x". Running out of room or matches
		/// returns this unchanged.
		/// </summary>
		public Text Substitute(String Replaceable, Text Replacement, Int32 FindIndex)
		{
			if (Replaceable.Length != Replacement.Length)
				throw new Exception("Paramter-Fehler: FindItem und ReplaceItem müssen exakt die selbe Länge haben.");
			// Starting one length before 0 lets the first round's increment land on index 0.
			Int32 start = -Replaceable.Length;
			Int32 cnt = -1;
			do
			{
				start += Replaceable.Length;
				if (start + Replaceable.Length > this.length)
					return this;
				cnt++;
				start = this.IndexOf(Replaceable, start);
				if (start == -1)
					return this;
			}
			while (cnt < FindIndex);
			Array.Copy (Replacement.text, Replacement.offset, this.text, this.offset + start, Replacement.Length);			
			return this;
		}		
		public Text Substitute(Object Replaceable, Object Replacement, Int32 FindIndex)
		{
			// Replaceable goes through TypeDispatcher and back to string through the implicit
			// operator.
			return(Substitute((string)TypeDispatcher(Replaceable),TypeDispatcher(Replacement),FindIndex));
		}
		/// <summary>
		/// Overwrites every non-overlapping occurrence of Replaceable in place, left to right;
		/// lengths must match since nothing is shifted.
		/// </summary>
		public Text Substitute(Text Replaceable, Text Replacement)
		{
			if (Replaceable.Length != Replacement.Length) 
				throw new Exception("Paramter-Fehler: FindItem und ReplaceItem müssen exakt die selbe Länge haben.");
			int start = this.IndexOf (Replaceable, 0);
			if (start == -1)
				return this;
			int to = 0; 
			while (start != -1) 
			{
				Array.Copy (Replacement.text, Replacement.offset, this.text, this.offset + start, Replacement.length);
				to = start + Replaceable.Length;
				start = IndexOf(Replaceable, to);
			}
			return this;
		}
		public Text Substitute(Object Replaceable, Object Replacement)
		{
			return(Substitute(TypeDispatcher(Replaceable),TypeDispatcher(Replacement)));
		}
		/// <summary>
		/// Overwrites Replacement.length characters starting at Start; it throws when the
		/// replacement would run past the current length.
		/// </summary>
		public Text Substitute(Int32 Start, Text Replacement)
		{
			if(Start>this.length-Replacement.length)
				throw new Exception("Lengths do not fit together!");
			Array.Copy (Replacement.text,Replacement.offset,this.text,this.offset+Start,Replacement.length);
			return(this);
		}
		/// <summary>
		/// Replaces in place every character that Char.IsLetterOrDigit rejects, except space, '_'
		/// and '-'. Unlike ToSpecialChar, letters and digits outside ASCII are kept.
		/// </summary>
		public Text SubstituteCriticalChar(Char Replacement)
		{
			for(int i=0;i<this.length;i++)
			{
				Char c = this.text[i+this.offset];
				if (!Char.IsLetterOrDigit (c)) 
				{
					if (c != ' ' && c != '_' && c != '-')
						this.text [i + this.offset] = Replacement;
				}
			}
			return this;
		}
		/// <summary>
		/// Argument order: Replacement comes first and the character looked for second.
		/// </summary>
		public Text SubstituteAllChar(Char Replacement, Char Replaceable)
		{
			int i;
			int start = this.offset;
			for (i = 0; i < this.length; i++) 
			{
				if (this.text [start] == Replaceable)
					this.text [start] = Replacement;
				start++;
			}
			return(this);
		}
		/// <summary>
		/// Each character is lowered before the lookup, so list entries should be lowercase: 'x' in
		/// the list replaces both 'x' and 'X'.
		/// </summary>
		public Text SubstituteAllChar(Char Replacement, params Char[] Replaceable)
		{
			int i;
			int start = this.offset;
			for (i = 0; i < this.length; i++) 
			{
				Char c = Char.ToLower (this.text [start]);
				if(Replaceable.Contains (c))
					this.text [start] = Replacement;
				start++;
			}
			return(this);
		}
		public Text SubstituteAllChar(Char Replacement, Text PrimaryChars)
		{
			return(this.SubstituteAllChar(Replacement,PrimaryChars.ToCharArray()));
		}
		public Text SubstituteAllChar(Char Replacement, String PrimaryChars)
		{
			return(this.SubstituteAllChar(Replacement,PrimaryChars.ToCharArray()));
		}
		/// <summary>
		/// Copies Length characters to just after the current content and extends length. It makes
		/// no capacity check, so every caller first calls ResizeAdd or creates the target with a
		/// size that DetermineSize makes large enough.
		/// </summary>
		void AppendRaw(char[] Text, int SourceIndex, int Length)
		{
			Array.Copy (Text, SourceIndex, this.text, this.offset + this.length, Length);
			this.length+=Length;
		}
        /// <summary>
        /// Appends each argument by its exact runtime type: Text, ImmutableText, string, char array
        /// and char have their own paths, and anything else goes through ToString. Null entries are
        /// skipped, and an exception while appending one entry is swallowed so the remaining
        /// entries are still appended.
        /// </summary>
        public Text Append(params Object[] Text)
        {
            if (Text == null)
				return this;
			foreach (Object obj in Text) 
			{
				if (obj != null) 
				{
					try
					{
						Type item_type = obj.GetType ();
						if (item_type == typeof(Text)) 
							this.AppendText(obj as Text);
						else if (item_type == typeof(ImmutableText)) 
							this.AppendImmutableText(obj as ImmutableText);
						else if (item_type == typeof(String)) 
							this.AppendString (obj as String);
						else if (item_type == typeof(char[])) 
							this.AppendChars (obj as char[]);
						else if (item_type == typeof(char)) 
							this.AppendChar ((char) obj);
						else
							this.AppendString (obj.ToString ());
					}
					catch(Exception){}
				}
			}
			return this;
		}
		/// <summary>
		/// Room for all characters is requested once before the loop writes them one by one.
		/// </summary>
		public Text AppendChar(params Char[] Char)
		{
			this.ResizeAdd(Char.Length);
			foreach (Char C in Char) 
			{
				this.text[this.length+this.offset]=C;
				this.length++;
			}
			return this;
		}
		public Text AppendChars(params Char[] Chars)
		{
			this.ResizeAdd(Chars.Length);
			this.AppendRaw(Chars,0,Chars.Length);
			return(this);
		}
		public Text AppendChar(char[] Chars, int SourceIndex, int Length)
		{
			this.ResizeAdd(Length);
			this.AppendRaw(Chars,SourceIndex,Length);
			return(this);
		}
		/// <summary>
		/// Appends each Text in order through the single-Text overload.
		/// </summary>
		public Text AppendText(params Text[] Text)
		{
			foreach (Text T in Text) 
			{
				this.AppendText(T);
			}
			return(this);
		}
		/// <summary>
		/// An empty argument appends nothing; otherwise room is ensured and the live range of the
		/// argument is copied.
		/// </summary>
		public Text AppendText(Text Text)
		{
			if(Text.IsEmpty()==true)
				return(this);
			this.ResizeAdd(Text.length);
			this.AppendRaw(Text.text,Text.offset,Text.length);
			return(this);
		}
		/// <summary>
		/// ImmutableText content starts at index 0 of its array, unlike Text, which starts at its
		/// offset.
		/// </summary>
		public Text AppendImmutableText(ImmutableText Text)
		{
			if(Text.IsEmpty()==true)
				return(this);
			this.ResizeAdd(Text.Length);
			this.AppendRaw(Text.text,0,Text.Length);
			return(this);
		}
		/// <summary>
		/// Appends the argument from Start to its end; a Start at or past its length appends
		/// nothing.
		/// </summary>
		public Text AppendText(Text Text, int Start)
		{
			if (Start >= Text.length)
				return this;
			this.ResizeAdd(Text.length-Start);
			this.AppendRaw(Text.text,Text.offset+Start, Text.Length-Start);
			return(this);
		}
		/// <summary>
		/// Clamps Length to what remains after Start, so AppendText(t, 2, 100) on a 5-character t
		/// appends its last 3 characters; a non-positive count appends nothing.
		/// </summary>
		public Text AppendText(Text Text, int Start, int Length)
		{
			if (Start >= Text.length || Length <= 0)
				return this;
			if (Start + Length > Text.length)
				Length = Text.length - Start;
			if (Length <= 0)
				return this;
			this.ResizeAdd (Length);
			this.AppendRaw (Text.text,Text.offset+Start,Length);
			return(this);
		}
		/// <summary>
		/// With Trim, spaces, commas, semicolons and tabs are cut from both ends of each argument
		/// before appending, without changing the argument. Example: " ,ab; " yields a start count
		/// of 2 and an end length of 4, so "ab" is appended. An argument made only of such
		/// characters gives an end length below the start count and is skipped. Null and empty
		/// arguments are always skipped.
		/// </summary>
		public Text AppendText(Boolean Trim, params Text[] Text)
		{
			foreach (Text T in Text) 
			{
				if (T != null && T.length > 0) 
				{
					if (Trim) 
					{
						Int32 trim_start_len = T.GetTrimStartLength (' ',',',';','\t');
						Int32 trim_end_len = T.GetTrimEndLength (' ',',',';','\t');
						if (trim_end_len - trim_start_len >= 0) {
							ResizeAdd (trim_end_len - trim_start_len);
							AppendRaw (T.text, T.offset + trim_start_len, trim_end_len - trim_start_len);
						}
					}
					else
					{
						this.ResizeAdd(T.Length);
						this.AppendRaw(T.text,T.offset,T.length);
					}
				}
			}
			return(this);
		}
		/// <summary>
		/// Puts Delemiter before every argument after the first, even when that argument is null or
		/// empty and adds nothing.
		/// </summary>
		public Text AppendText(String Delemiter, Boolean Trim, params Text[] Text)
		{
			bool first = false;
			foreach (Text T in Text) 
			{
				if(first)
					this.AppendString (Delemiter);
				first = true;
				this.AppendText (Trim, T);
			}
			return(this);
		}
		/// <summary>
		/// Nothing is appended when IsNotEmpty is false for the string.
		/// </summary>
		public Text AppendString(String Text)
		{
			if (Text.IsNotEmpty ())
				this.AppendChars (Text.ToCharArray ());
			return(this);
		}
		/// <summary>
		/// Null strings in the list are skipped.
		/// </summary>
		public Text AppendString(params String[] Text)
		{
			foreach (string text_append in Text) 
			{
				if(text_append != null)
					this.AppendChars (text_append.ToCharArray ());
			}
			return this;
		}
		public override int GetHashCode()
		{
			return Crypt.Hashes.GetRealHashCode(this);
		}

		/// <summary>
		/// Equal when CompareTo returns 0 after the argument goes through TypeDispatcher, so a Text
		/// can equal a string with the same characters.
		/// </summary>
		public override bool Equals(Object Right)
		{
			Text lt = this;
			if (Right.IsNull ())
				return false;
			Text rt = TypeDispatcher (Right);
			return lt.CompareTo(rt) == 0;
		}
		/// <summary>
		/// An empty left side equals only an empty right side; otherwise CompareTo decides.
		/// </summary>
		public static bool operator ==(Text Left, Text Right)
		{
			if(Left.IsEmpty())
				return(Right.IsEmpty());
			return(Left.CompareTo(Right)==0);
		}
		public static bool operator !=(Text Left, Text Right)
		{
			if(Left.IsEmpty())
				return(Right.IsNotEmpty());
			return(Left.CompareTo(Right)!=0);
		}
		public Int32 Compare(Int32 LeftStart, Text Right, Int32 RightStart, Int32 Len, Boolean CaseSensitive = true)
		{
			return Compare (this, LeftStart, Right, RightStart, Len, CaseSensitive);
		}
		/// <summary>
		/// Same walk as CompareCaseInsensitive but with exact characters: the first differing pair
		/// returns left minus right, and the end checks give 0, -1 or 1 when one or both texts run
		/// out. Example: "abc" against "ab" with Len 3 matches two characters, then y equals the
		/// right length while x is 2, giving 1.
		/// </summary>
		private static Int32 CompareCaseSensitive (Text Left, Int32  LeftStart, Text Right, Int32 RightStart, Int32 Len)
		{
			Int32 result=0;
			Int32 i;
			Int32 include_left,x=LeftStart;
			Int32 include_right,y=RightStart;
			include_left=Left.offset+LeftStart;
			include_right=Right.offset+RightStart;
			for(i=0;i<Len;i++)
			{
				if(x==Left.length && y==Right.length)
				{
					return(0);
				}
				else if(x>=Left.length && y>=Right.length)
				{
					return(0);
				}
				else if(x>=Left.length && y<Right.length)
				{
					return(-1);
				}
				else if(y>=Right.length && x<Left.length)
				{
					return(1);
				}
				result=Left.text[include_left]-Right.text[include_right];
				if(result!=0) return(result);
				include_left++;
				x++;
				include_right++;
				y++;
			}
			return(result);
		}

		/// <summary>
		/// Hands the exact case to CompareCaseSensitive, or runs the same loop with
		/// ToLowerInvariant on both characters. A null Right gives 1 on both paths.
		/// </summary>
		public static Int32 Compare(Text Left, Int32  LeftStart, Text Right, Int32 RightStart, Int32 Len, Boolean CaseSensitive = true)
		{
			if(Right.IsNull())
				return(1);
			if(CaseSensitive==true)
				return(CompareCaseSensitive(Left,LeftStart,Right,RightStart,Len));
			Int32 result=0;
			Int32 i;
			Int32 include_left,x=LeftStart;
			Int32 include_right,y=RightStart;
			include_left=Left.offset+LeftStart;
			include_right=Right.offset+RightStart;
			for(i=0;i<Len;i++)
			{
				if(x==Left.length && y==Right.length)
				{
					return(0);
				}
				else if(x>=Left.length && y>=Right.length)
				{
					return(0);
				}
				else if(x>=Left.length && y<Right.length)
				{
					return(-1);
				}
				else if(y>=Right.length && x<Left.length)
				{
					return(1);
				}
				result=Char.ToLowerInvariant(Left.text[include_left])-Char.ToLowerInvariant(Right.text[include_right]);
				if(result!=0) return(result);
				include_left++;
				x++;
				include_right++;
				y++;
			}
			return(result);
		}
		/// <summary>
		/// Compares this from LeftStart with the whole of Text; the count passed on comes from
		/// Numeric.Major of the two remaining lengths.
		/// </summary>
		public Int32 CompareTo(Int32  LeftStart, Text Text)
		{
			if(Text.IsNull())
				return(1);
			int len=lannevik.Basic.Numeric.Major(Text.length,length-LeftStart);
			return Compare(this,LeftStart,Text,0,len);
		}
		public Int32 CompareTo(Text Text)
		{
			return CompareTo(0,Text);
		}
		public Int32 Compare(Object Text)
		{
			return(Compare(this,Text));
		}
		/// <summary>
		/// Both sides are dispatched, so null becomes an empty Text before the comparison.
		/// </summary>
		public static Int32 Compare(Object Left,Object Right)
		{
			Text l = TypeDispatcher (Left);
			Text r = TypeDispatcher (Right);
			return l.Compare(0,r,0,lannevik.Basic.Numeric.Major(l.length,r.length));
		}
		/// <summary>
		/// Delimited concatenation with no trimming, delimiters after existing content and empty
		/// items kept.
		/// </summary>
		public Text Concat(String Delemiter, params Object[] Text)
		{
			return(this.Concat(Delemiter,false, false, false, Text));
		}
		/// <summary>
		/// Appends each non-null item, putting Delemiter before it whenever this already has
		/// content; SuppressFirstDelemiter turns that off until the first item has been appended.
		/// SuppressEmpty only drops empty items that would have received a delimiter. With Trim, a
		/// Text argument is trimmed in place, because TypeDispatcher hands back the same instance.
		/// Example: this empty and items "a", "" and "b" with "," give "a,,b", or "a,b" with
		/// SuppressEmpty.
		/// </summary>
		public Text Concat(String Delemiter, Boolean Trim, Boolean SuppressFirstDelemiter, Boolean SuppressEmpty, params Object[] Text)
		{
			bool first = !SuppressFirstDelemiter;
			Text TextObject;
			foreach (Object obj in Text) 
			{
				if (!obj.IsNull ()) 
				{
					TextObject = TypeDispatcher (obj);
					if (Trim)
						TextObject.Trim ();
					if (first) 
					{
						if (this.length != 0) 
						{
							if (SuppressEmpty && TextObject.length == 0)
								continue;
							this.AppendString (Delemiter);
						}
					}
					try
					{
						this.AppendText (TextObject);
						first = true;
					}
					catch(Exception){}
				}
			}
			return(this);
		}
		/// <summary>
		/// Pair concatenation without delimiters.
		/// </summary>
		public Text ConcatPairsIf(Boolean Trim, params Object[] Text)
		{
			return this.ConcatPairsIf (null, Trim, Text);
		}
		/// <summary>
		/// The first delimiter is left out while this is still empty.
		/// </summary>
		public Text ConcatPairsIf(String Delemiter, Boolean Trim, params Object[] Text)
		{
			return this.ConcatPairsIf (Delemiter, this.length == 0, Trim, Text);
		}
		/// <summary>
		/// Items come in label/value pairs, and a pair whose value is null is skipped. For each
		/// kept pair it appends the delimiter unless still suppressed, the label through Append,
		/// then the value, with spaces, commas, semicolons and tabs cut when Trim is set. An odd
		/// item count throws before anything is appended; an exception within one pair is swallowed
		/// and the loop moves on.
		/// </summary>
		public Text ConcatPairsIf(String Delemiter, Boolean SuppressFirstDelemiter, Boolean Trim, params Object[] Text)
		{
			if ((Text.Length % 2) != 0)
				throw new Exception ("Incorrect number of parameters");
			int i = 0;
			for (i = 0; i < Text.Length; i += 2) 
			{
				if (!Text [i + 1].IsNull ()) 
				{
					try 
					{
						if (!SuppressFirstDelemiter)
							this.AppendString (Delemiter);
						this.Append (Text [i]);
						this.AppendText (Trim,TypeDispatcher (Text [i + 1]));
						SuppressFirstDelemiter = false;
					} 
					catch (Exception) 
					{
					}
				}
			}
			return this;
		}
		/// <summary>
		/// Dispose pattern; finalization is suppressed because the buffer has already been handed
		/// back.
		/// </summary>
		public void Dispose()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}
		/// <summary>
		/// Pushes the array back to the shared cache and forgets it; if the cache does not take it,
		/// the array is dropped and a garbage collection is requested. Afterwards the instance has
		/// no buffer, so members that read or write text must not be used.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.disposed)
				return;
			if (disposing) 
			{
				if ( this.text != null) 
				{
					if(cached.Push(this.text)==false)
					{
						this.text=null;
						GC.Collect (3, GCCollectionMode.Optimized);
					}
					else
						this.text=null;
					this.length=0;
				}
				this.disposed = true;
			}
		}
		/// <summary>
		/// Each constructor that takes a buffer gets it from the cache in a size from DetermineSize
		/// and leaves offset at granulation.
		/// </summary>
		public Text()
		{
			this.text = cached.Pop(DetermineSize(0));
		}
		/// <summary>
		/// A negative BufferSize takes no array; XmlEncode relies on this and supplies the buffer
		/// itself.
		/// </summary>
		public Text(int BufferSize)
		{
			if (BufferSize >= 0)
				this.text = cached.Pop (DetermineSize (BufferSize));
		}
		/// <summary>
		/// Builds a text of Count copies of FillChar through Fill.
		/// </summary>
		public Text(int Count, Char FillChar)
		{
			if(Count>=0)
				this.text = cached.Pop (DetermineSize (Count));
			this.Fill(Count,FillChar);
		}
		public Text(Char Char)
		{
			this.text=cached.Pop(DetermineSize(1));
			this.text[this.offset]=Char;
			this.length=1;
		}
		/// <summary>
		/// A null array gives an empty text that still has a buffer.
		/// </summary>
		public Text(Char [] Text)
		{
			if(Text == null)
			{
				this.text = cached.Pop (DetermineSize (0));
				return;
			}
			this.text = cached.Pop (DetermineSize (Text.Length));
			this.AppendChars(Text);
		}
		/// <summary>
		/// The new instance gets its own array; AppendText copies only the source's live range.
		/// </summary>
		public Text(Text Text)
		{
			if (Text.IsNotNull ())
				this.text = cached.Pop (DetermineSize (Text.Length));
			else
				this.text = cached.Pop (DetermineSize (0));
			this.AppendText(Text);
		}
		public Text(ImmutableText Text)
		{
			if(Text.IsNotNull())
				this.text=cached.Pop(DetermineSize(Text.Length));
			else
				this.text=cached.Pop(DetermineSize(0));
			this.AppendText(Text);
		}
		public Text(String Text)
		{
			if (Text.IsNotNull ())
				this.text = cached.Pop (DetermineSize (Text.Length));
			else
				this.text = cached.Pop (DetermineSize (0));
			this.AppendString(Text);
		}
		/// <summary>
		/// Appends the objects through Append, growing the buffer as needed.
		/// </summary>
		public Text(params Object[] Objects)
		{
			this.text = cached.Pop (DetermineSize (0));
			this.Append(Objects);
		}
		/// <summary>
		/// Capacity of the cache shared by all instances; setting it affects every Text.
		/// </summary>
		public static Int32 CacheLines
		{
			get{return(cached.Capacity);}
			set{cached.Capacity=value;}
		}
		/// <summary>
		/// Copy into a new buffer; the copy's offset starts at granulation whatever this one's is.
		/// </summary>
		public Text Clone()
		{
			return new Text(this);
		}
		/// <summary>
		/// Searches from position 0 with the chosen case handling after dispatching Item.
		/// </summary>
		public Boolean ContainsText(Boolean CaseSensitive, Object Item)
		{
			return this.IndexOf (TypeDispatcher (Item),0, CaseSensitive) >= 0;
		}
		public Boolean Contains(Object Item)
		{
			return this.IndexOf(TypeDispatcher(Item))>=0;
		}
		/// <summary>
		/// Counts non-overlapping occurrences, resuming after each match: "aaaa" holds "aa" twice.
		/// </summary>
		public Int32 ContainingsText(Object Item)
		{
			Int32 index=0;
			Int32 search_count=0;
			Text search_for=TypeDispatcher(Item);
			while((index=this.IndexOf(search_for,index))>=0)
			{
				index+=search_for.Length;
				search_count++;
			}
			return(search_count);
		}
		/// <summary>
		/// True at the first item this contains; an empty list gives false.
		/// </summary>
		public Boolean ContainsOne(Boolean CaseSensitive, params Object[] CompareItems)
		{
			foreach(Object o in CompareItems)
			{
				if(ContainsText(CaseSensitive,o))
					return(true);
			}
			return(false);
		}
		/// <summary>
		/// False at the first item not contained; an empty list gives true.
		/// </summary>
		public Boolean ContainsAll(Boolean CaseSensitive, params Object[] CompareItems)
		{
			foreach(Object o in CompareItems)
			{
				if (!ContainsText (CaseSensitive, o))
					return false;
			}
			return true;
		}
		/// <summary>
		/// True when every item of CompareItems is contained in at least one element of Text. For
		/// case-insensitive checks both lists are copied and lowered so the caller's instances stay
		/// unchanged; an empty CompareItems gives true.
		/// </summary>
		static public Boolean ContainsAll (List <Text> Text, List <Text> CompareItems, Boolean CaseSensitive)
		{
			Text text;
			Boolean found;
			int i;
			List <Text> all_items_for_compare = new List <Text>();
			List <Text> all_items = new List <Text>();
			if (!CaseSensitive) 
			{
				for (i = 0; i < CompareItems.Count; i++)
					all_items_for_compare.Add (new Text (CompareItems [i]).ToLower ());
				for (i = 0; i < Text.Count; i++)
					all_items.Add (new Text (Text [i]).ToLower ());
			}
			else
			{
				for (i = 0; i < CompareItems.Count; i++)
					all_items_for_compare.Add (CompareItems [i]);
				for (i = 0; i < Text.Count; i++)
					all_items.Add (Text [i]);
			}
			for(i=0;i<CompareItems.Count;i++)
			{
				text=all_items_for_compare[i];
				found=false;
				foreach(Text item in all_items)
				{
					found |= item.Contains (text);
					if (found)
						break;
				}
				if (!found)
					return false;
			}
			return true;
		}
		public Boolean ContainsChar(char Ch)
		{
			return(this.IndexOfChar(0,0,Text.Order.Forward,Ch)!=-1);
		}
		/// <summary>
		/// Case-insensitive checks lower a clone of this and each searched character.
		/// </summary>
		public Boolean ContainsOneChar(Boolean CaseSensitive, params Char[] SearchFor)
		{
			if (CaseSensitive) 
			{
				foreach (char c in SearchFor)
				{
					if (this.ContainsChar (c))
						return true;
				}
				return false;
			}
			Text local = this.Clone ().ToLower();
			foreach (char c in SearchFor) 
			{
				if (local.ContainsChar (Char.ToLower(c)))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Case-sensitive prefix test; the comparison's end checks give -1 when the sample is
		/// longer than this, so the answer is false.
		/// </summary>
		public Boolean StartsWith(Object Text)
		{
			Text cmp = TypeDispatcher (Text);
			return this.Compare (0, cmp, 0, cmp.length, true) == 0;
		}
		public Int32 IndexOf(Text Text)
		{
			return IndexOf (Text, 0);
		}
		/// <summary>
		/// Chooses the exact or the lowercased search.
		/// </summary>
		public Int32 IndexOf(Text Text, Int32 Start, Boolean CaseSensitive)
		{
			if (CaseSensitive)
				return this.IndexOf (Text, Start);
			return IndexOfNotCaseSensitive (Text, Start);
		}
		/// <summary>
		/// Same scan as IndexOf below, with Char.ToLower applied to both sides.
		/// </summary>
		private Int32 IndexOfNotCaseSensitive(Text Text, Int32 Start)
		{
			if (Text.IsEmpty ())
				return -1;
			if (this.length == 0 || Start + Text.length > this.length)
				return -1;
			Boolean found;
			Char first=Char.ToLower(Text.text[Text.offset]);
			Int32 start = Start;
			int i;
			int max = this.length-Text.length;
			do
			{
				if(Char.ToLower(this.text[this.offset+start])== first)
				{
					found=true;
					for(i=0;i<Text.length;i++)
					{
						found=found && Char.ToLower(this.text[this.offset+start+i])== Char.ToLower(Text.text[Text.offset+i]);
					}
					if(found)
						return start;
				}
				start++;
			}
			while(start<=max);
			return(-1);
		}

		/// <summary>
		/// Returns the first position at or after Start where Text occurs, or -1 when IsEmpty holds
		/// for Text or it cannot fit after Start. Positions are filtered by the first character
		/// before the full comparison. Example: "hello" searched for "lo": max is 3, position 2
		/// passes the filter but fails on 'l' against 'o', and position 3 matches.
		/// </summary>
		public Int32 IndexOf(Text Text, Int32 Start)
		{
			if (Text.IsEmpty ())
				return -1;
			if (this.length == 0 || Start + Text.length > this.length)
				return -1;
			Boolean found;
			Char first=Text.text[Text.offset];
			Int32 start = Start;
			int i;
			int max = this.length-Text.length;
			// The do/while runs at least once, which the fit check above allows since Start is
			// then at most max.
			do
			{
				if(this.text[this.offset+start]== first)
				{
					found=true;
					for(i=0;i<Text.length;i++)
					{
						found=found && this.text[this.offset+start+i]== Text.text[Text.offset+i];
					}
					if(found)
						return start;
				}
				start++;
			}
			while(start<=max);
			return(-1);
		}
		/// <summary>
		/// Passing this.length makes LastIndexOf clamp the start to the last position where Text
		/// can fit.
		/// </summary>
		public Int32 LastIndex(Object Text)
		{
			return(this.LastIndexOf(TypeDispatcher(Text),this.length));
		}
		public Int32 LastIndex(Text Text)
		{
			return(this.LastIndexOf(Text,this.length));
		}
		/// <summary>
		/// Scans backwards from Start, clamped to length minus the pattern length, and returns the
		/// first match found going back, or -1 for an empty or too long pattern. Example: "a/b/c"
		/// searched for "/" from 4 checks 'c', then finds 3.
		/// </summary>
		public Int32 LastIndexOf(Text Text, Int32 Start)
		{
			Boolean found;
			Char first;
			Int32 start = Start;
			int i;
			if (Text.IsEmpty ())
				return(-1);
			if (start + Text.length > this.length)
				start=this.length-Text.length;

			if(start<0)
				return(-1);
			first=Text.text[Text.offset];
			do
			{
				if(this.text[this.offset+start]== first)
				{
					found=true;
					for(i=0;i<Text.length;i++)
					{
						found=found && this.text[this.offset+start+i]== Text.text[Text.offset+i];
					}
					if(found)
						return start;
				}
				start--;
			}
			while(start>=0 && start < this.text.Length-Text.length);
			return(-1);
		}
		/// <summary>
		/// Finds the Multiple-th character contained in Find; values below 1 count as 1. Forward
		/// scans from position Offset; Backward starts Offset positions before the end, at
		/// length-Offset-1, and walks to the start. Example: in "a,b,c", Backward with Offset 0
		/// finds ',' at 3 for Multiple 1 and at 1 for Multiple 2, and -1 when fewer exist.
		/// </summary>
		public Int32 IndexOfChar(Int32 Offset, Int32 Multiple, Text.Order Order, params Char[] Find)
		{
			Int32 i, cur;
			if(Order == Order.Forward)
			{
				cur=0;
				if(Multiple<1)
					Multiple=1;
				for(i=Offset;i<this.length;i++)
				{
					if(Find.Contains(this.text[this.offset+i]))
					{
						cur++;
						if(cur==Multiple)
							return i;
					}
				}
				return(-1);
			}
			cur=0;
			if(Multiple<1)
				Multiple=1;
			for(i=this.length-Offset-1;i>=0;i--)
			{
				if(Find.Contains(this.text[this.offset+i]))
				{
					cur++;
					if(cur==Multiple)
						return i;
				}
			}
			return(-1);
		}			
		/// <summary>
		/// Forward search for the Multiple-th Find counted from Start.
		/// </summary>
		public Int32 IndexOfChar(Char Find, Int32 Start, Int32 Multiple)
		{
			return IndexOfChar (Start, Multiple, Order.Forward, Find);
		}
		public Int32 IndexOfChar(params Char[] Find)
		{
			return IndexOfChar (0, Order.Forward, Find);
		}
		/// <summary>
		/// Position of the last character found in Find, or -1.
		/// </summary>
		public Int32 LastIndexOfChar(params Char[] Find)
		{
			return IndexOfChar(0, Order.Backward, Find);
		}
		/// <summary>
		/// First match of any character in Find in the given direction; Backward skips the last
		/// Offset characters.
		/// </summary>
		public Int32 IndexOfChar(Int32 Offset, Text.Order Order, params Char[] Find)
		{
			Int32 i, u;
			Char c;
			if(Order == Order.Forward)
			{
				for(i=Offset;i<this.length;i++)
				{
					c=this.text[this.offset+i];
					for(u=0;u<Find.Length;u++)
					{
						if(c==Find[u])
							return(i);
					}
				}
				return(-1);
			}
			for(i=this.length-Offset-1;i>=0;i--)
			{
				c=this.text[this.offset+i];
				for(u=0;u<Find.Length;u++)
				{
					if(c==Find[u])
						return(i);
				}
			}
			return(-1);
		}			
		/// <summary>
		/// Scans from the end using Char.IsUpper.
		/// </summary>
		public Int32 LastUppercaseIndex()
		{
			for(int i=this.length-1;i>=0;i--)
			{
				if(Char.IsUpper(this.text[this.offset+i]))
					return(i);
			}
			return(-1);
		}
		public Int32 NextUppercaseIndex(Int32 Offset)
		{
			// The scan starts at Offset.
			for(int i=Offset;i<this.length;i++)
			{
				if(Char.IsUpper(this.text[this.offset+i]))
					return(i);
			}
			return(-1);
		}
		/// <summary>
		/// Inserts the dispatched Source items at Index into a new buffer sized for everything,
		/// then swaps that buffer in. Empty items are skipped and an Index past the end appends.
		/// Example: "abef" with Index 2 and "cd" gives "abcdef".
		/// </summary>
		public Text Insert(Int32 Index, params Object[] Source)
		{
			Int32 combined_length=0;
			int i;
			Text copy;
			List <Text> texts=new List <Text>();
			for(i=0;i<Source.Length;i++)
			{
				copy=TypeDispatcher(Source[i]);
				if(!copy.IsEmpty())
				{
					texts.Add(copy);
					combined_length+=copy.length;
				}
			}
			copy=new Text(combined_length+this.length);
			if(Index>=this.length)
				Index=this.length;
			if(Index>0)
				copy.AppendRaw(this.text,this.offset,Index);
			foreach (Text add in texts)
			{
				copy.AppendRaw(add.text,add.offset,add.length);
			}
			if (Index < this.length) 
			{
				copy.AppendRaw (this.text, this.offset + Index,this.length-Index);
			}
			
			// Buffer swap used by every rebuilding method: return the old array to the cache,
			// adopt the temporary's array and clear its reference so only this instance holds it,
			// then copy its length and offset.
			Text.cached.Push(this.text);
			text=copy.text;
			copy.text=null;
			length=copy.length;
			offset=copy.offset;
			return this;
		}		
		
		/// <summary>
		/// Converts any argument into a Text. A Text comes back as the same instance, so callers
		/// that change the result change the caller's object; strings, char arrays and single chars
		/// are copied into a new Text; other objects use ToString, and an empty string gives an
		/// empty Text. Null also gives a new empty Text.
		/// </summary>
		public static Text TypeDispatcher(Object Item)
		{
			char [] copyfrom;
			if(Item==null)
				return(new Text());
			Type t = Item.GetType();
			if(t == typeof(Text))
			{
				return Item as Text;
			}
			else if(t == typeof(String))
			{
				copyfrom=(Item as String).ToCharArray();
			}
			else if(t == typeof(Char[]))
			{
				copyfrom= Item as Char[];
			}
			else if(t == typeof(Char))
			{
				copyfrom=new char[1];
				copyfrom[0]=(char)Item;
			}
			else 
			{
				String si = Item.ToString ();
				if(si.Length==0)
					return new Text();
				copyfrom=si.ToCharArray();
			}
			
			Text local=new Text(copyfrom.Length);
			local.AppendRaw(copyfrom,0,copyfrom.Length);
			return(local);
		}
		/// <summary>
		/// Returns only the live characters, in a new array sized to length.
		/// </summary>
		public Char [] ToCharArray()
		{
			Char [] result=new Char [this.length];
			Array.Copy(this.text,this.offset,result,0,this.length);
			return(result);
		}
		public static implicit operator Text(String Text)
		{
			return(new Text(Text));
		}
		/// <summary>
		/// Copies from index 0 of the ImmutableText array, where its content starts.
		/// </summary>
		public static implicit operator Text(ImmutableText Text)
		{
			if(Text.IsEmpty())
				return(new Text());
			Text T=new Text(Text.Length);
			T.AppendRaw(Text.text,0,Text.Length);
			return(T);
		}
		/// <summary>
		/// An empty Text becomes the empty string.
		/// </summary>
		public static implicit operator String(Text Text)
		{
			if(Text.IsEmpty())
				return("");
			return(Text.ToString());
		}
		public static implicit operator Char [](Text Text)
		{
			if(Text.IsEmpty())
				return(new Char[0]);
			return(Text.ToCharArray());
		}

		/// <summary>
		/// Converts each string through ArrayConverter; MatchesOne uses it for string arguments.
		/// </summary>
		public static Text [] ArrayToArray(String [] Text)
		{
			return(
					ArrayConverter.ArrayToArray < Text,String > (Text)
				  );
		}

		/// <summary>
		/// Cuts a wildcard pattern at each '*' into the piece list MatchCompare expects, keeping
		/// empty pieces because they mark a leading, trailing or doubled '*'. The case-insensitive
		/// form lowers a clone, so Pattern itself stays unchanged.
		/// </summary>
		static public List<Text> GetPreparedPatternList(Text Pattern, Boolean CaseSensitive)
		{
			if (CaseSensitive)
				return Pattern.Split('*',false,false);
			else
				return Pattern.Clone().ToLower().Split('*',false,false);
		}
		/// <summary>
		/// Checks Pattern against Source from SourceOffset, with '?' matching any single character.
		/// There is no bounds check here; MatchCompare only calls it when at least pattern.length
		/// characters remain.
		/// </summary>
		static Boolean MatchQuestentionMarks (Text Source, int SourceOffset, Text Pattern)
		{
			Char p;
			int i;
			int si = SourceOffset - 1;
			for(i=0;i<Pattern.length;i++)
			{
				p = Pattern[i];
				si++;
				if (p == Source [si] || p == '?') 
				{
					continue;
				} 
				else 
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Recursive wildcard matcher over the pieces that lay between '*' characters. The first
		/// piece is anchored at the start and the last must end exactly at the end of Source; inner
		/// pieces slide right one position at a time, and at each place a piece matches the
		/// remaining pieces are tried on what follows, so failed placements backtrack. An empty
		/// piece accepts any rest when last and otherwise hands the same position to the next
		/// piece. Example: "a*c" against "abc" matches "a" at 0; "c" fails at 1, slides to 2 and
		/// ends exactly at the end.
		/// </summary>
		static Boolean MatchCompare (Text Source, int SourceOffset, int SourceLength, List<Text> Patterns, int PatternOffset)
		{
			if (Patterns.Count == 0 || PatternOffset >= Patterns.Count)
				return false;
			int i,sl;
			Text pattern = Patterns [PatternOffset];
			// Fewer remaining characters than the piece needs cannot match.
			if (SourceLength < pattern.length)
				return false;
			if (pattern.length == 0) 
			{
				if (PatternOffset == Patterns.Count - 1)
					return true;
				return(Text.MatchCompare(Source,SourceOffset,SourceLength,Patterns,PatternOffset+1));
			}
			i = SourceOffset;
			sl = SourceLength;
				do 
				{
					if (!Text.MatchQuestentionMarks(Source, i, pattern)) 
					{
						// The first piece may not slide, which anchors the pattern at the start.
						if (PatternOffset == 0)
							return false;
						i++;
						sl--;
						if(sl<pattern.length)
							return false;
						continue;
					} 
					else
					{
						// Last piece: it succeeds only when it covers exactly the remaining
						// characters; otherwise it slides on, unless it is also the first piece,
						// so a pattern without '*' must match the whole source.
						if (PatternOffset + 1 == Patterns.Count) 
						{
							if (sl == pattern.length)
								return true;
							if (PatternOffset == 0)
								return false;
							i++;
							sl--;
							continue;
						}
						// Try the remaining pieces just after this placement; if they fail, this
						// piece slides one position further.
						if (Text.MatchCompare (Source, i + pattern.length, sl - pattern.length, Patterns, PatternOffset + 1))
							return true;
						i++;
						sl--;
					}
				}
				while(sl >= pattern.length);
			return false;				
		}
		public static Boolean MatchCompare (Text Source, List<Text> PatternList)
		{
			return Text.MatchCompare(Source,0,Source.length,PatternList,0);
		}
		/// <summary>
		/// Splits Pattern at '*' itself, keeping empty pieces.
		/// </summary>
		static Boolean MatchCompare(Text Source, Text Pattern)
		{
			xList<Text> ptstexts;
			ptstexts = Pattern.Split (new char[]{'*'}, false, false);
			return Text.MatchCompare(Source,0,Source.length,ptstexts,0);
		}
		/// <summary>
		/// Case-insensitive matching lowers clones of both Source and pattern, leaving the
		/// arguments unchanged.
		/// </summary>
		static public Boolean MatchesPlaceholder(Text Source, Text PlaceholderFind, Boolean CaseSensitive)
		{
			if(CaseSensitive==true)
				return Text.MatchCompare (Source,PlaceholderFind);
			Text srctolow = Source.CloneToLower ();
			Text compctolow = PlaceholderFind.CloneToLower ();
			return Text.MatchCompare (srctolow,compctolow);
		}
		public Boolean MatchesPlaceholder(Text PlaceholderFind, Boolean CaseSensitive)
		{
			return Text.MatchesPlaceholder (this, PlaceholderFind, CaseSensitive);
		}
		/// <summary>
		/// Whole-text equality with any item; the case-insensitive form compares lowered clones.
		/// </summary>
		public Boolean MatchesOne(Boolean CaseSensitive, params Text[] CompareItems)
		{
			if(!CaseSensitive)
			{
				Text current=this.Clone().ToLower();
				foreach (Text Matches in CompareItems)
				{
					if (Matches.Clone().ToLower() == current)
					{
						return(true);
					}
				}
				return(false);
			}
			foreach (Text Matches in CompareItems)
			{
				if (Matches == this)
				{
					return(true);
				}
			}
			return(false);
		}
		public Boolean MatchesOne(Boolean CaseSensitive, params String[] CompareItems)
		{
			return this.MatchesOne(CaseSensitive,ArrayToArray(CompareItems));
		}
		/// <summary>
		/// Compares this with CompareItem as a whole, a prefix, a suffix or a contained text; when
		/// this is shorter than CompareItem every order gives false. Case-insensitive checks lower
		/// clones of both sides first.
		/// </summary>
		public Boolean MatchesByOrder(Text CompareItem, MatchOrder MatchOrder, Boolean CaseSensitive)
		{
			Int32 totallen = this.length;
			Int32 matchlen;
			matchlen=CompareItem.Length;
			if(totallen<matchlen)
				return(false);
			Text thistext=this;
			Text CompareText=CompareItem;
			if(!CaseSensitive)
			{
				thistext=this.Clone().ToLower();
				CompareText=CompareItem.Clone().ToLower();
			}
			switch(MatchOrder)
			{
			case MatchOrder.Full:
				return(thistext==CompareText);
			case MatchOrder.Left:
				return (thistext.Compare (0, CompareText, 0, matchlen, true) == 0);
			case MatchOrder.Right:
				return (thistext.Compare (totallen - matchlen, CompareText, 0, matchlen, true) == 0);
			case MatchOrder.Contains:
				return(thistext.Contains(CompareText));
			default:
				return false;
			}
		}
    /// <summary>
    /// Runs Pattern as a regular expression over the whole text and returns the value of the
    /// highest-numbered group of the first match, which is the whole match when the pattern has no
    /// groups; null means no match.
    /// </summary>
    public String MatchPattern(Text Pattern)
    {
      System.Text.RegularExpressions.Regex regex=new System.Text.RegularExpressions.Regex((String)Pattern);
      System.Text.RegularExpressions.Match match=regex.Match(ToString());
      if(match.Success)
      {
        return(match.Groups[match.Groups.Count-1].ToString());
      }
      return(null);
    }
		/// <summary>
		/// ExplicitCapture stops unnamed parentheses from capturing; IgnoreCase is added for
		/// case-insensitive matching.
		/// </summary>
		public Boolean MatchesPattern(Text Pattern, Boolean CaseSensitive)
		{
			System.Text.RegularExpressions.Regex pat_regex;
			if(CaseSensitive)
				pat_regex=new System.Text.RegularExpressions.Regex((String)Pattern,System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
			else
				pat_regex=new System.Text.RegularExpressions.Regex((String)Pattern,System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
			return pat_regex.IsMatch(this.ToString());
		}
		/// <summary>
		/// Puts the dispatched items, in order, before the current content. When the front gap
		/// (offset) can hold them all they are copied into it and offset moves back, with no new
		/// array; otherwise a new buffer holding prefix and content is built and swapped in as in
		/// Insert. Example: a fresh text has offset 1024, so prepending "ab" writes at 1022 and
		/// 1023 and sets offset 1022. A null Items array returns a new empty Text and leaves this
		/// unchanged.
		/// </summary>
		public Text Prepend(params Object[] Items)
		{
			if(Items == null)
				return(new Text());
			int totallen;
			int i;
			Text criticaltext;
			List <Text> prependtexts=new List<Text>();
			totallen=0;
			foreach (Object O in Items)
			{
				if(O != null)
				{
					criticaltext = TypeDispatcher(O);
					if(criticaltext.length != 0)
					{
						totallen += criticaltext.length;
						prependtexts.Add(criticaltext);
					}
				}
			}
			if(this.offset<totallen)
			{
				criticaltext=new Text(totallen+this.length);
				foreach(Text append in prependtexts)
				{
					criticaltext.AppendRaw(append.text,append.offset,append.length);
				}
				criticaltext.AppendRaw(this.text,this.offset,this.length);
				Text.cached.Push(this.text);
				this.text=criticaltext.text;
				criticaltext.text=null;
				this.length=criticaltext.length;
				this.offset=criticaltext.offset;
				return(this);
			}
			offset-=totallen;
			i=offset;
			foreach (Text append in prependtexts)
			{
				criticaltext = append;
				Array.Copy(criticaltext.text,criticaltext.offset,this.text,i,criticaltext.length);
				i+=criticaltext.length;
			}
			this.length+=totallen;
			return(this);
		}
		/// <summary>
		/// Drops everything from Start to the end through TruncateRear.
		/// </summary>
		public void Remove(Int32 Start)
		{
			this.TruncateRear(this.length - Start);
		}

		/// <summary>
		/// Removes characters at Start by moving the tail down through a temporary array; when the
		/// removal reaches the end only length shrinks. The count removed comes from Numeric.Minor
		/// of Length and the characters after Start, and nothing happens when it is not positive.
		/// </summary>
		public void Remove(Int32 Start, Int32 Length)
		{
			Int32 real_remove = lannevik.Basic.Numeric.Minor (Length, this.length - Start);
			if (real_remove <= 0)
				return;
			if (Start + real_remove == this.length) {
				this.length = Start;
				return;
			}
			int new_length = this.length - Start - real_remove;
			char [] remove = new Char [new_length];
			Array.Copy (this.text, this.offset + Start + real_remove, remove, 0, new_length);
			Array.Copy (remove, 0, this.text, this.offset + Start, new_length);
			this.length -= real_remove;
		}
		/// <summary>
		/// Returns a new Text and leaves this unchanged. Invert is flipped first so that the XOR
		/// below keeps characters not in PrimaryChars when Invert is false, and only those in
		/// PrimaryChars when it is true. Each character is lowered for the lookup, so PrimaryChars
		/// should be lowercase, while the kept character is copied as it was.
		/// </summary>
		public Text RemoveAllChar(Text PrimaryChars, Boolean Invert)
		{
			Invert=!Invert;
			int i;
			int start=this.offset;
			Char c;
			// Sized by DetermineSize for length characters, so the writes below go straight into
			// the array without ResizeAdd.
			Text rejuvenation = new Text (this.length);
			for(i=0;i<this.length;i++)
			{
				c=Char.ToLower(this.text[start]);
				if(PrimaryChars.ContainsChar(c) ^ Invert)
				{
					rejuvenation.text[rejuvenation.offset+rejuvenation.length]=this.text[start];
					rejuvenation.length++;
				}
				start++;
			}
			return rejuvenation;
		}
		/// <summary>
		/// Same filtering as the overload above, with the characters given as an array.
		/// </summary>
		public Text RemoveAllChar(Boolean Invert,params Char[] PrimaryChars)
		{
			Invert=!Invert;
			int i;
			int start=this.offset;
			Char c;
			Text rejuvenation = new Text (this.length);
			for(i=0;i<this.length;i++)
			{
				c=Char.ToLower(this.text[start]);
				if(PrimaryChars.Contains(c) ^ Invert)
				{
					rejuvenation.text[rejuvenation.offset+rejuvenation.length]=this.text[start];
					rejuvenation.length++;
				}
				start++;
			}
			return rejuvenation;
		}
		/// <summary>
		/// Replaces the OccurrenceN-th match, counting from 0. Equal lengths go through Substitute
		/// and change the buffer in place; otherwise the match is found the same way and the text
		/// is rebuilt as prefix, Replacement and suffix in a new buffer that is swapped in.
		/// </summary>
		public Text Replace(String Replaceable, String Replacement, Int32 OccurrenceN)
		{
			if (Replaceable.Length == Replacement.Length)
				return this.Substitute ((string)Text.TypeDispatcher (Replaceable), Text.TypeDispatcher (Replacement), OccurrenceN);
			Int32 start = -Replaceable.Length;
			Int32 cnt = -1;
			do
			{
				start += Replaceable.Length;
				if (start + Replaceable.Length > this.length)
					return this;
				cnt++;
				start = this.IndexOf (Replaceable, start);
				if (start == -1)
					return this;
			}
			while (cnt < OccurrenceN);
			Text temp=new Text(this.length-Replaceable.Length+Replacement.Length);
			temp.AppendText(this,0,start);
			temp.AppendString(Replacement);
			temp.AppendText(this,start+Replaceable.Length,this.length-start-Replaceable.Length);
			Text.cached.Push(this.text);
			this.text=temp.text;
			temp.text=null;
			this.length=temp.length;
			this.offset=temp.offset;
			return(this);

		}		
		/// <summary>
		/// Replaces every non-overlapping match left to right by copying the gaps and replacements
		/// into a new Text, then swapping its buffer in. Example: "a-b-c" with "-" to "--" gives
		/// "a--b--c". Without a match this is returned unchanged.
		/// </summary>
		public Text Replace(String Replaceable, String Replacement)
		{
			int start = this.IndexOf (Replaceable, 0);
			if (start == -1)
				return this;
			Text text;
			int currentindex = 0; 
			// Sized from the current array capacity; AppendText grows it when replacements make
			// the result longer.
			text = new Text (this.text.Length);
			while (start != -1) 
			{
				text.AppendText (this, currentindex, start - currentindex);
				text.AppendString (Replacement);
				currentindex = start + Replaceable.Length;
				start = IndexOf(Replaceable, currentindex);
			}			start = this.Length - currentindex;
			text.AppendText (this, currentindex, start);
			Text.cached.Push(this.text);
			this.text=text.text;
			text.text=null;
			this.length=text.length;
			this.offset=text.offset;
			return(this);

		}		
		/// <summary>
		/// Replaces Length characters at Start with Replacement; an equal length overwrites in
		/// place, other lengths rebuild and swap the buffer.
		/// </summary>
		public Text Replace(Int32 Start, Int32 Length, Text Replacement)
		{
			if(Length==Replacement.length)
				return(this.Substitute(Start,Replacement));
			Text temp=new Text(this.length-Length+Replacement.length);
			temp.AppendRaw(this.text,this.offset,Start);
			temp.AppendRaw(Replacement.text,Replacement.offset,Replacement.length);
			temp.AppendRaw(this.text,this.offset+Start+Length,this.length-Start-Length);
			Text.cached.Push(this.text);
			this.text=temp.text;
			temp.text=null;
			this.length=temp.length;
			this.offset=temp.offset;
			return(this);
		}

      /// <summary>
      /// Adds determining_granulation, rounds down to whole granules and adds one more for the
      /// front gap. Example: 0 gives ((0+1536)/1024+1)*1024 = 2048, 1000 gives 3072 and 5000 gives
      /// 7168; any size gives at least Size+1537, so at least Size+513 characters fit after the
      /// default offset.
      /// </summary>
      private static Int32 DetermineSize(Int32 Size)
      {
        return(((Size+determining_granulation)/granulation+offset_blocks)*granulation);
      }

		/// <summary>
		/// True when AdditionalSize more characters would not fit after the current content.
		/// </summary>
		Boolean ResizeRequested(Int32 AdditionalSize)
		{
			return(this.offset+this.length+AdditionalSize>this.text.Length);
		}
		/// <summary>
		/// Moves the content into a larger cached array and returns the old one. The requested size
		/// adds blocks granules plus one more per 3072 characters already held, so large texts grow
		/// in larger steps. Example: length 0 and NewSize 100 request DetermineSize(100+8192) =
		/// 10240. The content lands at index granulation, so the front gap is reset to 1024
		/// characters.
		/// </summary>
		void ResizeTo(Int32 NewSize)
		{
			int fs;
			int length_factor;
			length_factor=(int)this.length/granulation/3;
			char[] chars;
			fs=DetermineSize(NewSize+(length_factor+blocks)*granulation);
			chars=cached.Pop (fs);
			Array.Copy(this.text,this.offset,chars,granulation,this.length);
			this.offset=granulation;
            cached.Push(this.text);
            this.text=chars;
		}
		/// <summary>
		/// Grows only when the content plus AdditionalNeeded would pass the end of the array;
		/// exceptions from ResizeTo are caught and discarded.
		/// </summary>
		void ResizeAdd(Int32 AdditionalNeeded)
		{
			try
			{
				if(this.offset+this.length+AdditionalNeeded>this.text.Length)
					this.ResizeTo(this.length+AdditionalNeeded);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Copies the first Length characters, clamped to length, into a new Text.
		/// </summary>
		public Text Lefttext(Int32 Length)
		{
			if(Length>this.length)
				Length=this.length;
			Text temp=new Text(Length);
			temp.AppendRaw(this.text,this.offset,Length);
			return(temp);
		}
		/// <summary>
		/// Copies the last Length characters, clamped to length, into a new Text.
		/// </summary>
		public Text Righttext(Int32 Length)
		{
			if(Length>this.length)
				Length=this.length;
			Text temp=new Text(Length);
			temp.AppendRaw(this.text,this.offset+this.length-Length,Length);
			return(temp);
		}
		public Text Subtext(Int32 Start)
		{
			return(this.Subtext(Start,this.length-Start));
		}
		/// <summary>
		/// Copies Length characters from Start into a new Text; Length is clamped to what remains,
		/// and a Start past the end or a non-positive count gives an empty Text. Example: "hello"
		/// with Start 3 and Length 10 gives "lo".
		/// </summary>
		public Text Subtext(Int32 Start, Int32 Length)
		{
			Text temp=new Text(Length);
			if(Start>this.length)
				return(temp);
			if(Start+Length>this.length)
				Length=this.length-Start;
			if(Length<=0)
				return(temp);
			temp.AppendRaw(this.text,this.offset+Start,Length);
			return(temp);
		}

		/// <summary>
		/// Keeps only ASCII digits and letters and replaces everything else in place, including
		/// letters outside A to Z such as 'ä'.
		/// </summary>
		public Text ToSpecialChar(Char Replacement)
		{
			int i;
			int start=this.offset;
			for(i=0;i<this.length;i++)
			{
				Char cc = this.text[start];
				if (cc < '0' || cc > '9') 
				{
					if (cc < 'A' || cc > 'Z') 
					{
						if (cc < 'a' || cc > 'z') 
						{
							this.text [start] = Replacement;
						}
					}
				}
				start++;
			}
			return this;
		}
		/// <summary>
		/// Converts the string to a char array for the overload below.
		/// </summary>
		public Text ReplaceAllChar(Boolean CaseSensitive, Object Replacement, String ReplaceableChars)
		{
			return(this.ReplaceAllChar(CaseSensitive,Replacement,ReplaceableChars.ToArray()));
		}
		/// <summary>
		/// Builds new content in which every character found in ReplaceableChars becomes the
		/// dispatched Replacement, which may be several characters or none, then swaps it in.
		/// Without CaseSensitive each character is lowered before the lookup, so list entries
		/// should be lowercase.
		/// </summary>
		public Text ReplaceAllChar(Boolean CaseSensitive, Object Replacement,params Char[] ReplaceableChars)
		{
			int i;
			int start=this.offset;
			Char c;
			Text T1,T2;
			T1=TypeDispatcher(Replacement);
			T2=new Text(this.length);
			for(i=0;i<this.length;i++)
			{
				c=this.text[start];
				if(!CaseSensitive)
					c=Char.ToLower(c);
				if(ReplaceableChars.Contains(c))
					T2.AppendText(T1);
				else
					T2.AppendChar(this.text[start]);
				start++;
			}
			Text.cached.Push(this.text);
			this.text=T2.text;
			T2.text=null;
			this.length=T2.length;
			this.offset=T2.offset;
			return(this);
		}
		/// <summary>
		/// Returns the length left after cutting TrimCharacters from the end, without changing
		/// this; paired with GetTrimStartLength to find a trimmed range.
		/// </summary>
		private Int32 GetTrimEndLength(params Char[] TrimCharacters)
		{
			Int32 new_length = this.length;
			for (Int32 dec = this.offset + this.length - 1; new_length > 0; new_length--, dec--) {
				if (!TrimCharacters.Contains (this.text [dec]))
					break;
			}
			return new_length;
		}

		/// <summary>
		/// Returns how many leading characters are in TrimCharacters, without changing this.
		/// </summary>
		private Int32 GetTrimStartLength(params Char[] TrimCharacters)
		{
			Int32 erased_non_alloc = 0;
			for (Int32 dec = this.offset; erased_non_alloc < this.length; erased_non_alloc++, dec++) {
				if (!TrimCharacters.Contains (this.text [dec]))
					break;
			}
			return erased_non_alloc;
		}
		/// <summary>
		/// Cuts trailing characters found in Trim by shortening length; an empty result resets
		/// offset to granulation so the whole front gap is available again.
		/// </summary>
		public Text TrimEnd(params Char[] Trim)
		{
			for (Int32 dec = this.offset + this.length - 1; this.length > 0; dec--) 
			{
				if (!Trim.Contains (this.text [dec]))
					break;
				this.length--;
			}
			if(this.length==0)
				this.offset=granulation;
			return(this);
		}
		/// <summary>
		/// Cuts leading characters by moving offset forward, so nothing is copied and the front gap
		/// grows by the number removed.
		/// </summary>
		public Text TrimStart(params Char[] Trim)
		{
			int i, start;
			i=0;
			start=this.offset;
			for (; i<this.length; start++) 
			{
				if (!Trim.Contains (this.text [start]))
					break;
				i++;
			}
			if(i==0)
				return this;
			this.offset=start;
			this.length-=i;
			if(this.length==0)
				this.offset=granulation;
			return(this);
		}
		/// <summary>
		/// Without arguments, spaces and tabs are trimmed from both ends.
		/// </summary>
		public Text Trim(params Char[] Trim)
		{
			if (Trim.Length == 0)
				Trim = new Char[]{ ' ', '\t' };
			TrimEnd (Trim);
			TrimStart (Trim);
			return this;
		}
		/// <summary>
		/// Collects the characters selected by the Mode flags into a temporary Text; All sets every
		/// bit, so it selects spaces, tabs, carriage returns and line feeds.
		/// </summary>
		public Text Trim(Text.TrimMode Mode)
		{
			Text all_char=new Text();
			if ((Mode & TrimMode.WhiteSpaces) != TrimMode.None)
				all_char.AppendChar (new Char[]{ ' ', '\t' });
			if ((Mode & TrimMode.CarrigeReturns) != TrimMode.None)
				all_char.AppendChar (new Char[]{'\r'});
			if ((Mode & TrimMode.LineFeeds) != TrimMode.None)
				all_char.AppendChar (new Char[]{'\n'});
			char[] trm_chars = all_char.ToCharArray ();
			TrimEnd (trm_chars);
			TrimStart (trm_chars);
			return this;
		}
		/// <summary>
		/// Trimmed copy; this stays unchanged and an all-trimmed text gives an empty Text. Unlike
		/// Trim, no default characters are used, so an empty Trim list returns an untrimmed copy.
		/// </summary>
		public Text TrimClone(params Char[] Trim)
		{
			Int32 erased_non_alloc;
			erased_non_alloc=this.GetTrimStartLength (Trim);
			Int32 end_len = this.GetTrimEndLength (Trim);
			int new_length = end_len - erased_non_alloc;
			if (new_length <= 0)
				return new Text();
			Text new_text = new Text(new_length);
			new_text.AppendRaw(this.text, this.offset + erased_non_alloc, new_length);
			return new_text;
		}
		/// <summary>
		/// Sets length through the Length setter, which throws for negative values or values that
		/// reach the end of the array.
		/// </summary>
		public Text Truncate(Int32 Index)
		{
			this.Length = Index;
			return this;
		}
		/// <summary>
		/// Removes characters from the end; the count comes from Numeric.Minor of Length and
		/// length.
		/// </summary>
		public Text TruncateRear(Int32 Length)
		{
			Int32 real_length = lannevik.Basic.Numeric.Minor (Length, this.length);
			this.length -= real_length;
			if (this.length == 0)
				this.offset = granulation;
			return this;
		}

		/// <summary>
		/// Removes characters from the front by moving offset, as TrimStart does.
		/// </summary>
		public Text TruncateFront(Int32 Length)
		{
			Int32 real_length = lannevik.Basic.Numeric.Minor (Length, this.length);
			this.offset += real_length;
			this.length -= real_length;
			if (this.length == 0)
				this.offset = granulation;
			return this;
		}

		/// <summary>
		/// Starts the search from the last position.
		/// </summary>
		public Text Truncate(Text Text, Order Order = Order.Backward, Boolean KeepUpIfNotFound = true)
		{
			return this.Truncate (Text, this.length - 1, Order, KeepUpIfNotFound);
		}
		/// <summary>
		/// Cuts at the last occurrence of Text at or before Offset: Backward keeps what precedes
		/// it, Forward what follows it. Example: "a/b/c" with "/" gives "a/b" Backward and "c"
		/// Forward. When nothing is found, KeepUpIfNotFound returns this unchanged; otherwise
		/// position 0 is used, which empties the text Backward or cuts Text.length characters from
		/// the front Forward.
		/// </summary>
		public Text Truncate(Text Text, Int32 Offset, Order Order = Order.Backward, Boolean KeepUpIfNotFound = true)
		{
			Int32 index = this.LastIndexOf (Text, Offset);
			if (index == -1) 
			{
				if (KeepUpIfNotFound)
					return this;
				index = 0;
			}
			if (Order == Order.Backward) 
			{
				length = index;
				if (length == 0)
					offset = Text.granulation;
				return this;
			}
			index += Text.length;
			length -= index;
			offset += index;
			if(length==0)
				offset=Text.granulation;
			return this;
		}
		/// <summary>
		/// In place; ToUpperNT returns an uppercase copy instead.
		/// </summary>
		public Text ToUpper()
		{
			int i;
			int start=this.offset;
			for(i=0;i<this.length;i++)
			{
				this.text[start]=Char.ToUpper(this.text[start]);
				start++;
			}
			return(this);
		}
		/// <summary>
		/// The copy is written straight into the new array, which DetermineSize sized for this
		/// length.
		/// </summary>
		public Text ToUpperNT()
		{
			int i,j,k;
			Text s = new Text (this.length);
			k = s.offset;
			j = this.offset;
			for (i = 0; i < this.length; i++)
			{
				s.text [k] = Char.ToUpper (this.text [j]);
				k++;
				j++;
			}
			s.length=this.length;
			return(s);
		}
		/// <summary>
		/// In place; CloneToLower returns a lowered copy instead.
		/// </summary>
		public Text ToLower()
		{
			int i;
			int start=this.offset;
			for(i=0;i<this.length;i++)
			{
				this.text[start]=Char.ToLower(this.text[start]);
				start++;
			}
			return(this);
		}
		public Text CloneToLower()
		{
			int i,j,k;
			Text s = new Text (this.length);
			k = s.offset;
			j = this.offset;
			for (i = 0; i < this.length; i++)
			{
				s.text [k] = Char.ToLower (this.text [j]);
				k++;
				j++;
			}
			s.length=this.length;
			return(s);
		}

		/// <summary>
		/// Turns an underscore-separated name into capitalised words in place: underscores are
		/// dropped, the first letter and each letter after an underscore are uppercased and the
		/// rest lowered. Example: "my_field_name" becomes "MyFieldName". The write position never
		/// passes the read position, so the compaction reuses the same array.
		/// </summary>
		public Text ToUpLower()
		{
			Boolean first = true;
			Char c;
			int i;
			int locindex=this.offset;
			int startindex=this.offset;
			for(i=0;i<this.length;i++)
			{
				c=this.text[locindex];
				if(c=='_')
				{
					first = true;
				}	
				else 
				{
					if(first)
					{
						this.text[startindex]=Char.ToUpper(c);
						first=false;
					}
					else
					{
						this.text[startindex]=Char.ToLower(c);
					}
					startindex++;
				}
				locindex++;
			}
			this.length=startindex-this.offset;
			return(this);
		}
		/// <summary>
		/// Reverse of ToUpLower: inserts '_' before every uppercase letter except at position 0 and
		/// lowers it. The first loop counts uppercase letters after position 0 to size the result,
		/// which is then written into a new cached array at offset granulation and swapped in.
		/// Example: "MyField" has one such letter, so length goes from 7 to 8 and the text becomes
		/// "my_field".
		/// </summary>
		public Text ToBlankedLower()
		{
			char c;
			int i;
			int start=this.offset;
			int increase,writeoffset;
			Int32 adjust;
			increase=this.length;
			for(i=1;i<this.length;i++)
			{
				if(Char.IsUpper(this.text[start+1]))
					increase++;
				start++;
			}
			adjust=granulation;
			char [] chars;
			chars=cached.Pop (increase+adjust);
			start=this.offset;
			writeoffset=adjust;
			for(i=0;i<this.length;i++)
			{
				c=this.text[start];
				if(Char.IsUpper(c))
				{
					if(i>0)
					{
						chars[writeoffset]='_';
						writeoffset++;
					}
					chars[writeoffset]=Char.ToLower(c);
				}
				else
				{
					chars[writeoffset]=c;
				}
				writeoffset++;
				start++;
			}
            cached.Push(this.text);
			this.text=chars;
			this.offset=adjust;
			this.length=increase;
			return(this);
		}		
		/// <summary>
		/// Returns "" for a missing buffer, an empty text or any exception from the string
		/// constructor.
		/// </summary>
		public override String ToString()
		{
			if (this.text == null || this.Length<=0)
				return "";
			try
			{
				return(new String(this.text,this.offset,this.length));
			}
			catch(Exception)
			{
				return("");
			}
		}
		/// <summary>
		/// Empties the text without touching the array and restores the full front gap.
		/// </summary>
		public Text Clear()
		{
			this.length=0;
			this.offset=granulation;
			return(this);
		}
		/// <summary>
		/// Reads relative to offset; Index is not checked against length, only the array bounds
		/// apply.
		/// </summary>
		public Char this[Int32 Index]
		{
			get{return(this.text[this.offset+Index]);}
		}
		/// <summary>
		/// The setter throws for negative values and for values that reach the end of the array;
		/// lengthening exposes whatever the array holds past the old content.
		/// </summary>
		public Int32 Length
		{
			get{return(this.length);}
			set
			{
				if(value<0 || value >= (this.text.Length-this.offset))
					throw(new Exception("lannevik.Types.Text - Invalid length: "+value.ToString()));
				this.length=value;
			}
		}
		public Int32 Offset
		{
			get{return(this.offset);}
		}
		/// <summary>
		/// The whole backing array, gaps included; content sits at Offset for Length characters.
		/// </summary>
		public Char [] CharArray
		{
			get{return(this.text);}
		}
		public Char [] Value
		{
			get{return(this.text);}
		}
		/// <summary>
		/// Both + operators build a new Text and leave their operands unchanged.
		/// </summary>
		public static Text operator +(Text Left, Text Right)
		{
			Text result=new Text(Left.length+Right.Length);
			result.AppendRaw(Left.text,Left.offset,Left.length);
			result.AppendRaw(Right.text,Right.offset,Right.length);
			return(result);
		}
		public static Text operator +(Text Left, String Right)
		{
			Text result=new Text(Left.length+Right.Length);
			result.AppendRaw(Left.text,Left.offset,Left.length);
			result.AppendString(Right);
			return(result);
		}
		/// <summary>
		/// The &amp; operators append to Left in place and return Left itself, unlike +.
		/// </summary>
		public static Text operator &(Text Left, Text Right)
		{
			return(Left.AppendText(Right));
		}
		public static Text operator &(Text Left, Char Right)
		{
			return(Left.AppendChar(Right));
		}
		public static Text operator &(Text Left, String Right)
		{
			return(Left.AppendString(Right));
		}
		/// <summary>
		/// Bit flags combined by Trim(TrimMode); All = 255 covers the three defined bits.
		/// </summary>
		public enum TrimMode:int
		{
			None				=0,
			WhiteSpaces			=1,
			LineFeeds			=2,
			CarrigeReturns		=4,
			All					=255
		}
		/// <summary>
		/// Direction for searches and splits; the methods that test only for Forward treat any
		/// other value as backward.
		/// </summary>
		public enum Order:int
		{
			Forward				=1,
			Backward			=2
		}
	}
}
