/*
 * Two flags that mark a CSV row as a comment or as marked; both default to false, and the copy
 * constructor duplicates another tag's flags.
 */
namespace lannevik.Structure.CSV
{
  public class RowTag
  {
    public bool is_comment;
    public bool is_marked;


    public RowTag() 
    {
      is_comment = false;
      is_marked = false;
    }

    public RowTag(bool IsComment,bool IsMarked)
    {
     is_comment = IsComment;
     is_marked = IsMarked;
    }

    public RowTag(RowTag Right)
    {
      is_comment = Right.is_comment;
      is_marked = Right.is_marked;
    }
  }
}
