/*
 * Finds plug-in assemblies by file pattern and loads each one. It creates one instance of every
 * public, non-abstract type that implements the Interface type parameter. The constructor scans
 * three folders. Results build up in one shared list that is never cleared, so each later
 * ListPlugins call appends its finds to earlier ones.
 */
using lannevik.IO;
using System.Collections.Generic;
using System.Reflection;

namespace lannevik.Sys
{
  public class PlugInHandler<Interface>
  {
    private System.Type interface_type;
    private string interface_type_name;
    private List<PlugIn> plugins = new List<PlugIn>();

    public struct PlugIn
    {
      public string Name;
      public Interface PlugInInstance;
    }

    public PlugInHandler()
    {
      interface_type = typeof(Interface);
      interface_type_name = interface_type.ToString();
      ListPlugins();
    }

    Dictionary<string, Interface> ScanPlugInInterface(string PathFilename)
    {
      Dictionary<string, Interface> plugin_instances = new Dictionary<string, Interface>();

      // LoadFrom sits outside the try, so a file that cannot be loaded throws to the caller.
      Assembly assembly = Assembly.LoadFrom(PathFilename);

      try
      {
        Interface i;

        foreach (System.Type type in assembly.GetTypes())
        {
          if (type.IsPublic && (!type.IsAbstract))
          {
            // The interface is matched by its full name, ignoring case.
            if (type.GetInterface(interface_type_name, true) != null)
            {
              try
              {
                // Some types have no usable parameterless constructor or throw while being built,
                // and these are skipped. Two found types can share the same short Name in
                // different namespaces. In that case Add throws and only the first is kept.
                i = (Interface)System.Activator.CreateInstance(type);
                if (i != null) plugin_instances.Add(type.Name, i);
              }
              catch
              {
              }
            }
          }
        }

        assembly = null;
      }
      catch
      {
      }

      return plugin_instances;
    }

    public List<PlugIn> ListPlugins()
    {
      ListPlugins(IO.SpecialPathes.CurrentWorkingPath, "*.plugin.dll");
      ListPlugins(IO.SpecialPathes.CurrentWorkingPath + "\\PlugIn", "*.plugin.dll");
      ListPlugins(IO.SpecialPathes.DocumentsLannevikAppNamePath + "\\PlugIn", "*.plugin.dll");
      return plugins;
    }

    public List<PlugIn> ListPlugins(string Path, string FilterFilename)
    {
      var (status, content) = Directory.ListDirectoryItems(Path, FilterFilename, IO.DirectoryItemTypes.OnlyFiles);

      var FileStatus = status;
      var Result = content;
      // A failed or empty listing returns a new empty list rather than the accumulated plugins.
      if (FileStatus != Universal.CommonStatus.SUCCESS || Result == null) return new List<PlugIn>();

      foreach (DirectoryItem fe in Result)
      {
        var return_plugins = ScanPlugInInterface(fe.PathFilename);

        foreach (var p in return_plugins)
        {
          plugins.Add(new PlugIn()
          {
            Name = p.Key,
            PlugInInstance = p.Value
          });
        }
      }

      return plugins;
    }

    public PlugIn GetPlugIn(string PlugInName)
    {
      foreach (PlugIn p in plugins)
      {
        if (PlugInName == p.Name) return p;
      }

      // With no match, a default struct comes back with a null Name and a default instance.
      return new PlugIn();
    }

    public List<PlugIn> PlugIns => plugins;
  }
}
