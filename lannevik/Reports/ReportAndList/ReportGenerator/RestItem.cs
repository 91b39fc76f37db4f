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
    }
  } // End of class RestItem
} // End of namespace lannevik.Reports.ReportAndList.ReportGenerator
