/*
 * Declares the enumerations used to describe and lay out reports: clipping modes and rules, item
 * kinds, value sources, which pages an item appears on, and geometry indices. It also declares the
 * delegate for a print callback that takes and returns PrintReportArgs.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using PdfSharp.Pdf;
using PdfSharp.Drawing;

using lannevik.Types;
using lannevik.IO.File;
using lannevik.Universal;
using lannevik.StringExtensions;
using lannevik.Transform;
using lannevik.Reflection;

namespace lannevik.Reports.ReportAndList
{
  /// <summary>
  /// Methods for parsing and printing reports  
  /// </summary>

  public enum ClippingMode
  {
    Position = 1,
    Floating = 4,
    Box = 18,
    Fixed = 22
  }

  public enum ItemTypes
  {
    Text,
    PageBreak,
    FloatingArea,
    Block,
    Table,
    Loop,
    Header,
    Footer,
    Image,
    Line
  }

  /// <summary>
  /// Types of Values
  /// </summary>
  public enum SourceTypes
  {
    Static,
    Dynamic,
    Aggregate,
    Counter
  }

  public enum PagesVisible
  {
    Every,
    Odd,
    Even,
    First,
    Last
  }


  public enum ClippingRules
  {
    None = 1,
    ClipOnWith = 2,
    AutoLineBreak = 4,
    ClipOnHeight = 16
  }

  public enum GeoIds
  {
    Top = 0,
    Left = 1,
    Width = 2,
    Height = 3
  }

  /// <summary>
  /// The handler returns a PrintReportArgs, so it can pass back a changed or different argument
  /// object.
  /// </summary>
  public delegate PrintReportArgs PrintReportDelegate(object sender, PrintReportArgs e);

} // End of namespace lannevik.Reports.ReportAndList
