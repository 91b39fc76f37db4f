using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.Generic.Adapter;
using lannevik.Transform;
using lannevik.Xml;
using lannevik.Text;


namespace lannevik.Export.Report.ReportGenerator
{
/// <summary>
/// Pairs the remaining text with its report item; the item itself is left unchanged.
/// </summary>
class RestItem
{
    internal String      rest       ;
    internal ReportItem  rest_ri    ;

    internal RestItem(String Text, ReportItem RI)
    {
        rest = Text;
        rest_ri = RI;
    }
}
}
