/*
 * Plain settings holder for a backup job, with no behaviour.
 */
namespace lannevik.Sys.Structure
{
  public class BackupServiceConfiguration
  {
    public bool Active;
    public decimal Timed;
    public bool Compress;
    public string DatabaseName;
    public string Path;
  }
}
