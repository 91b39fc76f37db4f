using System;
using System.Linq;
using lannevik.Structure;
using lannevik.Generics;

namespace lannevik.Text
{
	/// <summary>
	/// To created a string by adding more characters to it
	/// </summary>
	public class TextBuilder
	{
		/// <summary>
		/// The granulation value for redefining array sizes
		/// </summary>
		private const int granulation = 1 * 1024;

		/// <summary>
		/// Number of blocks to grow for a literal
		/// </summary>
		private const int blocks = 8;

		/// <summary>
		/// Cached buffers
		/// </summary>
		private static BufferCache<char> cached = new BufferCache<char>(20);

		/// <summary>
		/// Text buffer
		/// </summary>
		internal char[] text;

		/// <summary>
		/// Length of the buffer.. as determined by current usage
		/// </summary>
		private int length;

		/// <summary>
		/// Destructor
		/// </summary>
		~TextBuilder()
		{
			if (text != null)
			{
				if (cached.Push (text) == false)
				{
					// could not push the buffer back onto the stack
					// so we will need to garbage collect
					text = null;
					GC.Collect(3, GCCollectionMode.Optimized);
				}
				else
					text = null;

				length = 0;
			}
		}

		/// <summary>
		/// Cache page sizes
		/// </summary>
		public static int CacheLines
		{
			get
			{
				return cached.Capacity;
			}

			set
			{
				cached.Capacity = value;
			}
		}

		/// <summary>
		/// Determine a size..  normally 1k granulation
		/// </summary>
		/// <param name="Size"></param>
		/// <returns></returns>
		private int DetermineSize(int Size)
		{
			return ((Size / granulation) + 1) * granulation;
		}

