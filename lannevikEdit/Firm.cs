/*
 * Shared text constants: a character used as the non-breaking space, its HTML-encoded form, the
 * tab character, and a tab written as four of those spaces.
 */
using lannevik.Transform;
using lannevik.Text;
using lannevik.Types;
using lannevik.IO;

namespace lannevik.Edit
{
   public static class Firm
   {
      public const char NonBreakableSpace = '\x25AB';
      public const char Tab = '\x09';
      public static ImmutableText NonBreakableSpaceHtmlEncode = new ImmutableText(TextEncoding.HtmlEncode(NonBreakableSpace.ToString()));
      public static ImmutableText TabSpace = new ImmutableText(NonBreakableSpace, NonBreakableSpace, NonBreakableSpace, NonBreakableSpace);
   }
}
