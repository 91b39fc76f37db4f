/*
 * A record for one report layout in a selection list, holding its range, display name, the name
 * used to find its file, and whether it is installed locally; lists of it sort by display name.
 */
using System;
using lannevik.Database;

namespace lannevik.Export.Report
{
using Enum = System.Enum;

public class ReportListItem : RecordBase
{
    public bool     IsInstalledReport ;
    public Enum     Range             ;
    public String   ReportName        ;
    public String   UsedName        ;
    
    public ReportListItem()
    {

    }

    /// <summary>
    /// Leaves IsInstalledReport false; only GetReportByRange sets it, on the installed entry it
    /// puts at index 0.
    /// </summary>
    public ReportListItem(Enum ReportRange, String Name, String UsedName)
    {
        Range        = ReportRange ;
        ReportName   = Name        ;
        this.UsedName= UsedName;    
    }

    /// <summary>
    /// Compares by ReportName for sorting; throws if the left ReportName is null.
    /// </summary>
    public static int CompareAscending(ReportListItem Left, ReportListItem Right)
    {
        return Left.ReportName.CompareTo(Right.ReportName);
    }



}
}
