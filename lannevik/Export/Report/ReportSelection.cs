/*
 * Lets the user pick a report for a range and returns a local file path for it. Reports are listed
 * from the database by the range's name, with an optional installed report put first. The choice
 * resolves to an automatic path for the installed report, or is downloaded from the database to a
 * temporary ".bul" file. SubstituteStaticData is a plain name/value pair.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using lannevik.Database;
using lannevik.IO;
using static lannevik.Framework.Handles;

namespace lannevik.Export.Report
{
using Enum = System.Enum;

public class ReportSelection
{
    public static List<ReportListItem> GetReportByRange(Enum Range, ReportListItem InstalledReport)
    {
        // The list is filtered on "Range.Value" equal to the enum member's name, e.g. a member
        // named A matches "A".
        List<ReportListItem> all  = DB.GetAll<ReportListItem>(Constant.DATABASE_REPORT_LIST, "Range.Value", Range.ToString());
        if (InstalledReport != null)
        {
            // The passed object is marked in place, so the caller's instance changes too.
            InstalledReport.IsInstalledReport = true;
            all.Insert(0, InstalledReport);
        }

        return all;

    }

    public static String SelectReportByRange(Form Form, Enum Range, ReportListItem InstalledReport)
    {
        List<ReportListItem> all = GetReportByRange(Range, InstalledReport);

        ReportsChoice new_dialog = new ReportsChoice();
        new_dialog.Init(all);

        DialogResult res1 = new_dialog.ShowDialog(Form);

        // Cancel or any other result returns null, so callers must check for it.
        if (res1 != DialogResult.OK)
            return null;

        ReportListItem result = new_dialog.Value;
        if (result.IsInstalledReport)
            return SpecialPathes.AutoPath(result.UsedName);
        else
        {
            PathFile tmp_file = new PathFile(SpecialPathes.TmpPath, DirectoryItemTypes.Storage);
            tmp_file.Name = result.UsedName;
            tmp_file.Ext  = "bul";
            // The target is named after UsedName, so a later download of the same report
            // overwrites the same temporary file.
            DB.BlobDownload(result.UsedName, tmp_file.PathFilename);
            return tmp_file.PathFilename;
        }
        
    }

}

public class SubstituteStaticData
{
    public String Name;
    public String Value;

    public SubstituteStaticData()
    {
        Name  = "";
        Value = "";
    }
    public SubstituteStaticData(String SubstituteName, String SubstituteValue)
    {
        Name = SubstituteName;
        Value = SubstituteValue;
    }
    
}


}
