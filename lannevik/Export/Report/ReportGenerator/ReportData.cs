/*
 * Collects one data source for a print run: static objects, row objects, a mapping and named
 * bitmaps, which OperatingData.AddReportData takes over. Static data is appended with nulls
 * skipped, while SetRowData replaces the rows instead of merging them.
 */
using System;
using System.Collections.Generic;
using lannevik.Generic;
using lannevik.Generic.Adapter;
using System.Drawing;



namespace lannevik.Export.Report.ReportGenerator
{
public class ReportData
{
    internal List<Object>   static_data     = new List<Object>();
    internal List<Object>   row_objects     = new List<Object>();
    internal Mapping        mapping         ;
    internal Dictionary<string,Bitmap> bitmaps = new Dictionary<string,Bitmap>();

    public void AddStaticData(PrintReportArgs Args)
    {
        AddStaticData(Args.StaticData);
    }

    public void AddStaticData(params Object[] StaticData)
    {
        foreach (Object o in StaticData)
        {
            if (o!=null)
                static_data.Add(o)  ;  
        }
    }

    public void SetRowData<RowDataType>(List<RowDataType> RowData)
    {
        row_objects = ListConverter.ToObjectList(RowData);
    }

    public void SetMapping(Mapping Mapping)
    {
        mapping = Mapping;
    }

    public void AddImage(String ImageName, Bitmap Image)
    {
        // Names must be unique. Using "lannevik", "empty" or "placeholder" here makes
        // OperatingData.AddReportData throw when it adds its built-in images.
        bitmaps.Add(ImageName, Image);
    }

}
}
