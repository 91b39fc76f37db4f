/*
 * Holds per-report page counters and the date and time taken at construction, and replaces
 * placeholders with them in two passes.
 */
using lannevik.StringExtensions;
using lannevik.Types;
using System;

namespace lannevik.Reports.ReportAndList
{
  internal class CommonData
  {
    internal int PageNo;
    internal int PageLast;
    internal string Date;
    internal string Time;
    internal int PageEven;
    internal int PageOdd = 1;


    internal CommonData()
    {
      PageNo = 1;
      PageLast = 1;
      Date = lannevik.Types.Date.Now.ToString();
      Time = lannevik.Types.Time.Now.ToString();
    }

    internal string Parse(string Text)
    {
      return Text.Replace("%PageNo%", PageNo.ToString())
                 .Replace("%ReportDate%", Date)
                 .Replace("%ReportTime%", Time)
                 .Replace("%PageEven%", PageEven.ToString())
                 .Replace("%PageOdd%", PageOdd.ToString());
    }

    /// <summary>
    /// Example: with PageNo 3 and PageLast 5, Parse turns "Page %PageNo% of %PageLast%" into "Page
    /// 3 of %PageLast%", and this pass gives "Page 3 of 5"; empty text returns "".
    /// </summary>
    internal string PostParse(string Text)
    {
      if (Text.IsEmpty())
        return "";

      return Text.Replace("%PageLast%", PageLast.ToString());
    }
  }
}
