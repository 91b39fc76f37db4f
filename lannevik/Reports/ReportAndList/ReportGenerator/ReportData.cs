/*
 * Collects the data for one report: static objects, row objects stored as object, a field mapping
 * and named images. OperatingData.AddReportData reads row_objects and bitmaps when the set is
 * added. Load builds an instance from an XML file and wraps it in a Result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.IO.File;
using lannevik.Transform;
using lannevik.Universal;

namespace lannevik.Reports.ReportAndList.ReportGenerator
{
  /// <summary>
  /// Report Materials: description of Data
  /// </summary>
  public class ReportData
  {
    // Fields 

    public List<object> static_data = new List<object>();
    public List<object> row_objects = new List<object>();
    public Mapping mapping;
    public Dictionary<string, Bitmap> bitmaps = new Dictionary<string, Bitmap>();

    // Methods

    public void AddStaticData(PrintReportArgs Args)
    {
      this.AddStaticData(Args.StaticData);
    }

    public void AddStaticData(params object[] StaticData)
    {
      foreach (object Obj in StaticData)
      {
        // Null entries are skipped, so AddStaticData(a, null, b) stores two objects.
        if (Obj != null)
        {
          this.static_data.Add(Obj);
        }
      }
    }

    public void SetRowData<RowDataType>(List<RowDataType> RowData)
    {
      // Replaces any earlier rows rather than appending them.
      this.row_objects = ListTo.ToTypedList<RowDataType, object>(RowData);
    }

    public void SetMapping(Mapping Mapping)
    {
      this.mapping = Mapping;
    }

    public void AddImage(string ImageName, Bitmap Image)
    {
      // Throws on a duplicate name. A name of "placeholder" keeps the caller's image, because
      // OperatingData's later add of that key is ignored.
      this.bitmaps.Add(ImageName, Image);
    }

    public static Result Load(string PathFilename)
    {
      // Built outside the try, so a failure here reaches the caller instead of the catch.
      XmlReader R = new XmlReader(PathFilename, Coding.Utf8, null);
      try
      {
        R.Open();
        return new Result(XmlToNet_5_2.Get<ReportData>(R.ReadNode()), true);
      }
      catch (Exception)
      {
        // Any failure while opening or reading is recorded as an exception status against a new,
        // empty ReportData. The caller then gets a failed Result instead of the exception.
        CommonStatusList.Add(new ReportData(), CommonStatus.Exception);
        return new Result(false);
      }
      finally
      {
        // Runs after the success Result is built and also on failure, so the reader is closed in
        // both cases.
        R.Close();
      }
    } // End of method Load

  } // End of class ReportData

} // End of namespace lannevik.Reports.ReportAndList.ReportGenerator
