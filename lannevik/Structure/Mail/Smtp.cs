/*
 * Plain SMTP sender settings: display name, address, server, login, SSL flag, and a port held as a
 * string.
 */
namespace lannevik.Structure.Mail
{

  public class Smtp
  {

    public string ClearName;
    public string EmailAddress;
    public string ServerAddress;
    public string Account;
    public string Password;
    public string Port;
    public bool UseSSL;

    public Smtp()  { }
      
   }



}
