/*
 * Lists WMI namespaces, and the classes inside one namespace, through System.Management. The
 * namespace walk is recursive and depth first, so each child path is followed at once by its own
 * descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace lannevik.Sys
{
  public class WMI
  {
    public static List<String> GetWmiNamespaces(String root)
    {
      List<String> namespaceList = new List<String>();
      try
      {
        ManagementClass nsClass = new ManagementClass(new ManagementScope(root), new ManagementPath("__namespace"), null);

        foreach (ManagementObject ns in nsClass.GetInstances())
        {
          var p = root + "\\" + ns["Name"].ToString();
          namespaceList.Add(p);
          // A ManagementException anywhere in the walk is printed to the console, and the names
          // gathered so far are returned.
          namespaceList.AddRange(GetWmiNamespaces(p));
        }
      }
      catch (ManagementException managementException) { Console.WriteLine(managementException.Message); }

      return namespaceList;
    }

    public static List<String> GetClassNamesWithinWmiNamespace(String wmiNamespaceName)
    {
      var str = new List<String>();
      ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ManagementScope(wmiNamespaceName),

      new WqlObjectQuery("SELECT * FROM meta_class"));

      foreach (ManagementClass cls in searcher.Get())
      {
        // The class name is taken as the text after the first colon in the class's path string.
        var parts = cls.ToString().Split(':');
        str.Add(parts[1]);
      }

      // Names come back sorted with default string ordering.
      return str.OrderBy((s) => s).ToList<string>();
    }
  }
}
