/*
 * Carries the outcome of handling one report item: whether all was done, the height used, and
 * optionally a ReportItem still to do. The two-argument constructor leaves rest_to_do null.
 */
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
class ActionResult
{
    internal bool        all_done   ;
    internal float       used_height;
    internal ReportItem  rest_to_do ;

    internal ActionResult(bool AllDone, float UsedHeight)
    {
        all_done = AllDone;
        used_height = UsedHeight;
        rest_to_do = null;
    }
    internal ActionResult(bool AllDone, float UsedHeight, ReportItem ReportItem)
    {
        all_done = AllDone;
        used_height = UsedHeight;
        rest_to_do = ReportItem;
    }


}

}
