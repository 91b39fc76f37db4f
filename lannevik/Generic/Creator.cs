/*
 * Resolves types from their names and creates, clones and copies objects by reflection. Name
 * lookups share one static cache, type_cache, filled by GetType and by the assembly scan in
 * Create(string), so later lookups of the same name read from it. Several Create overloads return
 * null instead of throwing when no type or instance results.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using lannevik.Generic.Structure;
using lannevik.Types;

namespace lannevik.Generic
{
	public static class Creator
	{
		/// <summary>
		/// Maps a type name to the Type resolved for it; entries are added on the first successful
		/// lookup and never removed.
		/// </summary>
		static Dictionary<string,Type> type_cache=new Dictionary<string, Type>();
		

		/// <summary>
		/// Lookup order is the cache, then Type.GetType, which searches only the calling assembly
		/// and the core library unless the name is assembly-qualified, then each loaded assembly in
		/// the current domain, first match wins. Misses return null and are not cached, so they
		/// repeat the full scan.
		/// </summary>
		public static Type GetType(this string TypeName)
		{
			if(type_cache.ContainsKey(TypeName))
				return type_cache[TypeName];		
			Type t = Type.GetType(TypeName);
			if(t!=null)
			{
				type_cache.Add(TypeName,t);
				return t;
			}

			foreach (Assembly AppAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = AppAssembly.GetType(TypeName);
				if (t != null)
				{
					type_cache.Add(TypeName,t);
					return t;
				}
			}
			return null;
		}

		public static object Create(this string TypeName)
		{			
			// Unlike GetType, Type.GetType is tried before the cache here, and a type it finds is
			// not added to the cache; only types found by the assembly scan are.
			Type t = Type.GetType(TypeName);
			if(t!=null)
			{
				return Activator.CreateInstance(t);
			}
			if(type_cache.ContainsKey(TypeName))
				return Activator.CreateInstance(type_cache[TypeName]);
			foreach (Assembly AppAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = AppAssembly.GetType(TypeName);
				if (t != null)
				{
					type_cache.Add(TypeName,t);
					return Activator.CreateInstance(t);
				}
			}
			return null;
		}

		public static object Create(this Type CreateType)
		{			
			try
			{
				// string has no parameterless constructor, so the empty string is returned in its
				// place; any other type without one, or whose constructor throws, yields null.
				if(CreateType==typeof(string)) return "";
				return Activator.CreateInstance (CreateType);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static object Create(this Type CreatedType, object Obj)
		{
			try
			{
				// Calls the constructor of CreatedType that takes one argument matching Obj; any
				// failure returns null.
				return Activator.CreateInstance (CreatedType,Obj);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static T Create<T>(InitDefaultMode InitDefaults=InitDefaultMode.CreateMissingReferenceTypes)
		{
			T value = (T)Activator.CreateInstance(typeof(T));
			// Public members are initialized only for modes at or above SetPublics, so this
			// depends on the enum's numeric order.
			if (InitDefaults >= InitDefaultMode.SetPublics)
			{
				Fields.SetPublicDefaults(value, InitDefaults);
			}
			return value;
		}

		 public static T CloneBinary<T>(this object Source)
        {
            IFormatter F = new BinaryFormatter();
            Stream S = new MemoryStream();
            using (S)
            {
                F.Serialize(S, Source);
                // Rewinds the stream so deserialization reads from the first byte written; without
                // it Deserialize would start at the end. Source must be serializable.
                S.Seek(0, SeekOrigin.Begin);
                return (T)F.Deserialize(S);
            }
        }


        public static object Clone(this object This)
        {
            // The runtime type of This needs a parameterless constructor; the copy starts from
            // that default state and then receives the public values.
            dynamic clone_this = Activator.CreateInstance(This.GetType());
            Fields.CopyPublicValues(This, clone_this);
            return clone_this;
        }

        public static T Create<T>(object Obj)
        {
            return (T)Create(typeof(T));
        }

        public static dynamic Create(object Obj)
        {
            // Passes Obj to a constructor of its own runtime type, so that type needs a
            // constructor taking an instance of itself.
            return Activator.CreateInstance(Obj.GetType(),Obj);
        }
		

	}
}
