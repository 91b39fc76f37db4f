/*
 * Pairs a StringFormat with a rotation angle. OperatingData.Init builds one for each named Format
 * and stores it in its Formats dictionary.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.Generic.Adapter;
using lannevik.Transform;
using lannevik.Xml;
using lannevik.Text;


namespace lannevik.Export.Report.ReportGenerator
{
class Formated
{
    internal StringFormat   Format;
    internal float          Angle;

    public Formated(StringFormat Format, float Angle)
    {
        this.Format = Format;
        this.Angle = Angle;
    }
}
}
