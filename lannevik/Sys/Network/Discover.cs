/*
 * Finds machines on the local network by two routes: named servers from the Windows network
 * enumeration, and reverse-DNS names of IPv4 hosts that answer a ping sweep. ListMachines runs
 * both routes at once as tasks and merges their names case-insensitively. The class also resolves
 * host names to addresses and picks free TCP ports.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using lannevik.Threads;
using System.Net.NetworkInformation;
using lannevik.Types;

namespace lannevik.Sys.Network
{
 public class Discover
 {
  public List<NetworkRessource> ListKnownMachines()
  {
   List<NetworkRessource> list = new List<NetworkRessource>();
   foreach (NetworkRessource it in NetworkEnumeration.EnumerateNetwork())
   {
    // Keeps only Windows-network entries shaped like \\HOST: two leading backslashes and no
    // backslash after them, so \\HOST\share is dropped.
    if (it.Provider == "Microsoft Windows Network")
     if (it.Name.Subtext(0, 2) == @"\\")
      if (it.Name.IndexOf('\\', 2) < 0)
       list.Add(it);
   }
   return list;
  }

  public List<String> ListMachines()
  {
   List<String> Unique = new List<String>();
   List<String> AllMachines = new List<string>();
   String s;

   var IPtask = new Task<List<String>>(ListIpMachines);
   IPtask.Start();
   var NetNameTask = new Task<List<NetworkRessource>>(ListKnownMachines);
   NetNameTask.Start();

   // Result waits for its task. Enumeration names are added first, so if both routes report a
   // machine, such as \\PC1 and pc1, the list keeps "PC1". Unique holds lower-cased names only for
   // this comparison.
   foreach (NetworkRessource Machine in NetNameTask.Result)
   {
    s = Machine.Name.Trim('\\');
    if (!Unique.Contains(s.ToLower()))
    {
     Unique.Add(s.ToLower());
     AllMachines.Add(s);
    }
   }
   foreach (String Machine in IPtask.Result)
   {
    if (!(Unique.Contains(Machine.ToLower())))
    {
     Unique.Add(Machine.ToLower());
     AllMachines.Add(Machine);
    }
   }
   return AllMachines;
  }

  public List<String> ListIpMachines()
  {
   return ListIpMachines(true);
  }

  public List<String> ListIpMachines(Boolean StripDomainPart=true)
  {
   List<String> randList = new List<String>();
   String Host;
   foreach (IPAddress ip in IpAddresses.ListIpAddresses(true))
   { // gethostentry
    Host = GetIpName(ip,StripDomainPart);
    if (Host != null)
     randList.Add(Host);
   }
   return randList;
  }

  /// <summary>
  /// Queues a name lookup for each host number from 1 to Count-1, ORed into the prefix, so Count
  /// 255 gives .1 through .254.
  /// </summary>
  private void NameFlood(List<Run<String>> Functions, uint Praefix, uint Count)
  {
   for (int i = 1; i < Count; i++)
   {
    IPAddress ip = NIC.LongToIp4Address(Praefix | (UInt32)i);
    Functions.Add(Runner.Func(GetIpName, ip,true));
   }
  }

  public static String GetIpName(IPAddress IP, Boolean StripDomainPart=true)
  {
   try
   {
    IPHostEntry he = Dns.GetHostEntry(IP);
    // The domain part is cut at the first dot, so "pc1.lan" becomes "pc1", except for one host
    // name compared literally. A name with no dot, or one starting with a dot, is returned whole.
    // Any lookup failure yields null.
    if (StripDomainPart && he.HostName != "fritz.box")
    {
     int i = he.HostName.IndexOf('.');
     if (i > 0)
      return he.HostName.Substring(0, i);
    }
    return he.HostName;
   }
   catch (Exception)
   {
    return null;
   }
  }

  /// <summary>
  /// Returns the first IPv6 address that DNS gives, or null if there is none. DNS errors are not
  /// caught.
  /// </summary>
  public static IPAddress GetIp6Address(String HostName)
  {
   IPAddress[] addrs = Dns.GetHostAddresses(HostName);
   foreach (IPAddress it in addrs)
   {
    if (it.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
     return it;
   }
   return null;
  }

  public static IPAddress GetIp4Address(String HostName)
  {
   IPAddress[] addrs = Dns.GetHostAddresses(HostName);
   foreach (IPAddress it in addrs)
   {
    if (it.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
     return it;
   }
   return null;
  }

  /// <summary>
  /// Only active TCP listeners count. UDP use and outgoing connections do not mark a port as in
  /// use.
  /// </summary>
  public static bool PortInUse(int port)
  {
   IPEndPoint[] ipEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
   foreach (IPEndPoint endPoint in ipEndPoints)
   {
    if (endPoint.Port == port)
    {
     return true;
    }
   }
   return false;
  }

  /// <summary>
  /// Returns the first candidate without a TCP listener, or 0 when all are taken or the array is
  /// empty.
  /// </summary>
  public static int GetFreePortNumber(int[] ToTryPortNumbers)
  {
   foreach(int num in ToTryPortNumbers)
   {
    if (!(PortInUse(num)))
    {
     return num;
    }
   }
   return 0;
  }
 }
}
