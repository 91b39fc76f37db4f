/*
 * Event data for a print request: a target path plus static objects and row objects collected
 * beforehand. Static data is appended one object at a time and read back as a new array. Each
 * AddRowData call converts a typed list to objects and merges it into the rows gathered so far.
 */
using System;
using System.Collections.Generic;
using lannevik.Generic;
using lannevik.Generic.Adapter;

namespace lannevik.Export.Report
{
public class PrintReportArgs : EventArgs
{
    List<Object> static_data   = new List<object>();
    List<Object> row_objects   = new List<object>();

    public String PathFilename ;
    
    public void AddStaticData(Object StaticData)
    {
        static_data.Add(StaticData)  ;  
    }

    public void AddRowData<RowDataType>(List<RowDataType> RowData)
    {
        List<Object> tmp = ListConverter.ToObjectList(RowData);
        row_objects = lannevik.Generic.Adapter.ListAccess.Merge(row_objects, tmp);
    }

    public Object[] StaticData { get { return static_data.ToArray(); } }
}
}
