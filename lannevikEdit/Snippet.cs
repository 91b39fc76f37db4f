/*
 * Describes one piece of a paragraph, such as text, a break or an image, with its font name, size,
 * style flags, value and string parameters. One constructor takes a FontStyle directly. The other
 * builds the FontStyle from bold, italic and underline flags, so Bold plus Underline gives Bold |
 * Underline. Both start with an empty value, an empty parameter list and size 11 unless a size is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace lannevik.Edit
{
   public class Snippet
   {
      public SnippetTypes SnippetType;
      public List<string> Parameters;
      public FontStyle CharacterAttributes;
      public string FontName;
      public double FontSize;
      public string Value;

      public int indent = 0;

      public bool indent_close = false;

      public Snippet(SnippetTypes Type, FontStyle CharAttributes = FontStyle.Regular, string FontTagId = null, double FontSize = 11.0)
      {
         this.SnippetType = Type;
         this.CharacterAttributes = CharAttributes;
         this.Value = "";
         this.FontName = FontTagId;
         this.FontSize = FontSize;
         this.Parameters = new List<string>();
      }

      public Snippet(SnippetTypes Type, string FontName, double FontSize = 11.0, bool Bold = false, bool Italic = false, bool Underline = false)
      {
         this.SnippetType = Type;

         this.CharacterAttributes = FontStyle.Regular;
         if(Bold) this.CharacterAttributes |= FontStyle.Bold;         
         if (Italic) this.CharacterAttributes |= FontStyle.Italic;
         if (Underline) this.CharacterAttributes |= FontStyle.Underline;
         
         this.Value = "";
         this.FontName = FontName;
         this.FontSize = FontSize;
         this.Parameters = new List<string>();
      }

      /// <summary>
      /// Copies only the type, style, font name and size; the clone gets an empty value, a new
      /// empty parameter list and default indent fields.
      /// </summary>
      public Snippet Clone()
      {
         return new Snippet(SnippetType, CharacterAttributes, FontName, FontSize);
      }
   }
}
