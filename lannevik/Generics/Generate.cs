/*
 * Creates objects by type name or Type, optionally filling their defaults through
 * SetPublicDefaults, and clones them either by binary serialization or by copying public fields.
 * Name lookups go through a static cache, then Type.GetType, then the loaded assemblies. GetType
 * also scans DLLs in the application folder and remembers the ones that failed, so they are
 * skipped on later scans.
 */
namespace lannevik.Generics;

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

/// <summary>
/// Create&lt;T&gt; and OkToSet compare these modes with &gt;=, so their numeric order from least to
/// most overwriting must be kept.
/// </summary>
public enum InitDefaultMode
{
    ValueTypesOnly = 1,
    CreateMissingReferenceTypes = 2,
    ForcedOverwriteExisting = 4
}

public static class Creator
{
    /// <summary>
    /// Shared by GetType and Create(string), so a name resolved once is served from here
    /// afterwards.
    /// </summary>
    private static Dictionary<string, Type> type_cache = new Dictionary<string, Type>();
    /// <summary>
    /// Paths of DLLs whose load or type lookup threw, skipped on later scans.
    /// </summary>
    private static List<string> failed = new List<string>();

    public static Type GetType(this string TypeName, bool ScanAllDLLs = true)
    {
        Type result = null;

        if (type_cache.ContainsKey(TypeName))
            return type_cache[TypeName];

        result = Type.GetType(TypeName);
        if (result != null)
        {
            type_cache.Add(TypeName, result);
            return result;
        }
        var asms = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var item in asms)
        {
            result = item.GetType(TypeName);
            if (result != null)
            {
                type_cache.Add(TypeName, result);
                return result;
            }
        }
        if (ScanAllDLLs)
        {
            // Only DLLs directly in the startup folder are scanned, and each one is loaded into
            // the process whether or not it holds the type.
            string[] sessionname = Directory.GetFiles(Application.StartupPath, "*.dll");
            for (int indx = 0; indx < sessionname.Length; indx++)
            {
                if (failed.Contains(sessionname[indx]))
                    continue;
                try
                {
                    var loadedAssembly = Assembly.LoadFrom(sessionname[indx]);
                    result = loadedAssembly.GetType(TypeName);
                    if (result != null)
                    {
                        type_cache.Add(TypeName, result);
                        return result;
                    }
                }
                catch (Exception Err)
                { 
                    failed.Add(sessionname[indx]); 
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetType, this tries Type.GetType before the cache and never scans DLL files, and a
    /// name that is not found gives null.
    /// </summary>
    public static object Create(this string TypeName)
    {
        Type result;
        result = Type.GetType(TypeName);
        if (result != null)
            return Activator.CreateInstance(result);

        if (type_cache.ContainsKey(TypeName))
            return Activator.CreateInstance(type_cache[TypeName]);

        var asms = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var item in asms)
        {
            result = item.GetType(TypeName);
            if (result != null)
            {
                type_cache.Add(TypeName, result);
                return Activator.CreateInstance(result);
            }
        }
        return null;
    }

    public static Object Create(this Type CreateType)
    {
        try
        {
            // string has no parameterless constructor, so it is special-cased as "". Any
            // constructor failure gives null.
            if (CreateType == typeof(string))
                return "";
            return Activator.CreateInstance(CreateType);
        }
        catch (Exception err)
        {
            return null;
        }
    }

    public static Object Create(this Type CreatedType, object Obj)
    {
        try
        {
            // Calls a constructor that takes Obj as its single argument, and returns null when no
            // such constructor exists or it throws.
            return Activator.CreateInstance(CreatedType, Obj);
        }
        catch (Exception err)
        {
            return null;
        }
    }

    /// <summary>
    /// With ValueTypesOnly the instance is returned as constructed, while the higher modes also
    /// fill its public string, list and class fields.
    /// </summary>
    public static T Create<T>(InitDefaultMode InitDefaults = InitDefaultMode.CreateMissingReferenceTypes)
    {
        Type type = typeof(T);
        var result = (T)Create(type);
        if (InitDefaults >= InitDefaultMode.CreateMissingReferenceTypes)
            result.SetPublicDefaults(InitDefaults);
        return result;
    }

    public static void FixDefaults(object Obj)
    {
        Obj.SetPublicDefaults(InitDefaultMode.CreateMissingReferenceTypes);
    }

    /// <summary>
    /// Round-trips Source through BinaryFormatter in memory, so Source and everything it references
    /// must be serializable. The result is a deep copy.
    /// </summary>
    public static T CloneBinary<T>(this object Source)
    {
        IFormatter BF = new BinaryFormatter();
        Stream ms = new MemoryStream();
        using (ms)
        {
            BF.Serialize(ms, Source);
            ms.Seek(0, SeekOrigin.Begin);
            return (T)BF.Deserialize(ms);
        }
    }

    /// <summary>
    /// Needs a parameterless constructor on the runtime type, then copies the matching public
    /// fields, cloning lists and dictionaries.
    /// </summary>
    public static object Clone(this object This)
    {
        object newthis = Activator.CreateInstance(This.GetType());
        This.CopyPublicValues(newthis);
        return newthis;
    }

    public static T Create<T>(object Obj)
    {
        return (T)Create(typeof(T), Obj);
    }

    public static Object Create(object Obj)
    {
        // Uses a constructor of Obj's own type that takes an instance of that same type.
        return Activator.CreateInstance(Obj.GetType(), Obj);
    }

    public static T Default<T>()
    {
        Type type = typeof(T);
        if (type == typeof(string))
            return (T)("" as object);
        return (T)Activator.CreateInstance(type);
    }

    public static Object Default(Type Type)
    {
        if (Type == typeof(string))
            return "" as object;
        return (Activator.CreateInstance(Type));
    }

    /// <summary>
    /// Closes a generic definition and instantiates it; for example, Create(typeof(List&lt;&gt;),
    /// typeof(int)) returns a new List&lt;int&gt;.
    /// </summary>
    public static Object Create(Type GerenicType, params Type[] GerericArgs)
    {
        return Activator.CreateInstance(GerenicType.MakeGenericType(GerericArgs));
    }
}
