/*
 * Plain POP3 account settings; the port is held as a string.
 */
namespace lannevik.Structure.Mail
{

  public class Pop3
  {

    public string ServerAddress;
    public string Account;
    public string Password;
    public string Port;
    public bool UseSSL;

    public Pop3() { }

  }

}
