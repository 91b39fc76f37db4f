/*
 * Lists the shares of a server in two ways: a WMI query of win32_share, or NetShareEnum. The
 * NetShareEnum route keeps only disk shares and returns them sorted case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using lannevik.x86;

namespace lannevik.Sys.Network
{
 public class Shares
 {
  public static List<string> ListWMIShares(String ServerName)
  {
   List<String> list = new List<String>();
		// Trimming backslashes makes "\\srv" and "srv" give the same WMI path \\srv\root\CIMV2. A
		// server that cannot be reached gives an empty list instead of an exception.
		ServerName = ServerName.Trim('\\');
		ConnectionOptions co = new ConnectionOptions();
   ManagementScope scope = new ManagementScope("\\\\"+ServerName + @"\root\CIMV2", co);

   try
   {
    scope.Connect();
   }
   catch (Exception)
   { // Machine is not alive or visible
    return list;
   }

   ObjectQuery query = new ObjectQuery("select Name from win32_share");
   ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
   foreach (ManagementObject share in searcher.Get())
   {
    list.Add(share["Name"].ToString());
   }
   return list;
  }

  public static List<string> ListShares(string server)
  {
   int sleft = 0; int CountShares = 0; int ret = 0;
   int nStructSize = 2;
   int iR = 0;
   IntPtr bufptr = IntPtr.Zero; IntPtr iRef = IntPtr.Zero;
   long lpNetInfoStruct = 0;
   List<String> Shares = new List<string>();
   Type ShareStruct;
   try
   {
    // Level 2 is requested first, and a return of 5 triggers a retry at level 1. nStructSize then
    // decides which structure the buffer is read as.
    ret = Native.NetShareEnum(server, nStructSize, out bufptr, -1, out CountShares, out sleft, ref iR);
    if (5 == ret)
    {
     nStructSize = 1;
     ret = Native.NetShareEnum(server, nStructSize, out bufptr, -1, out CountShares, out sleft, ref iR);
    }
    if (0 == ret && 0 < CountShares)
    {
     ShareStruct = (2 == nStructSize) ? typeof(SHARE_INFO_2) : typeof(SHARE_INFO_1);

     int ShareStructSize = Marshal.SizeOf(ShareStruct);
     lpNetInfoStruct = bufptr.ToInt64();
     // The entries lie back to back in the buffer, so with entry size s the third one starts at
     // bufptr plus 2s.
     for (int i = 0; i < CountShares; i++)
     {
      iRef = new IntPtr(lpNetInfoStruct);

      if (1 == nStructSize)
      {
       SHARE_INFO_1 shInfo = (SHARE_INFO_1)Marshal.PtrToStructure(iRef, ShareStruct);
       if (shInfo.ShareType == ShareType.DiskTree)
        Shares.Add(shInfo.NetName);
      }
      else
      {
       SHARE_INFO_2 shInfo = (SHARE_INFO_2)Marshal.PtrToStructure(iRef, ShareStruct);
       if (shInfo.ShareType == ShareType.DiskTree)
        Shares.Add(shInfo.NetName);
      }
      lpNetInfoStruct += ShareStructSize;
     }
    }
   }
   finally
   {
    // The buffer is freed in finally, so it is released even if reading an entry throws. If bufptr
    // stayed zero, nothing was allocated.
    if (IntPtr.Zero != bufptr)
    { // Use the NetApiBufferFree() function to free the memory retrieved by the NetShareEnum() function.
     Native.NetApiBufferFree(bufptr);
    }
   }
    Generics.Sort.QuickSort.SortTyped<string>(Shares,Generics.BasicComparers.StringAscendingCaseInsensitive,false);
   return Shares;
  }


  // end of Class Shares
 }
}
