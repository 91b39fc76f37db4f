/*
 * A name and value pair for substitution; the parameterless constructor sets both to empty strings
 * rather than null.
 */
namespace lannevik.Reports.ReportAndList
{
  public class SubstituteStaticData
  {
    public string Name;
    public string Value;

    public SubstituteStaticData()
    {
      Name = "";
      Value = "";
    }
    public SubstituteStaticData(string SubstituteName, string SubstituteValue)
    {
      Name = SubstituteName;
      Value = SubstituteValue;
    }
  }
}
