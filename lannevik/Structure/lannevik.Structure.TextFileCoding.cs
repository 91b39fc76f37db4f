/*
 * Holds the format settings of a delimited text file. By default it uses a semicolon separator, a
 * quotation-mark enclosure and a headline. It also orders instances field by field so they can be
 * sorted or compared.
 */
using lannevik.Types;

namespace lannevik.Structure
{

public class TextFileCoding : System.IComparable
{
    public EncodingTypes EncodingType = EncodingTypes.unknown;
    public SplitChars CharSplit = SplitChars.Semicolon;
    public CommentChars CharComment = CommentChars.Raute;
    public EncloseChars CharEnclose = EncloseChars.QuotationMark;
    public bool CaseHeadline = true;
    public bool CaseCsveditor = false;
    public bool CaseComment = false;
    /// <summary>
    /// With no initializer, EncloseMode starts at its enum's zero value and WriteBOM starts as
    /// false.
    /// </summary>
    public EncloseMode EncloseMode;
    public bool AdditionalSeperatorLine = false;
    public bool WriteBOM;

    /// <summary>
    /// The comparison is lexicographic: the first differing field, in declaration order, decides
    /// the result, and booleans sort false before true. For example, two instances differing only
    /// in WriteBOM give a negative result when this one is false and the other is true.
    /// </summary>
    public int CompareTo(object obj)
    {
        int result;
        // If obj is null or not a TextFileCoding, the cast yields null, and the next line throws a
        // NullReferenceException.
        TextFileCoding TextFileCoding = obj as TextFileCoding;
        result = EncodingType.CompareTo(TextFileCoding.EncodingType);
        if (result != 0)
            return result;
        result = CharSplit.CompareTo(TextFileCoding.CharSplit);
        if (result != 0)
            return result;
        result = CharComment.CompareTo(TextFileCoding.CharComment);
        if (result != 0)
            return result;
        result = CharEnclose.CompareTo(TextFileCoding.CharEnclose);
        if (result != 0)
            return result;
        result = CaseHeadline.CompareTo(TextFileCoding.CaseHeadline);
        if (result != 0)
            return result;
        result = CaseCsveditor.CompareTo(TextFileCoding.CaseCsveditor);
        if (result != 0)
            return result;
        result = CaseComment.CompareTo(TextFileCoding.CaseComment);
        if (result != 0)
            return result;
        result = EncloseMode.CompareTo(TextFileCoding.EncloseMode);
        if (result != 0)
            return result;
        result = AdditionalSeperatorLine.CompareTo(TextFileCoding.AdditionalSeperatorLine);
        if (result != 0)
            return result;
        // Reaching this point with zero means all ten fields are equal.
        result = WriteBOM.CompareTo(TextFileCoding.WriteBOM);
        return result;
    }
}

}
