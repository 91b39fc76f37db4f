/*
 * A text whose characters are copied into its own array on construction, so later changes to the
 * source do not reach it, and whose Length setter does nothing. Conversions to and from string and
 * Text treat null as empty text. Compare orders texts by character code, with null first. The bool
 * CompareTo methods, Equals and the == operators test for equal content, and GetHashCode hashes
 * the string form so equal texts hash alike.
 */
using lannevik.Universal;

namespace lannevik.Types {
  [CompactClassAttrib(CompactClassTypes.IsCompactClass)]
  public class ImmutableText {
    protected internal char[] text;

    /// <summary>
    /// The arguments go through a Text first, and only Length characters starting at that Text's
    /// Offset are copied out of its buffer.
    /// </summary>
    public ImmutableText(params object[] Text) {
      Text local = new Text(Text);
      text = new char[local.Length];
      System.Array.Copy(local.text, local.Offset, text, 0, local.Length);
    }

    public ImmutableText(char[] Text) {
      text = new char[Text.Length];
      System.Array.Copy(Text, 0, text, 0, Text.Length);
    }

    public virtual int Length {
      get {
        return text.Length;
      }
      set {
      }
    }

    public override string ToString() {
      return new string(text);
    }

    public static implicit operator string(ImmutableText Text) {
      if((object)Text == null) {
        return "";
      }
      return Text.ToString();
    }

    public static implicit operator ImmutableText(Text Text) {
      if((object)Text == null) {
        return new ImmutableText("");
      }
      return new ImmutableText((char[])Text);
    }

    public static implicit operator ImmutableText(string Text) {
      if(Text == null) {
        return new ImmutableText("");
      }
      return new ImmutableText(Text);
    }

    public bool CompareTo(ImmutableText Text) {
      if(Text == null) {
        return false;
      }
      return CompareTo(this, Text);
    }

    public bool CompareTo(Text Text) {
      if(Text == null) {
        return false;
      }
      return Compare(this, Text);
    }

    public static bool CompareTo(ImmutableText Left, ImmutableText Right) {
      return Compare(Left, Right) == 0;
    }

    /// <summary>
    /// Characters are compared by code up to the shorter length. If all of them match, the length
    /// difference is returned unclamped, so "a" against "abc" gives -2 and callers should test only
    /// the sign.
    /// </summary>
    public static int Compare(ImmutableText Left, ImmutableText Right) {
      if((object)Left == null) {
        if((object)Right != null) {
          return -1;
        }
        return 0;
      }
      if((object)Right == null) {
        return 1;
      }
      int length = Generics.GenericMajorMinor.Minor<int>(Left.Length, Right.Length);
      int index = 0;
      while(index < length) {
        if((int)Left.text[index] < (int)Right.text[index]) {
          return -1;
        }
        if((int)Left.text[index] > (int)Right.text[index]) {
          return 1;
        }
        index++;
      }
      return Left.Length - Right.Length;
    }

    /// <summary>
    /// Returns equality, not an order: true for two nulls, or for equal length with equal
    /// characters at every position.
    /// </summary>
    public static bool Compare(ImmutableText Left, Text Right) {
      if((object)Left == null) {
        if((object)Right != null) {
          return false;
        }
        return true;
      }
      if((object)Right == null) {
        return false;
      }
      if(Left.Length != Right.Length) {
        return false;
      }
      int index = 0;
      while(index < Left.Length) {
        if((int)Left.text[index] != (int)Right[index]) {
          return false;
        }
        index++;
      }
      return true;
    }

    public override int GetHashCode() {
      return Crypt.Hashes.GetRealHashCode(ToString());
    }

    /// <summary>
    /// Any argument that is not an ImmutableText, including null, gives false.
    /// </summary>
    public override bool Equals(object Right) {
      if(!(Right is ImmutableText)) {
        return false;
      }
      return CompareTo((ImmutableText)Right);
    }

    public static bool operator ==(ImmutableText Left, ImmutableText Right) {
      return CompareTo(Left, Right);
    }

    public static bool operator !=(ImmutableText Left, ImmutableText Right) {
      return !CompareTo(Left, Right);
    }
  }
}
