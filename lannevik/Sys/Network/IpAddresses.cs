using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using lannevik.Threads;

namespace lannevik.Sys.Network
{
 public class IpAddresses
 {
  public static List<IPAddress> ListIpAddresses(Boolean ClassCNetOnly = true)
  {
   uint Praefix, IPaddresscount;
   List<Run<PingReply>> PingFunctions = new List<Run<PingReply>>();
   List<IPAddress> IPPings = new List<IPAddress>();
   Dictionary<long, NIC.IP4AddressMask> PraefixPool = new Dictionary<long, NIC.IP4AddressMask>();

   foreach (NIC.IP4AddressMask Item in NIC.GetIP4Addresses())
   {
    try
    {
     Praefix = Item.IPAddress & Item.Mask;
     if (Praefix == 0x7F000000) continue; // skip local loop
     if (!(PraefixPool.ContainsKey(Praefix)))
     {
      PraefixPool.Add(Praefix, new NIC.IP4AddressMask() { IPAddress = Praefix, Mask = Item.Mask });
     }
    }
    catch (Exception) { }
   }

   foreach (NIC.IP4AddressMask Item in PraefixPool.Values)
   {
    IPaddresscount = Item.Mask ^ 0xffffffff;
    if (IPaddresscount <= 255 || !ClassCNetOnly)
    { // Ping current active machines and show machine names
     PingFlood(PingFunctions, Item.IPAddress, IPaddresscount);
     // The queue is read in order and emptied before the next prefix, so each sweep starts empty.
     while (PingFunctions.Count > 0)
     {
      if ((PingFunctions[0].Result.Status == IPStatus.Success)) IPPings.Add(PingFunctions[0].Result.Address);
      PingFunctions.RemoveAt(0);
     }
    }
   }
   return IPPings;
  }

  public static void PingFlood(List<Run<PingReply>> Functions, uint Praefix, uint Count)
  {
   for (int i = 1; i < Count; i++)
   {
    IPAddress ip = NIC.LongToIp4Address(Praefix | (UInt32)i);
    Functions.Add(Runner.Func(new Ping().Send, ip, 15));
   }
  }
 }
}
