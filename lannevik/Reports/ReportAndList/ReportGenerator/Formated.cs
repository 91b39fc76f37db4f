using System.Drawing;

namespace lannevik.Reports.ReportAndList.ReportGenerator
{
  /// <summary>
  /// Methods for parsing and printing reports
  /// </summary>

  internal class Formated
  {
    // Fields

    internal StringFormat Format;
    internal float Angle;

    // Constructors

    public Formated(StringFormat Format, float Angle)
    {
      // Stores the string format together with its rotation angle so one lookup by format name
      // gives both.
      this.Format = Format;
      this.Angle = Angle;
    } // End of constructor Formated

  } // End of class Formated
} // End of namespace lannevik.Reports.ReportAndList.ReportGenerator
