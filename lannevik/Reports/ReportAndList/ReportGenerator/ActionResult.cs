using lannevik.Types;
using lannevik.Universal;

namespace lannevik.Reports.ReportAndList.ReportGenerator
{
  /// <summary>
  /// Methods for parsing and printing reports
  /// </summary>

  internal class ActionResult
  {
    // Fields

    internal bool all_done;
    internal float used_height;
    internal ReportItem rest_to_do;

    // Constructors

    internal ActionResult(bool AllDone, float UsedHeight)
    {
      all_done = AllDone;
      used_height = UsedHeight;
      // Null means there is nothing left to carry over.
      rest_to_do = null;
    }

    /// <summary>
    /// The report item carries the part that did not fit, so the caller can continue it on the next
    /// pass.
    /// </summary>
    internal ActionResult(bool AllDone, float UsedHeight, ReportItem ReportItem)
    {
      all_done = AllDone;
      used_height = UsedHeight;
      rest_to_do = ReportItem;
    }

    /// <summary>
    /// This does not override object.ToString, so string conversion of the object does not use it.
    /// </summary>
    public string ToString()
    {
      Text T = new Text();
      T.Append("AllDone: ", all_done, ", UsedHeight: ", used_height, ", ReportItem: ", rest_to_do);
      return T.ToString();
    }

  } // End of class ActionResult
} // End of namespace lannevik.Reports.ReportAndList.ReportGenerator
