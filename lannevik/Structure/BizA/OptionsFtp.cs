/*
 * Plain holder for FTP connection settings: server, root path and login credentials.
 */
namespace lannevik.Structure.BizA
{
  public class OptionsFtp
  {

      public string ServerName;
      public string RootPath;
      public string UserName;
      public string UserPassword;

      public OptionsFtp(){}
    }
}
