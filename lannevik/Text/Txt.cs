/*
 * Wraps TextBuilder in constructors that copy text in and operators that let it stand in for a
 * string. == and Equals compare content, + builds a new Txt and leaves both operands as they were,
 * and & appends to the left operand in place.
 */
using System;
using System.Linq;
using lannevik.Crypt;
using lannevik.Generic;
using lannevik.Structure;

namespace lannevik.Text
{
	/// <summary>
	/// A standard handler for strings 
	/// The class is work in progress and not all Framework methods are currently included
	/// </summary>
	public class Txt : TextBuilder
	{
		public Txt() : base ()
		{
		}

		public Txt(TextBuilder Text) : base()
		{
			Append (Text);
		}

		public Txt (Txt Text) : base()
		{
			Append (Text as TextBuilder);
		}

		public Txt(string Text) : base()
		{
			Append (Text);
		}

		#region Frameowrk overrides and converters
		
		public override int GetHashCode()
		{
			return Hashes.GetHashCode(text.GetHashCode());
		}

		public override bool Equals(object Right)
		{
			return this.CompareTo ((TextBuilder)Right);
		}

		/// <summary>
		/// Two nulls are equal, and a single null is unequal to anything; the content comparison
		/// runs only when both sides are set.
		/// </summary>
		public static bool operator ==(Txt Left, Txt Right)
		{
			if (ReferenceEquals (Left, null) || ReferenceEquals (Right, null)) return ReferenceEquals (Left, Right);
			return Left.CompareTo (Right);
		}

		public static bool operator !=(Txt Left, Txt Right)
		{
			return !(Left == Right);
		}

		/// <summary>
		/// An empty Txt counts as false in a condition.
		/// </summary>
		public static implicit operator bool(Txt Text)
		{
			return (Text.Length > 0);
		}

		public static implicit operator Txt(string Text)
		{
			return new Txt(Text);
		}

		/// <summary>
		/// The copy of Left is made first, so a + b never changes a.
		/// </summary>
		public static Txt operator +(Txt Left, Txt Right)
		{
			Txt txt = new Txt (Left);
			txt.Append (Right as TextBuilder);
			return txt;
		}

		public static Txt operator +(Txt Left, string Right)
		{
			Txt txt = new Txt (Left);
			txt.Append (Right);
			return txt;
		}

		/// <summary>
		/// Unlike +, this appends into Left and returns that same object, so a &amp; b &amp; c
		/// collects both b and c in a.
		/// </summary>
		public static Txt operator &(Txt Left, Txt Right)
		{
			Left.Append (Right);
			return Left;
		}

		public static Txt operator &(Txt Left, string Right)
		{
			Left.Append (Right);
			return Left;
		}

		#endregion
	}
}
