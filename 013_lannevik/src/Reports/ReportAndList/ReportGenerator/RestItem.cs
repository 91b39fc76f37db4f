namespace lannevik.Reports.ReportAndList.ReportGenerator
{
  /// <summary>
  /// Methods for parsing and printing reports
  /// </summary>

  internal class RestItem
  {
    // Fields

    internal string rest;
    internal ReportItem rest_ri;

    // Constructors

    internal RestItem(string Text, ReportItem RI)
    {
      rest = Text;
      rest_ri = RI;
      // Writes the text into the report item's Value as well, so the item and this record hold the
      // same leftover text.
      rest_ri.Value = Text;
    }
  } // End of class RestItem
} // End of namespace lannevik.Reports.ReportAndList.ReportGenerator
