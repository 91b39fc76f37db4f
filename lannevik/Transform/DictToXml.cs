/*
 * Converts objects to and from XmlNode trees by reflection. NetToXml walks an object's public
 * fields and sends each value, by its runtime type, to a writer that returns a node with a type
 * attribute and a text value, recursing into nested structures, arrays, lists, linked lists and
 * dictionaries. XmlToNet does the reverse, but it chooses its branch from the declared field type
 * rather than the stored attribute, so both sides must pick matching branches for a type to
 * round-trip. Neither class keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using lannevik.Xml;
using lannevik.Generic.Structure;
using System.Reflection;
using System.Collections;

namespace lannevik.Transform
{
    using Enum = System.Enum;
    /// <summary>
    /// Rebuilds objects from nodes shaped like NetToXml output; each reader gets the expected type
    /// from the target field and reads the node's sub-nodes or value.
    /// </summary>
    public class XmlToNet
    {
        /// <summary>Retorna a representação similar a representação .Net de um Array codificado em uma estrutura Xml.</summary>
        /// <param name="type">Um tipo base do Array que será retornado. O mesmo tipo do campo correspondente na classe.</param>
        /// <param name="node">O nó Xml com a estrutura Xml codificada a ser retornada.</param>
        /// <returns>Um objeto que representa o Array codificado em Xml. Com cada item com os valores internos codificados em Xml.</returns>
        private object GetArray(Type type, XmlNode node)
        {
            int index;
            object Value;

            // For int[] the element type is int; sub-nodes fill the slots in order, and the array
            // size is the sub-node count, not the count written in the node value.
            Type type_item = type.GetElementType();
            Array result = Array.CreateInstance(type_item, node.SubNodes.Count);

            index = 0;
            foreach (var item in node.SubNodes)
            {
                Value = GetValue(type_item, item);

                result.SetValue(Value, index);
                index++;
            }

            return result;
        }

        private object GetList(Type type, XmlNode node)
        {
            object list = Activator.CreateInstance(type);

            object Value;
            // Prepara a list para uso em Add. Funciona com List<T>.
            Type type_item = type.GetGenericArguments()[0];
            var addMethod = type.GetMethod("Add");

            foreach (var item in node.SubNodes)
            {
                Value = GetValue(type_item, item);

                addMethod.Invoke(list, new object[] { Value });
            }

            return list;
        }

        public object GetDictionary(Type Type, XmlNode dict)
        {
            // Cria o Dictionary.
            object result = Activator.CreateInstance(Type);

            object key_value, value;

            // Tipos genéricos do Dictionary.
            Type key = Type.GetGenericArguments()[0];
            Type val = Type.GetGenericArguments()[1];

            // Prepara o Dictionary para uso em Add.
            var addMethod = Type.GetMethod("Add");

            // Percorre os itens do Xml e adiciona ao Dictionary.
            foreach (var item in dict.SubNodes)
            {
                // Key e Value já são Xml.
                try
                {
                    // Each item must hold Key and Value sub-nodes as written by
                    // NetToXml.GetDictionary; an item whose lookup or conversion throws, or whose
                    // key is already present, is skipped by the empty catch.
                    key_value = GetValue(key, item.FindSubNode("Key"));
                    value = GetValue(val, item.FindSubNode("Value"));
                    addMethod.Invoke(result, new object[] { key_value, value });
                }
                catch (Exception) { }
            }

            return result;
        }

        private object GetLinkedList(Type type, XmlNode node)
        {
            object structure = Activator.CreateInstance(type);

            object Value;
            Type args;
            Type[] args2 = type.GetGenericArguments();
            args = args2[0];

            // Passing the generic argument types selects the AddLast(T) overload; a lookup by name
            // alone would be ambiguous with AddLast(LinkedListNode<T>).
            MethodInfo method = type.GetMethod("AddLast", args2);
            foreach (var item in node.SubNodes)
            {
                Value = GetValue(args, item);
                method.Invoke(structure,new object[] { Value });
            }

            return structure;
        }

        private object GetFont(XmlNode Node)
        {
            TypeConverter converter;
            converter = TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
            // Reads the string that NetToXml.GetFont wrote with the same Font TypeConverter.
            return converter.ConvertFromString(Node.Value);
        }

        private object GetDecimal(XmlNode Node)
        {
            object result;
            try
            {
                // Invariant culture matches NetToXml.GetDecimal, so "1.5" reads the same under any
                // machine locale; text that fails to parse gives 0 instead of an exception.
                result = Convert.ToDecimal(Node.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                result = 0;
            }
            return result;
        }

        private object GetEnum(Type Type, XmlNode Node)
        {
            object result;
            // The final true makes the match case-insensitive; comma-joined names, as ToString
            // writes flag combinations, are accepted too.
            result = Enum.Parse(Type, Node.Value, true);
            return result;
        }

        private object GetByteArray(Type Type, XmlNode Node)
        {
            byte[] result;
            // Reverses the hex text written by NetToXml.GetByteArray.
            result = lannevik.Transform.TransformHex.HexToArray(Node.Value);
            return result;
        }

        /// <summary>
        /// Order of the tests matters: a "null" type attribute wins over everything, byte[] is
        /// tested before general arrays so it is read as hex, and the System-prefix test comes
        /// before the TypeConverter fallback so user types are rebuilt field by field.
        /// </summary>
        private object GetValue(Type type, XmlNode node)
        {
            string type_name, type_name_node;
            object result = null;

            type_name = type.ToString();

            type_name_node = node.GetAttribute("type");

            if (type_name_node == "null")
                return lannevik.Text.Convert.ToTypeof((string)null, type_name);
            else if (type_name.Contains(@"System.Collections.Generic.List"))
                return GetList(type, node);
            else if (type_name.Contains(@"System.Collections.Generic.Dictionary"))
                return GetDictionary(type, node);
            else if (type_name.Contains(@"System.Collections.Generic.LinkedList"))
                return GetLinkedList(type, node);
            else if (type_name == @"System.Drawing.Font")
                return GetFont(node);
            else if (type == typeof(System.Byte[]))
                return GetByteArray(type, node);
            else if ((type.BaseType != null) && (type.BaseType.ToString() == "System.Array"))
                return GetArray(type, node);
            else if (type.BaseType == typeof(Enum))
                return GetEnum(type, node);
            else if (type == typeof(decimal))
                return GetDecimal(node);
            else if (lannevik.Text.Edit.Lefttext(type_name, 7) != "System.")
                return GetStructure(type, node);
            else if (type == typeof(object))
                return null;
            else
            {
                // Unescapes with XmlTextToText, the counterpart of the writer's TextToXmlText, and
                // converts with the invariant culture; e.g. an int field with value "42" becomes
                // 42 through Int32Converter. If the converter throws, the node's stored type
                // attribute is handed to ToTypeof instead of the field type.
                try
                {
                    TypeConverter converter;
                    converter = TypeDescriptor.GetConverter(type);
                    result = converter.ConvertFromInvariantString(TransformXmlText.XmlTextToText(node.Value));
                }
                catch (Exception e)
                {
                    result = lannevik.Text.Convert.ToTypeof(TransformXmlText.XmlTextToText(node.Value), type_name_node);
                }
                return result;
            }
        }

        /// <summary>
        /// Only public fields are read. A field with no sub-node of the same name keeps the value
        /// the constructor gave it, and a value that cannot be assigned is dropped by the empty
        /// catch, so one bad field does not stop the rest.
        /// </summary>
        private object GetStructure(Type type, XmlNode node)
        {
            XmlNode subnode;
            object result = Activator.CreateInstance(type);
            object value;

            string name;
            
            foreach (var field in type.GetFields())
            {
                name = field.Name;
                subnode = node.FindSubNode(name);
                if (subnode != null)
                {
                    value = GetValue(field.FieldType, subnode);
                    try
                    {
                        field.SetValue(result, value);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return result;
        }

        public T As<T>(XmlNode node)
        {
            return (T)GetStructure(typeof(T), node);
        }

        /// <summary>
        /// A new converter per call is enough, since the reader keeps no fields.
        /// </summary>
        public static object Get(Type type, XmlNode node)
        {
            XmlToNet converter = new XmlToNet();

            return converter.GetStructure(type, node);
        }

        public static T Get<T>(XmlNode node)
        {
            XmlToNet converter = new XmlToNet();

            return converter.As<T>(node);
        }
    }

    /// <summary>
    /// Writes each value as an XmlNode whose type attribute holds the runtime type name; callers
    /// then rename the returned node to a field name, "Key", "Value" or an Item label.
    /// </summary>
    public class NetToXml
    {
        private XmlNode PutArray(object obj)
        {
            int count, position;
            XmlNode result, item;

            Array array = (Array)(obj);
            Type type = obj.GetType();
            PropertyInfo count_property = type.GetProperty("Length");
            count = (int)count_property.GetValue(obj, null);
            // The node value holds the element count, e.g. "3" for a three-element array; every
            // item is named "Item" because the reader relies on sub-node order, not names.
            result = new XmlNode("", count.ToString());
            result.AddAttribute("type", type.ToString());
            result.Value = count.ToString();

            object list_item;
            for (position = 0; position < count; position++)
            {
                list_item = array.GetValue(position);
                item = GetValue(list_item);
                item.Name = "Item";

                result.AddSubNode(item);
            }
            return result;
        }

        private XmlNode GetList(object obj)
        {
            int count, position;
            XmlNode result, item;

            Type type = obj.GetType();
            PropertyInfo count_property = type.GetProperty("Count");
            count = (int)count_property.GetValue(obj, null);
            result = new XmlNode("", count.ToString());
            result.AddAttribute("type", type.ToString());
            result.Value = count.ToString();

            // "Item" is the indexer, read with the position as its index argument; items are named
            // Item0, Item1 and so on.
            count_property = type.GetProperty("Item");
            object list_item;
            for (position = 0; position < count; position++)
            {
                list_item = count_property.GetValue(obj, new object[] { position });
                item = GetValue(list_item);
                item.Name = "Item" + position.ToString();

                result.AddSubNode(item);
            }
            return result;
        }

        private XmlNode GetLinkedList(object obj)
        {
            int count, position;
            XmlNode result, item;

            Type type = obj.GetType();
            PropertyInfo count_property = type.GetProperty("Count");
            count = (int)count_property.GetValue(obj, null);
            result = new XmlNode("", count.ToString());
            result.AddAttribute("type", type.ToString());
            result.Value = count.ToString();

            MethodInfo method_count = type.GetMethod("GetEnumerator");
            object enumerator = method_count.Invoke(obj, null);
            method_count = type.GetMethod("get_First");
            object node = method_count.Invoke(obj, null);

            method_count = enumerator.GetType().GetMethod("MoveNext");
            MethodInfo get_current = enumerator.GetType().GetMethod("get_Current");

            object list_item;
            // Each pass calls MoveNext and then Current, so exactly Count items are written in
            // list order.
            for (position = 0; position < count; position++)
            {
                method_count.Invoke(enumerator, null);
                node = get_current.Invoke(enumerator, null);

                list_item = node;

                item = GetValue(list_item);
                item.Name = "Item" + position.ToString();

                result.AddSubNode(item);
            }
            return result;
        }

        private XmlNode GetDictionary(object Source)
        {
            XmlNode result, node, item;
            
            int position;
            object key_value;

            Type type = Source.GetType();
            PropertyInfo count_property;
            MethodInfo method_count;

            int count;

            // Keys, the value type and the indexer come from the IDictionary<TKey,TValue>
            // interface, so the concrete type only has to implement it.
            Type dict = type.GetInterface("IDictionary`2");
            Type key = dict.GetGenericArguments()[0];
            Type val = dict.GetGenericArguments()[1];

            count_property = type.GetProperty("Count");
            count = (int)count_property.GetValue(Source, null);

            result = new XmlNode("", count.ToString());
            result.AddAttribute("type", type.ToString());
            result.Value = count.ToString();

            position = 0;

            var CollKeys = (System.Collections.IEnumerable)dict.GetProperty("Keys").GetValue(Source, null);

            method_count = dict.GetMethod("get_Item");
            // Each entry becomes an ItemN node with a Key and a Value sub-node, the shape
            // XmlToNet.GetDictionary looks up by name; key_value holds what the indexer returns
            // for Key.
            foreach (var Key in CollKeys)
            {
                key_value = method_count.Invoke(Source, new object[] { Key });
                item = new XmlNode("Item" + position.ToString(), "");
                node = GetValue(Key);
                node.Name = "Key";
                item.AddSubNode(node);

                node = GetValue(key_value);
                node.Name = "Value";
                item.AddSubNode(node);

                result.AddSubNode(item);
                position++;
            }

            return result;
        }

        private XmlNode GetFont(Type Type, object Value)
        {
            XmlNode result;
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
            result = new XmlNode("", converter.ConvertToString(Value));
            result.AddAttribute("type", Type.ToString());
            return result;
        }

        private XmlNode GetDecimal(Type Type, object Value)
        {
            string row_value;
            XmlNode result;
            TypeConverter converter = TypeDescriptor.GetConverter(Type);
            row_value = converter.ConvertToInvariantString(Value);
            result = new XmlNode("", row_value);
            result.AddAttribute("type", Type.ToString());
            return result;
        }

        private XmlNode GetEnum(Type Type, object Value)
        {
            XmlNode result = new XmlNode("", Value.ToString());
            result.AddAttribute("type", Type.ToString());
            // Marca em item.base_type que se trata de um enum a ser codificado.
            result.AddAttribute("base_type", "System.Enum");
            return result;
        }

        private XmlNode GetByteArray(Type Type, object Value)
        {
            XmlNode result = new XmlNode("", TransformArray.ArrayToHexString((byte[])Value));
            result.AddAttribute("type", Type.ToString());
            return result;
        }

        private XmlNode GetValue(object Value)
        {
            string TypeName;
            XmlNode Result;

            // A null becomes value "null" with type attribute "null", the first case
            // XmlToNet.GetValue checks.
            if (Value == null)
            {
                Result = new XmlNode("", "null");
                Result.AddAttribute("type", "null");
                return Result;
            }

            Type type = Value.GetType();
            // Treated as a nested structure: any unsealed, non-generic class, or any non-enum,
            // non-array, non-generic type whose name lies outside System, such as a user struct.
            // string is sealed and in System, so it falls through to the converter branch.
            bool IsClass = (type.IsClass && !type.IsSealed && !type.IsGenericType)
                || (!type.IsEnum && !type.IsArray && !type.IsGenericType && !type.ToString().StartsWith("System."));

            if (IsClass)
                 return GetStructure(Value);
            else if (type.BaseType == typeof(Enum))
                return GetEnum(type, Value);
            else if (type == typeof(decimal))
                return GetDecimal(type, Value);
            else if (type == typeof(System.Byte[]))
                return GetByteArray(type, Value);
            else if (type == typeof(System.Drawing.Font))
                return GetFont(type, Value);
            else if (type.BaseType.ToString() == "System.Array")
                return PutArray(Value);
            else
            {
                TypeName = type.ToString();
                if (TypeName.Contains(@"System.Collections.Generic.List"))
                    return GetList(Value);
                else if (TypeName.Contains(@"System.Collections.Generic.LinkedList"))
                    return GetLinkedList(Value);
                else if (TypeName.Contains(@"System.Collections.Generic.Dictionary"))
                    return GetDictionary(Value);
                else
                {
                    Result = new XmlNode("", "");
                    Result.AddAttribute("type", TypeName);
                    object v = Value;
                    if (v != null)
                    {
                        // Writes the invariant string escaped by TextToXmlText; e.g. int 42 gives
                        // value "42" with type "System.Int32".
                        TypeConverter converter = TypeDescriptor.GetConverter(type);
                        v = (object)converter.ConvertToInvariantString(v);
                        Result.Value = TransformXmlText.TextToXmlText((string)v);
                    }
                    else
                    {
                        Result.Value = "null";
                    }
                    return Result;
                }
            }
        }

        /// <summary>
        /// The root is named ".NetToXml" and carries the object's type; each public field, static
        /// ones included, becomes a sub-node named after the field. Properties are not written.
        /// </summary>
        private XmlNode GetStructure(object obj)
        {
            XmlNode node, result;
            object value;
            Type type = obj.GetType();
            node = new XmlNode(".NetToXml", "");
            node.AddAttribute("type", type.ToString());
            foreach (var field in type.GetFields())
            {
                value = field.GetValue(obj);
                result = GetValue(value);
                result.Name = field.Name.ToString();
                node.AddSubNode(result);
            }
            return node;
        }

        public XmlNode As(object Obj)
        {
            return GetStructure(Obj);
        }

        public static XmlNode Get(object obj)
        {
            NetToXml converter = new NetToXml();

            return converter.GetStructure(obj);
        }
    }
}
