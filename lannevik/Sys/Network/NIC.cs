using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace lannevik.Sys.Network
{
 /// <summary>
 /// The IPv4 addresses of this machine's network interfaces. Addresses and masks are numbers in
 /// host order, most significant byte first: 127.0.0.1 is 0x7F000001, 255.255.255.0 is 0xFFFFFF00.
 /// </summary>
 public static class NIC
 {
  public class IP4AddressMask
  {
   public uint IPAddress;
   public uint Mask;
  }

  /// <summary>
  /// One entry per IPv4 address of every interface that is up (the loopback included).
  /// </summary>
  public static List<IP4AddressMask> GetIP4Addresses()
  {
   List<IP4AddressMask> list = new List<IP4AddressMask>();
   foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
   {
    if (nic.OperationalStatus != OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
     continue;
    foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
    {
     if (address.Address.AddressFamily == AddressFamily.InterNetwork)
      list.Add(new IP4AddressMask() { IPAddress = Ip4AddressToLong(address.Address), Mask = Ip4AddressToLong(address.IPv4Mask) });
    }
   }
   return list;
  }

  public static uint Ip4AddressToLong(IPAddress Address)
  {
   byte[] b = Address.GetAddressBytes();
   return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
  }

  public static IPAddress LongToIp4Address(uint Address)
  {
   return new IPAddress(new byte[] { (byte)(Address >> 24), (byte)(Address >> 16), (byte)(Address >> 8), (byte)Address });
  }
 }
}
