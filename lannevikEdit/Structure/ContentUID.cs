/*
 * Creates topic ids from UidGenerator's next value, truncating its rear by its length minus
 * sixteen.
 */
using lannevik.Types;
using lannevik.Text;
using lannevik.Basic;

namespace lannevik.Edit.Structure
{
   public class ContentUID
   {
      public static string CreateTopicId()
      {
         lannevik.Types.Text N = UidGenerator.Next;
         return (string)N.TruncateRear(N.Length - 16);
      }
   }
}
