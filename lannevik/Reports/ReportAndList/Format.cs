/*
 * Describes how text is placed: a name, alignment on both axes, a rotation angle, a tab string and
 * a list of nested formats.
 */
using System.Collections.Generic;
using System.Drawing;

namespace lannevik.Reports.ReportAndList
{
  public class Format
  {
    public string Name;
    public StringAlignment TextAlignment;
    public StringAlignment LineAlignment;
    public float Angle;
    public string Tabs;
    public List<Format> Items;

    /// <summary>
    /// Both constructors leave Items and Tabs non-null and Angle at 0; they differ only in Name.
    /// </summary>
    public Format()
    {
      TextAlignment = StringAlignment.Near;
      LineAlignment = StringAlignment.Near;
      Tabs = "";
      Items = new List<Format>();
      Name = "";
    }

    public Format(string FormatName)
    {
      TextAlignment = StringAlignment.Near;
      LineAlignment = StringAlignment.Near;
      Tabs = "";
      Items = new List<Format>();
      Name = FormatName;
    }
  }
}
