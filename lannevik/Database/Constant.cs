/*
 * Holds the names shared by the database code: a computed path for a temporary SQLite file, plus
 * table, column and value strings. All members are static. The strings are plain public fields,
 * not const or readonly, so assigning one changes it for every later reader in the process.
 */
using lannevik.IO;
using lannevik.Framework;

namespace lannevik.Database
{
  public static class Constant
  {

    /// <summary>
    /// Rebuilt on every read by joining the temporary directory path, a name and the ".sqlite"
    /// extension, so it always reflects the current values of those two parts.
    /// </summary>
    public static string
      TemporarySQLitePathFilename
        { get { return(SpecialPathes.TmpPath + CreditsBase.Name + ".sqlite"); } }

    #region document database constants
    //! \cond
    public static string DATABASE_IS_ACTIVE_DOCUMENT = "IsActiveDocument";
    public static string DATABASE_IS_ACTIVE_ACCOUNT  = "IsActiveAccount";

    /// <summary>
    /// Table names. Like the rest of the block between the \cond and \endcond marks, these are left
    /// out of Doxygen output.
    /// </summary>
    public static string DATABASE_USER_TABLENAME = "User";
    public static string DATABASE_COMMON_TABLENAME = "CommonData";
    public static string DATABASE_ACCOUNT_TABLENAME = "Accounts";
    public static string DATABASE_CUSTOMER_TABLENAME = "Cutsomers";
    public static string DATABASE_EMPLOYEE_TABLENAME = "Employees";
    public static string DATABASE_DISTRIBUTOR_TABLENAME = "Distributors";
    public static string DATABASE_GROUPITEM_TABLENAME = "Groups";
    public static string DATABASE_GROUPMEMBERSHIP_TABLENAME = "GroupMemberships";
    public static string DATABASE_VEHICLES_TABLENAME = "Vehicles";
    public static string DATABASE_POSTAL_CODE_TABLENAME = "LocatedPostalCodes";
    public static string DATABASE_CITY_TABLENAME = "LocatedCitys";
    public static string DATABASE_SUB_URBANS_TABLENAME = "LocatedSubUrbans";
    public static string DATABASE_STREET_TABLENAME = "LocatedStreets";
    public static string DATABASE_PERSON_TABLENAME = "Persons";
    public static string DATABASE_SALUTATIONS_TABLENAME = "PersonSalutations";
    public static string DATABASE_TITLES_TABLENAME = "PersonTitles";
    public static string DATABASE_REPORT_LIST = "ReportList";
    public static string DATABASE_SETTINGS_TABLENAME = "Settings";

    /// <summary>
    /// Column names, stored as plain strings; any code comparing against them depends on this exact
    /// spelling and letter case.
    /// </summary>
    public static string FIELDNAME_GROUPITEM_GROUPUID = "GroupItemUID";
    public static string FIELDNAME_GROUPITEM_PURPOSE = "Purpose";
    public static string FIELDNAME_GROUPITEM_MEMBERTYPE = "MemberType";
    public static string FIELDNAME_GROUPITEM_MEMBERUID = "MemberUID";

    /// <summary>
    /// Member-type values in upper case; a lookup that compares with exact string equality will not
    /// match a differently cased value.
    /// </summary>
    public static string GROUP_PURPOSE_MEMBERTYPE_CUSTOMERS = "CUSTOMERS";
    public static string GROUP_PURPOSE_MEMBERTYPE_EMPLOYEES = "EMPLOYEES";
    public static string GROUP_PURPOSE_MEMBERTYPE_DISTRIBUTORS = "DISTRIBUTORS";
    //! \endcond
    #endregion
  }
}
