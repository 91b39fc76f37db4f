/*
 * Walks the Windows network resource tree with WNetOpenEnum and WNetEnumResource. It starts at the
 * global root, descends into every container, and flattens each entry it finds into a list of
 * NetworkRessource.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using lannevik.x86;

namespace lannevik.Sys.Network
{
 public class NetworkEnumeration
 {
  private static void Enumerate(NETRESOURCEW RessourceIn, NetworkResourceScope Scope, NetworkResourceType type, NetworkResourceUsage Usage, List<NetworkRessource> network_list)
  {
   bool Done;
   IntPtr hEnum = IntPtr.Zero;
   // Each recursion level gets its own 16 KB buffer, which receives one resource per call.
   // RessourceIn is overwritten with each entry before it serves as the parent of the sub-tree.
   uint BufferSize = 0x4000; // 16 kBytes
   uint Entries;
   NetworkEnumerateErrorCodes enum_res;
   IntPtr enum_bufferPtr = Marshal.AllocHGlobal((int)BufferSize);
			Entries = 1; //  enumerate one RESOURCEW structure at a time

   try
   {
    enum_res = Native.WNetOpenEnum(Scope, type, Usage, RessourceIn, ref hEnum);  // First open an enumeration handle
    Done = NetworkEnumerateErrorCodes.No == enum_res;

    if (Done)
    {
     // next enumerate all RESOURCEW structures
     enum_res = Native.WNetEnumResource(hEnum, ref Entries, enum_bufferPtr, ref BufferSize);
     Done = Done && NetworkEnumerateErrorCodes.No == enum_res;

     while (Done)
     {
      Marshal.PtrToStructure(enum_bufferPtr, RessourceIn);
      network_list.Add(new NetworkRessource(RessourceIn));

      // if this is a resource container than enumerate it's sub-tree recursively
      if ((NetworkResourceUsage.Container == (RessourceIn.dwUsage & NetworkResourceUsage.Container)))
       Enumerate(RessourceIn, Scope, (NetworkResourceType)RessourceIn.dwType, (NetworkResourceUsage)RessourceIn.dwUsage, network_list);

      // The loop stops at the first result other than No. That covers both the end of the entries
      // and any error, so a failure only ends the listing of that level.
      Done = NetworkEnumerateErrorCodes.No == Native.WNetEnumResource(hEnum, ref Entries, enum_bufferPtr, ref BufferSize);
     }
    }
   }
   catch (Exception e)
   {
    throw e;
   }

   Native.WNetCloseEnum(hEnum);
   Marshal.FreeHGlobal(enum_bufferPtr);
  }

  public static List<NetworkRessource> EnumerateNetwork()
  {
   List<NetworkRessource> list = new List<NetworkRessource>();

			NetworkResourceType ResType = NetworkResourceType.Any;
			NetworkResourceUsage ResUsage = NetworkResourceUsage.Connectable | NetworkResourceUsage.Container | NetworkResourceUsage.Attached;
			// An empty NETRESOURCEW makes the enumeration start at the root of the network.
			NETRESOURCEW Ressource = new NETRESOURCEW();
			NetworkResourceScope Scope = NetworkResourceScope.Global;
			
			Enumerate(Ressource, Scope, ResType, ResUsage, list);
   return list;
  }
 }
}
