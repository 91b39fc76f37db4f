/*
 * Holds the page counters and a date and time captured once, and fills them into report text.
 * Parse replaces %PageNo%, %ReportDate% and %ReportTime%, while %PageLast% is replaced separately
 * by PostParse, so it can use a later PageLast value.
 */
using System;
using lannevik.Basic;
using lannevik.Text;

namespace lannevik.Export.Report
{
	// Common data
	// ===========
internal class CommonData
{
	internal int		        PageNo 	    ;
	internal int		        PageLast	;
    internal String             Date        ;
    internal String             Time        ;
    internal CommonData()
    {
        PageNo = 1;
        PageLast = 1;
        // Date and time are taken once here, so every page handled by one instance shows the same
        // values.
        Date = lannevik.Types.Date.Now.ToString();
        Time = lannevik.Types.Time.Now.ToString();
    }
	internal String Parse(String Text)
	{
        String tmp = Text;

        tmp = tmp.Replace("%PageNo%"    ,   PageNo.ToString());
        tmp = tmp.Replace("%ReportDate%",   Date);
        tmp = tmp.Replace("%ReportTime%",   Time);
        return tmp;
		
	}

	internal String PostParse(String Text)
	{
		if (Edit.IsEmpty(Text))
			return "";
        String tmp = Text;
        tmp = tmp.Replace("%PageLast%", PageLast.ToString());
		return tmp;
	}
}
}
