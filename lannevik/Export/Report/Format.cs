/*
 * Describes a named text format (alignment, rotation angle and a comma-separated tab list) that
 * OperatingData.Init turns into a StringFormat keyed by Name. Both constructors set near alignment
 * and empty Tabs, and empty Tabs selects the default tab stops.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace lannevik.Export.Report
{
public class Format
{
    public String           Name ;
    public StringAlignment  TextAlignment       ;
    public StringAlignment  LineAlignment       ;
    public float            Angle               ;
    public String           Tabs                ;
    public List<Format>     Items               ;

    public Format()
    {
        TextAlignment = StringAlignment.Near;
        LineAlignment = StringAlignment.Near;
        Tabs = "";
        Items = new List<Format>();
        Name = "";
    }

    public Format(String FormatName)
    {
        TextAlignment = StringAlignment.Near;
        LineAlignment = StringAlignment.Near;
        Tabs = "";
        Items = new List<Format>() ;
        Name  = FormatName;
    }
}

}
