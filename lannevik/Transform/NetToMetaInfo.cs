/*
 * Builds an XML description of a type's public fields. GetStructure makes a root node named
 * DotNetToXml that holds the type name, then adds one child per field, named after that field.
 * GetTypeNode chooses a describer by testing, in order, class structures (which recurse through
 * GetStructure), enums, decimal, byte arrays, Font, arrays, and then List, LinkedList and
 * Dictionary by name. Any other type gets only type and base_type. The qualified_name flag, set
 * once by Get, switches the type attribute of structures and lists to assembly-qualified names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;

namespace lannevik.Transform
{
    public class NetToMetaInfo
    {
        /// <summary>
        /// Set only by Get before the walk; read by GetStructure and GetList.
        /// </summary>
        bool qualified_name = false;
        /// <summary>
        /// value_type repeats the array type itself, for example System.Int32[], not the element
        /// type.
        /// </summary>
        lannevik.Xml.XmlNode GetArray(Type Type)
        {
            lannevik.Xml.XmlNode N = new lannevik.Xml.XmlNode("", "");
            N.AddAttribute("type", Type.ToString());
            N.AddAttribute("base_type", Type.BaseType.ToString());
            N.AddAttribute("value_type", Type.ToString());
            return N;
        }
        lannevik.Xml.XmlNode GetList(Type Type)
        {
            lannevik.Xml.XmlNode N =  new lannevik.Xml.XmlNode("", "");
            if (!qualified_name)
                N.AddAttribute("type", Type.ToString());
            else
                N.AddAttribute("type", Type.AssemblyQualifiedName);
            N.AddAttribute("base_type", Type.BaseType.ToString());
            // Written assembly-qualified whatever the flag says.
            N.AddAttribute("value_type", Type.AssemblyQualifiedName);
            return N;
        }
        lannevik.Xml.XmlNode GetLinkedList(Type type)
        {
            // A LinkedList has a single generic argument, its element type.
            var value_type = type.GetGenericArguments()[0];
            lannevik.Xml.XmlNode N =  new lannevik.Xml.XmlNode("", "");
            N.AddAttribute("type", type.ToString());
            N.AddAttribute("base_type", type.BaseType.ToString());
            N.AddAttribute("value_type", value_type.ToString());
            return N;
        }
        lannevik.Xml.XmlNode GetDictionary(Type Type)
        {
            var type = Type.GetType();
            // Key and value types come from the IDictionary`2 interface, so Dictionary<string,int>
            // gives key_type System.String and value_type System.Int32.
            Type I = Type.GetInterface("IDictionary`2");
            Type[] Types = I.GetGenericArguments();
            var T1 = Types[0];
            var T2 = Types[1];
            lannevik.Xml.XmlNode N =  new lannevik.Xml.XmlNode(
                    "",
                    ""
                   );
            N.AddAttribute("type", Type.ToString());
            N.AddAttribute("value_type", T2.ToString());
            N.AddAttribute("key_type", T1.ToString());
            N.AddAttribute("base_type", Type.BaseType.ToString());
            return N;
        }        
        lannevik.Xml.XmlNode GetType(Type Type)
        {
            lannevik.Xml.XmlNode N =  new lannevik.Xml.XmlNode("", "");
            N.AddAttribute("type", Type.ToString());
            N.AddAttribute("base_type", Type.BaseType.ToString());
            return N;
        }
        lannevik.Xml.XmlNode GetEnum(Type Type)
        {
            lannevik.Xml.XmlNode N =  new lannevik.Xml.XmlNode("", "");
            N.AddAttribute("type", Type.ToString());
            N.AddAttribute("base_type", "System.Enum");
            return N;
        }
        lannevik.Xml.XmlNode GetByteArray(Type Type)
        {
            lannevik.Xml.XmlNode N =  new lannevik.Xml.XmlNode("", "");
            N.AddAttribute("type", Type.ToString());
            N.AddAttribute("value_type", Type.ToString());
            return N;
        }
        lannevik.Xml.XmlNode GetTypeNode(Type Type)
        {
            // Tested first, so a type that IsClassStructure accepts is described recursively even
            // if a later test would also match.
            if(Types.IsTypeOf.IsClassStructure(Type))
                return GetStructure(Type);
            if (Type.BaseType == typeof(System.Enum))
                return GetEnum(Type);
            if (Type == typeof(decimal))
                return GetType(Type);
            if (Type == typeof(byte[]))
                return GetByteArray(Type);
            if (Type == typeof(Font))
                return GetType(Type);
            if (Type.IsArray)
                return GetArray(Type);
            var name = Type.ToString();
            // List<int> prints as System.Collections.Generic.List`1[System.Int32], which this
            // substring test matches.
            if (name.Contains("System.Collections.Generic.List"))
                return GetList(Type);
            if (name.Contains("System.Collections.Generic.LinkedList"))
                return GetLinkedList(Type);
            if (name.Contains("System.Collections.Generic.Dictionary"))
                return GetDictionary(Type);
            lannevik.Xml.XmlNode N =  new lannevik.Xml.XmlNode("", "");
            N.AddAttribute("type", name);
            // BaseType is null for interfaces and System.Object, so then the attribute is left
            // out.
            if (Type.BaseType != null)
                N.AddAttribute("base_type", Type.BaseType.ToString());
            return N;
        }
        void AddCustomAttributes(lannevik.Xml.XmlNode Node, FieldInfo FI)
        {
            foreach (object CA in FI.GetCustomAttributes(true))
            {
                Attribute Attribute = CA as Attribute;
                var value = Generics.Fields.GetFieldValue(Attribute, "Value").ToString();
                // Attribute.TypeId defaults to the attribute's Type, so the attribute's full type
                // name becomes the XML attribute name.
                Node.AddAttribute(Attribute.TypeId.ToString(), value);
            }
        }
        lannevik.Xml.XmlNode GetStructure(Type Type)
        {
            lannevik.Xml.XmlNode Root =  new lannevik.Xml.XmlNode(
                "DotNetToXml",
                ""
               );
            if (!qualified_name)
                Root.AddAttribute("type", Type.ToString());
            else
                Root.AddAttribute("type", Type.AssemblyQualifiedName);
            foreach (FieldInfo FI in Type.GetFields())
            {
                var N = GetTypeNode(FI.FieldType);
                // The describers create unnamed nodes, and the field name is set here.
                N.Name = FI.Name.ToString();
                AddCustomAttributes(N, FI);
                Root.AddSubNode(N);
            }
            return Root;
        }
        /// <summary>
        /// Public entry point: returns the DotNetToXml root for Type.
        /// </summary>
        public static lannevik.Xml.XmlNode Get(Type Type, bool WriteQualifiedNames)
        {
            NetToMetaInfo NMI = new NetToMetaInfo();
            NMI.qualified_name = WriteQualifiedNames;
            return NMI.GetStructure(Type);
        }
    }
}