		/// <summary>
		/// Redefined the memory buffer to accommodate new text
		/// </summary>
		/// <param name="AdditionalNeeded">Provide an estimate for further additions</param>
		private void Resize (int AdditionalNeeded)
		{
			// Redim the buffer to add more info
			char[] temp = new char[DetermineSize(length + AdditionalNeeded + 8192)];

			Array.Copy (text, temp, length);

			cached.Push (text);
			text = temp;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public TextBuilder()
		{
			text = cached.Pop (granulation, 8192);
			length = 0;
		}

		/// <summary>
		/// Constructor when you already know the buffer size
		/// </summary>
		/// <param name="BufferSize"></param>
		public TextBuilder(int BufferSize)
		{
			int size = DetermineSize (BufferSize);
			text = cached.Pop(size);
			length = 0;
		}

		/// <summary>
		/// Build a text block using a string
		/// </summary>
		/// <param name="Text"></param>
		public TextBuilder(string Text)
		{
			int size = DetermineSize(Text.Length);
			text = cached.Pop (size, size + 8192);
			length = 0;
			Append (Text);
		}

		/// <summary>
		/// Build a text block using a string
		/// </summary>
		/// <param name="Text"></param>
		public TextBuilder(TextBuilder Text)
		{
			int size = DetermineSize(Text.Length);
			text = cached.Pop (size, size + 8192);
			length = 0;
			Append (Text);
		}

		/// <summary>
		/// Clone the builder
		/// </summary>
		/// <returns></returns>
		public TextBuilder Clone()
		{
			TextBuilder tb = new TextBuilder ();
			tb.text = new char[length];
			Array.Copy (text, tb.text, length);
			tb.length = length;
			return tb;
		}

		/// <summary>
		/// Append a char to the Buffer
		/// </summary>
		/// <param name="Char"></param>
		public void Append(char Char)
		{
			if (length + 1 > text.Length)
			{
				Resize(1);
			}
			
			text[length] = Char;
			length++;
		}

		/// <summary>
		/// Append an object to the buffer
		/// </summary>
		/// <param name="Value"></param>
		public void Append (object Value)
		{
			Append (Value.ToString ());
		}

		/// <summary>
		/// Append one or more string values to the buffer
		/// </summary>
		/// <param name="Text">Source text to add</param>
		public void Append(string Text)
		{
			Append(false, Text);
		}

		/// <summary>
		/// Append one or more string values to the buffer
		/// </summary>
		/// <param name="Text">Source text to add</param>
		public void Append(params string[] Text)
		{
			Append(false, Text);
		}

		/// <summary>
		/// Append one or more string values to the buffer
		/// </summary>
		/// <param name="Text">Source text to add</param>
		public void Append(bool Trim, params string[] Text)
		{
			int i;
			string temp;
			foreach (string tx in Text)
			{
				if (Edit.IsEmpty (tx))
					continue;

				if (length + tx.Length > text.Length)
				{
					Resize(tx.Length);
				}

				if (Trim)
					temp = tx.Trim (new char[] {' ', ',', ';', '\t'});
				else
					temp = tx;

				for (i=0; i < temp.Length; i++)
					text[length + i] = temp[i];

				length += temp.Length;
			}
		}
		
		/// <summary>
		/// Append one or more string values to the buffer
		/// </summary>
		/// <param name="Text">Source text to add</param>
		public void Append(TextBuilder Text)
		{
			if (Text.length == 0)
				return;

			if (length + Text.length > text.Length)
			{
				Resize (length + Text.length);
			}

			Array.Copy(Text.text, 0, text, length, Text.Length);

			length += Text.length;
		}

		/// <summary>
		/// Append one or more string values to the buffer
		/// </summary>
		/// <param name="Text">Source text to add</param>
		public void Append(TextBuilder Text, int Start)
		{
			if (Start >= Text.length)
				return;

			if (length + Text.length - Start > text.Length)
			{
				Resize (length + Text.length - Start);
			}

			Array.Copy(Text.text, Start, text, length, Text.Length - Start);
			
			length += Text.length - Start;
		}

		/// <summary>
		/// Append one or more string values to the buffer
		/// </summary>
		/// <param name="Text">Source text to add</param>
		public void Append(TextBuilder Text, int Start, int Length)
		{
			if (Start >= Text.length || Length <= 0)
				return;

			if (Start + Length > Text.length)
				Length = Text.length - Start;

			if (length + Length > text.Length)
			{
				Resize (length + Length);
			}

			Array.Copy(Text.text, Start, text, length, Length);

			length += Length;
		}

		public void Append (string Delemiter, bool Trim, params string[] Text)
		{
			bool add = false;

			foreach (string t in Text)
			{
				if (add)
					this.Append(Delemiter);

				add = true;

				if (Edit.IsNotEmpty (t))
				{
					try
					{
						this.Append (Trim, t);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Add a delimiter then the string
		/// </summary>
		/// <param name="Delemiter"></param>
		/// <param name="Text"></param>
		public void Concat (string Delemiter, params string[] Text)
		{
			this.Concat(Delemiter, false, Text);
		}

		/// <summary>
		/// Add a delimiter then the string
		/// </summary>
		/// <param name="Delemiter"></param>
		/// <param name="Text">If the last field is empty while it was the first string..  a delimiter is not appended</param>
		/// <returns></returns>
		public void Concat (string Delemiter, bool Trim, params string[] Text)
		{
			foreach (string t in Text)
			{
				if (Edit.IsNotEmpty (t))
				{
					if (length != 0)
						this.Append(Delemiter);

					try
					{
						this.Append (Trim, t);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <param name="Text">Uses pairs determine then variable string</param>
		public void ConcatIf (bool Trim, params string[] Text)
		{
			if (Text.Length % 2 != 0)
				throw new Exception ("Incorrect number of parameters");

			for (int i=0; i < Text.Length; i += 2)
				if (Edit.IsEmpty (Text[i + 1]) == false)
					try
					{
						this.Append (Text[i]);
						this.Append (Trim, Text[i + 1]);
					}
					catch (Exception)
					{
					}
		}

		/// <param name="Delemiter">Delimiter used when text is not empty</param>
		/// <param name="Text">Uses pairs determine then variable string</param>
		public void ConcatIf (string Delemiter, bool Trim, params string[] Text)
		{
			if (Text.Length % 2 != 0)
				throw new Exception ("Incorrect number of parameters");

			for (int i=0; i < Text.Length; i += 2)
				if (Edit.IsEmpty (Text[i + 1]) == false)
					try
					{
						this.Append (Text[i]);
						this.Append (Trim, Text[i + 1]);
						this.Append (Delemiter);
					}
					catch (Exception)
					{
					}
		}

		/// <summary>
		/// Appends the value of each pair when it is not empty, preceded by its prefix only if the buffer already holds text
		/// </summary>
		/// <param name="Trim"></param>
		/// <param name="Text"></param>
		public void ConcatIfNotEmpty (bool Trim, params string[] Text)
		{
			if (Text.Length % 2 != 0)
				throw new Exception ("Incorrect number of parameters");

			for (int i=0; i < Text.Length; i += 2)
				if (Edit.IsEmpty (Text[i + 1]) == false)
					try
					{
						if (this.length>0)
							this.Append (Text[i]);

						this.Append(Trim, Text[i + 1]);
					}
					catch (Exception)
					{
					}
		}

		/// <summary>
		/// Value of the length
		/// </summary>
		public int Length
		{
			get
			{
				return length;
			}
		}

		/// <summary>
		/// Convert to a string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (text == null || length <= 0)
				return "";

			try
			{
				return new string(text, 0, length);
			}
			catch (Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Clear the TextBuilder 
		/// </summary>
		public void Clear ()
		{
			length = 0;
		}

		/// <summary>
		/// Remove the given chars from the end of the TextBuilder
		/// </summary>
		public void TrimEnd(char[] Trim)
		{
			while (length > 0 && Trim.Contains (text[length - 1]))
				length--;
		}

		/// <summary>
		/// Index of in the buffer.. if nothing is found..  returns -1 including if the request is outside the buffer
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public int IndexOf(string Text)
		{
			return this.IndexOf(Text, 0);
		}

		/// <summary>
		/// Index of in the buffer.. if nothing is found..  returns -1 including if the request is outside the buffer
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public int IndexOf(string Text, int Start)
		{
			if (Edit.IsEmpty (Text))
				return -1;

			if (this.length == 0 || Start + Text.Length > length)
				return -1;

			bool found;
			char chr;
			int index = Start;

			chr = Text[0];

			do
			{
				if (this.text[index] == chr)
				{
					found = true;
					for (int i=0; i < Text.Length; i++)
					{
						found = found && this.text[index + i] == Text[i];
					}

					if (found)
					{
						return index;
					}
				}

				index ++;
			}
			while (index <= this.length - Text.Length);

			return -1;
		}

		/// <summary>
		/// Index of in the buffer.. if nothing is found..  returns -1 including if the request is outside the buffer
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public int LastIndexOf(string Text)
		{
			return this.LastIndexOf(Text, this.length);
		}

		/// <summary>
		/// Index of in the buffer.. if nothing is found..  returns -1 including if the request is outside the buffer
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public int LastIndexOf(string Text, int Start)
		{
			if (Edit.IsEmpty(Text))
				return -1;

			bool found;
			char chr;
			int index = Start;

			if (index + Text.Length > this.length)
				index = this.length - Text.Length;

			if (index < 0)
				return -1;

			chr = Text[0];

			do
			{
				if (this.text[index] == chr)
				{
					found = true;
					for (int i=0; i < Text.Length; i++)
					{
						found = found && this.text[index + i] == Text[i];
					}

					if (found)
					{
						return index;
					}
				}

				index --;
			}
			while (index >= 0 && index < text.Length - Text.Length);

			return -1;
		}

		/// <summary>
		/// Check whether the Text could be found
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public bool CompareTo (TextBuilder Text)
		{
			return this.Compare(Text, 0);
		}

		/// <summary>
		/// Check whether the Text could be found
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public bool Compare(TextBuilder Text, int Start)
		{
			if (Start >= this.length)
				return false;

			if (Start + Text.Length > this.length)
				return false;

			bool found = true;

			for (int i=0; i < Text.Length; i++)
			{
				found = found && this.text[Start + i] == Text.text[i];
			}

			return found;
		}

		/// <summary>
		/// Check whether the Text could be found
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public bool CompareTo (string Text)
		{
			return this.Compare(Text, 0);
		}

		/// <summary>
		/// Check whether the Text could be found
		/// </summary>
		/// <param name="Text"></param>
		/// <returns></returns>
		public bool Compare(string Text, int Start)
		{
			if (Start >= this.length)
				return false;

			if (Start + Text.Length > this.length)
				return false;

			bool found = true;

			for (int i=0; i < Text.Length; i++)
			{
				found = found && this.text[Start + i] == Text[i];
			}

			return found;
		}

		/// <summary>
		/// Replace a text in the buffer with another on
		/// </summary>
		/// <param name="Source"></param>
		/// <param name="Target"></param>
		public void Replace (string Source, string Target)
		{
			if (Edit.IsEmpty (Source))
				return;

			if (Target == null)
				Target = "";

			int pos1 = 0;
			int pos2 = 0;
			TextBuilder tb = new TextBuilder (text.Length);

			pos1 = IndexOf (Source, pos1);

			while (pos1 != -1)
			{
				tb.Append (this, pos2, pos1 - pos2);
				tb.Append (Target);
				pos2 = pos1 + Source.Length;
				pos1 = IndexOf (Source, pos2);
			}

			tb.Append (this, pos2);

			cached.Push (text);
			this.text = tb.text;
			this.length = tb.length;
			tb.text = null;
		}

		/// <summary>
		/// Insert a value into the buffer (always at the start)
		/// </summary>
		/// <param name="Source"></param>
		public void Insert (params string[] Source)
		{
			this.Insert (0, Source);
		}

		/// <summary>
		/// Insert a value into the buffer
		/// </summary>
		/// <param name="Position"></param>
		/// <param name="Source"></param>
		public void Insert (int Position, params string[] Source)
		{
			int total = 0;

			// add up the total number of chars
			foreach (string str in Source)
				if (Edit.IsNotEmpty(str))
					total += str.Length;

			TextBuilder tb = new TextBuilder (total + this.length);

			// copy the original string
			if (Position > 0)
			{
				Array.Copy (this.text, tb.text, Position);
				tb.length = Position;
			}

			// add the insert string
			foreach (string str in Source)
				if (Edit.IsEmpty (str))
					continue;
				else
					tb.Append(str);

			// copy the second part of the string
			if (Position < this.length)
			{
				Array.Copy (this.text, Position, tb.text, tb.length, this.length - Position);
				tb.length += this.length - Position;
			}

			// cache the old text.. later we should check if it is possible to poll chars off the end 
			cached.Push (text);

			// replace the text buffers
			text = tb.text;
			length = tb.length;
			tb.text = null;
		}

		/// <summary>
		/// Copy a given number of chars from the left of the buffer
		/// </summary>
		/// <param name="Length"></param>
		/// <returns></returns>
		public TextBuilder Lefttext(int Length)
		{
			TextBuilder str = new TextBuilder(this.length);

			if (Length > this.length)
				Length = this.length;

			Array.Copy(this.text, str.text, Length);
			str.length = Length;

			return str;
		}

		/// <summary>
		/// Copy a given number of chars from the right of the buffer
		/// 
		/// If the length is larger than the remaining chars...  then only the remaining chars are copied
		/// </summary>
		/// <param name="Length"></param>
		/// <returns></returns>
		public TextBuilder Righttext(int Length)
		{
			TextBuilder str = new TextBuilder(Length);

			if (Length > this.length)
				Length = this.length;

			Array.Copy(this.text, this.length - Length, str.text, 0, Length);
			str.length = Length;

			return str;
		}
		
		/// <summary>
		/// Copy chars from a position in the buffer
		/// 
		/// If the length is larger than the remaining chars...  then only the remaining chars are copied
		/// </summary>
		/// <param name="Start"></param>
		/// <returns></returns>
		public TextBuilder Subtext(int Start)
		{
			return this.Subtext(Start, this.text.Length - Start);
		}

		/// <summary>
		/// Copy chars from a position in the buffer
		/// 
		/// If the length is larger than the remaining chars...  then only the remaining chars are copied
		/// </summary>
		/// <param name="Start"></param>
		/// <param name="Length"></param>
		/// <returns></returns>
		public TextBuilder Subtext(int Start, int Length)
		{
			TextBuilder str = new TextBuilder(Length);

			if (Start > this.length)
				return str;

			if (Start + Length > this.length)
				Length = this.length - Start;

			if (Length <= 0)
				return str;

			Array.Copy(this.text, Start, str.text, 0, Length);
			str.length = Length;

			return str;
		}

		/// <summary>
		/// Truncate from the provided text givent to the end of the string
		/// </summary>
		/// <param name="Text"></param>
		public void Truncate (string Text)
		{
			this.Truncate (Text, this.length);
		}

		/// <summary>
		/// Truncate from the provided text givent to the end of the string
		/// </summary>
		/// <param name="Text"></param>
		public void Truncate (string Text, int Start)
		{
			int p = LastIndexOf (Text, Start);

			if (p == -1)
				return;

			length = p;
		}

		/// <summary>
		/// Get the current list of chars
		/// </summary>
		public char[] Value
		{
			get
			{
				char[] temp = new char[length];

				Array.Copy (text, temp, length);

				return temp;
			}
		}

		public char this[int Index]
		{
			get
			{
				return text[Index];
			}
		}

		public bool IsEmpty
		{
			get
			{
			return length == 0;
			}
		}

		public bool IsNotEmpty
		{
			get
			{
			return length != 0;
			}
		}

		#region Type converters
		
		public static implicit operator bool(TextBuilder Text)
		{
			return (Text.length >= 0);
		}

		public static implicit operator TextBuilder(string Text)
		{
			return new TextBuilder(Text);
		}

		#endregion
	}
}
