/*
 * Null-tolerant emptiness and null tests for Text and arbitrary objects, plus conversions of Text
 * to strings. Casting to object before comparing with null forces a reference check instead of any
 * overloaded ==.
 */
using System.Collections.Generic;
using lannevik.Generic.Adapter;
using lannevik.Transform;

namespace lannevik.Types {
  public static class TextExtensions {
    public static bool IsEmpty(this Text Text) {
      return ((object)Text == null) || (Text.Length == 0);
    }

    public static bool IsNotEmpty(this Text Text) {
      return ((object)Text != null) && (Text.Length != 0);
    }

    public static bool IsEmpty(this object Item) {
      return !Item.IsNotEmpty();
    }

    /// <summary>
    /// Strings and both text types are judged by Length, any other object by the length of its
    /// ToString result, and null counts as empty.
    /// </summary>
    public static bool IsNotEmpty(this object Item) {
      if(Item == null) {
        return false;
      }
      // System.String
      if(Item is string) {
        return (Item as string).Length != 0;
      }
      // lannevik.Types.Text
      if((Item as Text) != null) {
        return (Item as Text).Length != 0;
      }
      if((Item as ImmutableText) != null) {
        return (Item as ImmutableText).Length != 0;
      }
      return Item.ToString().Length != 0;
    }

    public static bool IsNull(this Text Text) {
      return (object)Text == null;
    }

    public static bool IsNotNull(this Text Text) {
      return (object)Text != null;
    }

    /// <summary>
    /// An instance ToString always wins over an extension of the same name, so this is reached only
    /// by calling TextExtensions.ToString directly.
    /// </summary>
    public static string ToString(this Text Text) {
      if((Text == null) || (Text.Length <= 0)) {
        return "";
      }
      return (string)Text;
    }

    public static string[] ToStringArray(this List<Text> Texts) {
      return ListTo.ToTypedList<Text, string>(Texts).ToArray();
    }
  }
}
