/*
 * Event arguments for printing a report, carrying a target path, static data objects and row data
 * collected from typed lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Reports.ReportAndList
{
  public class PrintReportArgs : EventArgs
  {
    public string PathFilename;
    private List<object> static_data = new List<object>();
    private List<object> row_objects = new List<object>();

    public void AddStaticData(object StaticData)
    {
      static_data.Add(StaticData);
    }

    public void AddRowData<RowDataType>(List<RowDataType> RowData)
    {
      List<object> objects = lannevik.Transform.ListTo.ToTypedList<RowDataType, object>(RowData);
      row_objects = lannevik.Generic.Adapter.ListAccess.Merge<object>(row_objects, objects);
    }

    /// <summary>
    /// ToArray returns a new array, so changing it does not alter the stored list.
    /// </summary>
    public object[] StaticData
    {
      get { return static_data.ToArray(); }
    }


  }
}
