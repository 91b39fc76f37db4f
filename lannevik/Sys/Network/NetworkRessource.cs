/*
 * Holds the provider, remote name and type of one network resource, filled either from a native
 * NETRESOURCEW entry or from given values. Discover filters these by provider and name.
 */
using System;
using System.Management;
using lannevik.Types;
using lannevik.x86;

namespace lannevik.Sys.Network
{
 public class NetworkRessource
 {
  public String Provider;
  public String Name;
  public NetworkResourceType Type;

  public NetworkRessource(NETRESOURCEW Ressource)
  {
   Provider = Ressource.lpwProvider;
   Name = Ressource.lpwRemoteName;
   Type = Ressource.dwType; 
  }

  public NetworkRessource(String RessourceProvider , String RessourceName, NetworkResourceType RessourceType)
  {
   Provider = RessourceProvider;
   Name = RessourceName;
   Type = RessourceType;
  }
 }
}
