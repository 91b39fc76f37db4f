/*
 * Represents a tree of named nodes and converts between such trees, .NET objects and XML text.
 * Each node has an HTML-encoded text value, a dictionary of string attributes and an ordered list
 * of child nodes. To turn an object into nodes, a node hands itself to ClassToMappingDispatcher,
 * whose interfaces the Map* methods implement; each Map* method tags the node it builds with a
 * "type" attribute. The reverse path goes through ClassToInstanceDispatcher, which reads values
 * and types back through the Get* and To* methods. Text comes in through the hand-written
 * FromString parser or through Parse, which loads a System.Xml document and copies it. Text goes
 * out through AsString, AsCompactString or ToString.
 */
using lannevik.Dispatcher;
using lannevik.Generics;
using lannevik.Transform;
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml;
using static lannevik.Dispatcher.CultureInvariance;
using static lannevik.Generics.Creator;
using static lannevik.Transform.TransformByteArray;
using static lannevik.Transform.TransformHex;
using static lannevik.Transform.TransformString;

namespace lannevik.Xml
{
    using Text = lannevik.Types.Text;
    using Enum = System.Enum;
    /// <summary>
    /// Serves both as a tree node and as the transformer object given to the dispatchers. The
    /// conversion methods work only on their arguments and do not read this instance's fields, so
    /// any node can act as the transformer, even an empty one.
    /// </summary>
    public class XmlNode : IClassToInstanceTransformer<XmlNode, XmlNode>,
                           IValueToInstanceTransformer,
                           IClassToMappingTransformer<XmlNode, XmlNode>,
                           IValueToMappingTransformer<XmlNode>
    {
        #region Fields

        public bool UseDataType { get; set; } = true;

        public bool UseCultureInvariant { get; set; } = true;

        /// <summary>
        /// Maps attribute names to values stored exactly as given. AddAttribute uses
        /// Dictionary.Add, so adding the same name twice throws ArgumentException.
        /// </summary>
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();

        /// <summary>
        /// Holds the children in document order. The output methods write them in this order, and
        /// FindSubNode returns the first child whose name matches.
        /// </summary>
        public List<XmlNode> SubNodes = new List<XmlNode>();
        /// <summary>
        /// Lookup cache for FindSubNode. It holds the child last reached through a dotted path,
        /// while last_used_name holds that child's lower-case name. A later lookup with the same
        /// prefix then searches only that child's children.
        /// </summary>
        private XmlNode last_used_node;

        private String last_used_name;

        public int level = 0;
        public string tab = "";
        /// <summary>
        /// Holds the value in HTML-encoded form: the Value property encodes on set and decodes on
        /// get. The serializers, FromString and the text-node folding in Parse read and write this
        /// field directly, so anything stored here must already be encoded.
        /// </summary>
        public string EncodedValue;
        public string Name;

        #endregion Fields

        #region Constructors

        public XmlNode()
        {
        }

        /// <summary>
        /// Builds a node from any object. The mapping dispatcher produces a temporary node, and
        /// this node then takes over its value, child list and attribute dictionary under the given
        /// name. The list and dictionary references are reused rather than rebuilt.
        /// </summary>
        public XmlNode(string Name, object Data, bool UseCultureInvariant = true)
        {
            // Passes this still-empty node in as the transformer. That works because the Map*
            // methods it supplies create new nodes and never read this node's fields.
            XmlNode Temp = new ClassToMappingDispatcher<XmlNode, XmlNode, XmlNode>(this)
            {
                UseCultureInvariant = UseCultureInvariant
            }.TypeDispatcher<XmlNode>(Data);

            // Name is assigned after dispatch, so any name the temporary node carries is dropped.
            this.Name = Name;
            this.Value = Temp.Value;
            this.SubNodes = Temp.SubNodes;
            this.Attributes = Temp.Attributes;
        }

        #endregion Constructors

        /// <summary>
        /// Rebuilds a T from this node, which acts both as the transformer and as the data being
        /// read. The overload below does the same for a Type known only at run time.
        /// </summary>
        public T ToInstance<T>()
        {
            return new ClassToInstanceDispatcher<XmlNode, XmlNode, XmlNode>(this).TypeDispatcher<T>(this);
        }

        /// <summary>
        /// The object NetToXml made this node from.
        /// </summary>
        public T Get<T>()
        {
            return XmlToNet.Get<T>(this);
        }

        public object ToInstance(Type InstanceType)
        {
            return new ClassToInstanceDispatcher<XmlNode, XmlNode, XmlNode>(this).TypeDispatcher(this, InstanceType);
        }

        #region Properties

        public bool HasSubNodes
        { get { return (SubNodes.Count > 0); } }

        /// <summary>
        /// Round-trips through HTML encoding. For example, setting a&lt;b stores a&amp;lt;b in
        /// EncodedValue, and reading it returns a&lt;b again.
        /// </summary>
        public string Value
        {
            get
            {
                return HttpUtility.HtmlDecode(EncodedValue);
            }
            set
            {
                EncodedValue = HttpUtility.HtmlEncode(value);
            }
        }

        public string ValueTrimmed
        {
            get
            {
                // Trims only carriage return, line feed, tab and space from both ends, which is
                // the whitespace indented markup leaves around a value. Throws
                // NullReferenceException when the node has no value.
                return Value.Trim(new char[] { '\x0D', '\x0A', '\x09', ' ' });
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A null name selects Data itself, so one call can address either the node or a child. A
        /// dotted path is resolved by FindSubNode.
        /// </summary>
        public XmlNode GetNode(XmlNode Data, string Name)
        {
            if (Name == null)
                return Data;
            return Data.FindSubNode(Name);

        }

        /// <summary>
        /// Returns null only when Data has no children. On a non-empty list, an index outside 0 to
        /// Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public XmlNode GetNode(XmlNode Data, int Index)
        {
            if (Data.SubNodes.Count == 0) return null;
            return Data.SubNodes[Index];

        }

        /// <summary>
        /// Resolves the "type" attribute with Creator.GetType, passing true, while GetDataType
        /// passes false. A node without the attribute gives null; a null node throws.
        /// </summary>
        public Type GetNodeType(XmlNode Node)
        {
            String Value = Node.GetAttribute("type");
            if (Value == null) return null;
            return Creator.GetType(Value, true);
        }

        /// <summary>
        /// Performs the same lookup as GetNode with a name.
        /// </summary>
        public XmlNode GetValue(XmlNode Data, string Name)
        {
            if (Name == null)
                return Data;
            return Data.FindSubNode(Name);

        }

        /// <summary>
        /// Counts the direct children of Data, or of its named child. A missing child counts as 0,
        /// so an absent collection reads as empty. For example, a child holding three item nodes
        /// gives 3.
        /// </summary>
        public int GetCount(XmlNode Data, string Name)
        {
            XmlNode Member;
            if (Name == null)
                Member = Data;
            else
                Member = Data.FindSubNode(Name);
            if (Member == null) return 0;
            return Member.SubNodes.Count;
        }

        /// <summary>
        /// Unlike GetNodeType, this accepts a null node and returns null for it.
        /// </summary>
        public Type GetDataType(XmlNode Data)
        {
            if (Data == null) return null;
            String Value = Data.GetAttribute("type");
            if (Value == null) return null;
            return Creator.GetType(Value, false);
        }

        public Type GetDataType(XmlNode Data, String Name)
        {
            String Value;
            XmlNode Member;
            if (Name == null)
                Member = Data;
            else
                Member = Data.FindSubNode(Name);

            if (Member == null) return null;

            Value = Member.GetAttribute("type");
            if (Value == null)
                return null;
            return Creator.GetType(Value, false);
        }

        /// <summary>
        /// Returns the decoded text, which is the raw input the To* converters below expect.
        /// </summary>
        public object GetRawData(XmlNode Data)
        {
            return Data.Value;
        }

        /// <summary>
        /// Null, non-string or empty input yields the type's default from Activator.CreateInstance,
        /// for example 0 for Int32. Any other text goes through CultureInvariance.Parse, and a null
        /// result from it throws.
        /// </summary>
        public System.Object ToOrdinary(System.Object RawData, Type DataType)
        {
            if (RawData == null)
            {
                return Activator.CreateInstance(DataType);
            }
            if (RawData is System.String == false)
            {
                return Activator.CreateInstance(DataType);
            }
            System.String RawDataAsString = RawData as System.String;
            if (RawDataAsString == "")
                return Activator.CreateInstance(DataType);

            System.Object ReturnData = CultureInvariance.Parse(RawDataAsString, DataType);

            if (ReturnData != null) return ReturnData;
            throw new System.Exception("ClassToDispatcher: Unsupported Primitive type! Type is:" +
                            DataType.ToString());
        }

        /// <summary>
        /// Follows the same rules as ToOrdinary, except that an unparsed value falls back to
        /// Decimal.Zero instead of throwing.
        /// </summary>
        public System.Object ToDecimal(System.Object RawData, Type DataType)
        {
            if (RawData == null)
            {
                return Activator.CreateInstance(DataType);
            }
            if (RawData is System.String == false)
                return Activator.CreateInstance(DataType);
            System.String RawDataAsString = RawData as System.String;
            if (RawDataAsString == "")
                return Activator.CreateInstance(DataType);

            System.Object ReturnData = CultureInvariance.Parse(RawDataAsString, DataType);

            if (ReturnData != null) return ReturnData;
            return Decimal.Zero;
        }

        /// <summary>
        /// Follows the same defaulting rules as ToOrdinary; for DateTime the default is
        /// DateTime.MinValue.
        /// </summary>
        public System.Object ToDateTime(System.Object RawData, Type DataType)
        {
            if (RawData == null)
            {
                return Activator.CreateInstance(DataType);
            }
            if (RawData is System.String == false)
                return Activator.CreateInstance(DataType);

            System.String RawDataAsString = RawData as System.String;
            if (RawDataAsString == null)
                return Activator.CreateInstance(DataType);
            if (RawDataAsString.Length == 0)
                return Activator.CreateInstance(DataType);

            System.Object ReturnData = CultureInvariance.Parse(RawDataAsString, DataType);

            if (ReturnData != null) return ReturnData;
            throw new System.Exception("ClassToDispatcher: Unsupported Value type! Type is:" +
                            DataType.ToString());
        }

        /// <summary>
        /// Supports only Size. Null input returns the default before the type is checked, so null
        /// never throws even for other structs. For Size, the first two numeric runs become width
        /// and height: {Width=10, Height=20} gives 10 and 20.
        /// </summary>
        public System.Object ToStruct(System.Object RawData, Type DataType)
        {
            if (RawData == null)
            {
                return Activator.CreateInstance(DataType);
            }
            if (DataType == typeof(Size))
            {
                if (RawData is System.String == false)
                    return Activator.CreateInstance(DataType);

                System.String RawDataAsString = RawData as System.String;
                if (RawDataAsString == null)
                    return Activator.CreateInstance(DataType);
                if (RawDataAsString.Length == 0)
                    return Activator.CreateInstance(DataType);

                // If the text holds fewer than two numeric runs, the missing entries are null when
                // they reach StringToInt32.
                String[] StroupOfTwo = ParseNumbers(2, RawDataAsString);
                return new Size(StroupOfTwo[0].StringToInt32(), StroupOfTwo[1].StringToInt32());
            }
            throw new System.Exception("ClassToDispatcher: Unsupported Value type! Type is:" +
                            DataType.ToString());
        }

        /// <summary>
        /// Calls MI as a static method with the text as its only argument; DataType is not
        /// consulted.
        /// </summary>
        public System.Object InstanceCultureInvariant(System.Object RawData, Type DataType, MethodInfo MI)
        {
            return MI.Invoke(null, new System.Object[] { RawData as System.String });
        }

        /// <summary>
        /// Passes a string through unchanged. Null or non-string input gives null, not an empty
        /// string.
        /// </summary>
        public System.Object ToString(System.Object RawData, Type DataType)
        {
            if (RawData == null)
            {
                return null;
            }
            if (RawData is System.String == false)
                return null;

            System.String RawDataAsString = RawData as System.String;
            return RawDataAsString;
        }

        /// <summary>
        /// Removes spaces, tabs and line breaks before conversion, so hex text spread over indented
        /// lines still converts. For example, "0A 1B\r\n  2C" becomes "0A1B2C" before HexToArray
        /// runs.
        /// </summary>
        public System.Object ToByteArray(System.Object RawData, Type DataType)
        {
            if (RawData == null)
            {
                return null;
            }
            Text Data = new Text(RawData as System.String);
            Data.RemoveAllChar(false, ' ', '\t', '\r', '\n');
            return Data.HexToArray();
        }

        /// <summary>
        /// Reads the hex text from a named child instead, returning null if the child is missing.
        /// The name must not be null, because FindSubNode lowercases it.
        /// </summary>
        public System.Object ToByteArray(XmlNode Data, string Name)
        {
            XmlNode FoundNode = Data.FindSubNode(Name);
            if (FoundNode == null)
                return null;
            Text Temp = new Text(FoundNode.Value);
            Temp.RemoveAllChar(false, ' ', '\t', '\r', '\n');
            return Temp.HexToArray();
        }

        /// <summary>
        /// Parses case-insensitively, so the text "red" matches a member named Red.
        /// </summary>
        public System.Object ToEnum(System.Object RawData, Type DataType)
        {
            return Enum.Parse(DataType, RawData as System.String, true);
        }

        /// <summary>
        /// Passes true to Creator.GetType, as GetNodeType does.
        /// </summary>
        public System.Object ToType(System.Object RawData, Type DataType)
        {
            return Creator.GetType(RawData as System.String, true);
        }

        /// <summary>
        /// Uses the Font TypeConverter with the invariant culture, so the way a fractional size is
        /// read does not depend on the current culture.
        /// </summary>
        public System.Object ToFont(System.Object RawData, Type DataType)
        {
            if (RawData == null)
                return null;

            String Data = RawData as System.String;
            System.Object Font = TypeDescriptor.GetConverter(typeof(Font)).ConvertFromString(null, CultureInfo.InvariantCulture, Data);
            return Font;
        }

        /// <summary>
        /// Collects maximal runs of digits, '.', '-' and '+' in order; any other character ends a
        /// run. Unused slots stay null, and text with more than ArraySize runs throws
        /// IndexOutOfRangeException. For example, "{Width=10, Height=-5}" with size 2 gives "10"
        /// and "-5".
        /// </summary>
        private string[] ParseNumbers(int ArraySize, string StringtToParse)
        {
            int a;
            int StringPosition = 0;
            char c;
            StringBuilder TempString = new StringBuilder();
            String[] StringArray = new System.String[ArraySize];
            for (a = 0; a < StringtToParse.Length; a++)
            {
                c = StringtToParse[a];
                if ((c >= '0' && c <= '9') || c == '.' || c == '-' || c == '+')
                {
                    TempString.Append(c);
                    continue;
                }
                if (TempString.Length > 0)
                {
                    StringArray[StringPosition] = TempString.ToString();
                    StringPosition++;
                    TempString.Clear();
                }
            }
            // Stores a run that reaches the end of the text; the loop never stores it because no
            // separating character follows.
            if (TempString.Length > 0)
            {
                StringArray[StringPosition] = TempString.ToString();
            }
            return StringArray;
        }

        /// <summary>
        /// Renames the given node in place, then appends it, exactly as AddNode does.
        /// </summary>
        public void AddValue(XmlNode ParentObject, string Name, XmlNode Value)
        {
            Value.Name = Name;
            ParentObject.SubNodes.Add(Value);
        }

        /// <summary>
        /// Produces an empty container tagged with the type's full name, for example
        /// System.Collections.Generic.List`1[System.Int32]. A null type leaves the node untagged.
        /// </summary>
        public XmlNode CreateNode(Type Nodetype)
        {
            XmlNode Node = new XmlNode();
            if (Nodetype != null)
                Node.AddAttribute("type", Nodetype.ToString());
            return Node;
        }

        public void AddNode(XmlNode ParentObject, string Name, XmlNode Value)
        {
            Value.Name = Name;
            ParentObject.SubNodes.Add(Value);
        }

        /// <summary>
        /// Takes the text from the culture-invariant ToString method found for the type. The "type"
        /// attribute records the full type name, which GetDataType later resolves.
        /// </summary>
        public XmlNode MapOrdinary(System.Object Value, Type ValueType)
        {
            MethodInfo MI = GetCultureInvariantToStringMethod(ValueType);
            XmlNode Node = new XmlNode
            {
                Value = CultureInvariance.ToString(Value, MI)
            };
            Node.AddAttribute("type", ValueType.ToString());
            return Node;
        }

        /// <summary>
        /// MapDecimal, MapDateTime and MapTimeSpan build their nodes exactly as MapOrdinary does.
        /// </summary>
        public XmlNode MapDecimal(System.Object Value, Type ValueType)
        {
            MethodInfo MI = GetCultureInvariantToStringMethod(ValueType);
            XmlNode Node = new XmlNode
            {
                Value = CultureInvariance.ToString(Value, MI)
            };
            Node.AddAttribute("type", ValueType.ToString());
            return Node;
        }

        public XmlNode MapDateTime(System.Object Value, Type ValueType)
        {
            MethodInfo MI = GetCultureInvariantToStringMethod(ValueType);
            XmlNode Node = new XmlNode
            {
                Value = CultureInvariance.ToString(Value, MI)
            };
            Node.AddAttribute("type", ValueType.ToString());
            return Node;
        }

        public XmlNode MapTimeSpan(System.Object Value, Type ValueType)
        {
            MethodInfo MI = GetCultureInvariantToStringMethod(ValueType);
            XmlNode Node = new XmlNode
            {
                Value = CultureInvariance.ToString(Value, MI)
            };
            Node.AddAttribute("type", ValueType.ToString());
            return Node;
        }

        /// <summary>
        /// Writes a Size through its own ToString, for example {Width=10, Height=20}, which
        /// ToStruct reads back through ParseNumbers. The (String, String) constructor is the one
        /// chosen here, so the node has a null name and no "type" attribute.
        /// </summary>
        public XmlNode MapStruct(System.Object Value, Type ValueType)
        {
            if (ValueType == typeof(Size))
            {
                return new XmlNode(null, Value.ToString());
            }
            throw new System.Exception("XmlToMappingInterface: Unsupported Value type! Type is:" + ValueType.ToString());
        }

        /// <summary>
        /// Invokes MI as a parameterless instance method on the value. A result that is not a
        /// string becomes a null value.
        /// </summary>
        public XmlNode MapCultureInvariant(System.Object ValueTypeData, Type ValueType, MethodInfo MI)
        {
            XmlNode Node = new XmlNode
            {
                Value = (MI.Invoke(ValueTypeData, null)) as System.String
            };
            Node.AddAttribute("type", ValueType.ToString());
            return Node;
        }

        public XmlNode MapString(System.String StringValue)
        {
            XmlNode Node = new XmlNode
            {
                Value = StringValue
            };
            Node.AddAttribute("type", typeof(System.String).ToString());
            return Node;
        }

        /// <summary>
        /// Stores the bytes as hex text, the form ToByteArray turns back into bytes.
        /// </summary>
        public XmlNode MapByteArray(Byte[] Value)
        {
            XmlNode Node = new XmlNode
            {
                Value = ArrayToHexString(Value)
            };
            Node.AddAttribute("type", typeof(Byte[]).ToString());
            return Node;
        }

        /// <summary>
        /// Stores the member name, which ToEnum parses back case-insensitively. The attribute
        /// records the declared Type passed in.
        /// </summary>
        public XmlNode MapEnum(Enum Value, Type Type)
        {
            XmlNode Node = new XmlNode
            {
                Value = Value.ToString()
            };
            Node.AddAttribute("type", Type.ToString());
            return Node;
        }

        /// <summary>
        /// Because Value is dynamic, the CultureInvariance.ToString overload is chosen at run time
        /// from the actual type. The attribute records the runtime class of the value; for a Type
        /// object this is a runtime type class, not the type it describes.
        /// </summary>
        public XmlNode MapType(dynamic Value)
        {
            XmlNode Node = new XmlNode
            {
                Value = CultureInvariance.ToString(Value)
            };
            Node.AddAttribute("type", Value.GetType().ToString());
            return Node;
        }

        /// <summary>
        /// Unlike the other Map methods, this writes the assembly-qualified name into the "type"
        /// attribute instead of the plain full name.
        /// </summary>
        public XmlNode MapFont(Font Value, Type ValueType)
        {
            XmlNode Node = new XmlNode
            {
                Value = (CultureInvariance.ToString(Value) as String)
            };
            Node.AddAttribute("type", ValueType.AssemblyQualifiedName);
            return Node;
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Value goes through the encoding setter, so plain text is expected. FromString and Parse
        /// both create nodes through this overload.
        /// </summary>
        public XmlNode(String Name, String Value = null)
        {
            this.Name = Name;
            this.Value = Value;
        }

        #endregion Constructors

        /// <summary>
        /// Throws on a duplicate name, including when the parsed text repeats an attribute.
        /// </summary>
        public void AddAttribute(String attribute_name, String attribute_value)
        {
            Attributes.Add(attribute_name, attribute_value);
        }

        public void AddSubNode(XmlNode new_node)
        {
            SubNodes.Add(new_node);
        }

        /// <summary>
        /// Finds a child by name, ignoring case. A dotted name such as a.b.c matches child a here
        /// and asks a to resolve b.c, recursively. The cache lets a later call whose text before
        /// the last dot equals the cached name search only the cached child. For example, after
        /// "a.b" caches a, "a.c" goes straight to a's children; a call with a different prefix
        /// clears the cache and does a full search.
        /// </summary>
        public XmlNode FindSubNode(String name)
        {
            int Dot;
            String Find = "";

            XmlNode N = null;
            // The last dot separates the cached-prefix candidate from the final child name. A dot
            // at position 0 counts as no dot.
            Dot = name.ToLower().LastIndexOf('.');

            String Temp;
            if (Dot > 0)
                if (last_used_node != null)
                {
                    Temp = name.Lefttext(Dot).ToLower();
                    if (last_used_name == Temp)
                    {
                        Find = name.Subtext(Dot + 1).ToLower();
                        foreach (XmlNode nd in last_used_node.SubNodes)
                        {
                            if (nd.Name.ToLower() == Find)
                            {
                                return nd;
                            }
                        }
                        // If the prefix matches the cache but no child of the cached node matches,
                        // the result is null without a full search.
                        return null;
                    }
                    else
                    {
                        last_used_node = null;
                        last_used_name = null;
                    }
                }

            Temp = name.ToLower();
            // The first dot separates the child to match here from the remainder that is passed
            // down.
            Dot = name.IndexOf('.');
            if (Dot > 0)
            {
                Temp = name.Lefttext(Dot).ToLower();
                Find = name.Subtext(Dot + 1).ToLower();
            }

            foreach (XmlNode nd in SubNodes)
            {
                N = nd;
                if (nd.Name.ToLower() == Temp)
                {
                    if (Dot > 0)
                    {
                        // Caches the matched child of this node; deeper nodes keep their own
                        // caches through the recursive call.
                        last_used_node = nd;
                        if (last_used_name == null)
                            last_used_name = nd.Name.ToLower();
                        else
                            last_used_name = (last_used_name + '.' + nd.Name).ToLower();
                        // The remainder may contain more dots; the child resolves it using its own
                        // cache.
                        N = nd.FindSubNode(Find);
                    }
                    // Without a dot, this is simply the matched child.
                    return (N);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a child's decoded text by name or dotted path, or null when the child is
        /// missing. This differs from GetValue(XmlNode, string), which returns the node itself.
        /// </summary>
        public string GetValue(string SubNodeName)
        {
            XmlNode P = FindSubNode(SubNodeName);
            if (P == null) return null;
            return P.Value;
        }

        /// <summary>
        /// Renames only the first match. Returns false and changes nothing when no child matches.
        /// </summary>
        public bool RenameNode(String Name, String NewName)
        {
            XmlNode P = FindSubNode(Name);
            if (P == null) return false;
            P.Name = NewName;
            return true;
        }

        /// <summary>
        /// Flattens child names into dotted paths. It descends only into children whose "type"
        /// attribute equals the document type string tested below, and such a child itself is not
        /// listed. For example, with parents_name "" and children x and such a child d holding y,
        /// the result is x, d.y.
        /// </summary>
        public List<String> ListNodeNames(String parents_name)
        {
            String Name = "";
            if (parents_name != "")
                Name = parents_name + '.';
            List<String> V = new List<string>();
            List<String> Result;
            foreach (XmlNode nd in SubNodes)
            {
                if (nd["type"] == "MongoDB.Document")
                {
                    Result = nd.ListNodeNames(Name + nd.Name);
                    V.AddRange(Result);
                }
                else
                {
                    V.Add(Name + nd.Name);
                }
            }
            // Removes repeated names that arise when siblings share a name, keeping the first
            // occurrence in its original order.
            Result = new List<String>();
            foreach (String Nm in V)
            {
                if (Result.Contains(Nm) == false)
                    Result.Add(Nm);
            }
            return (Result);
        }

        /// <summary>
        /// Performs a read-only attribute lookup that returns null for a missing key, like
        /// GetAttribute.
        /// </summary>
        public String this[String key]
        {
            get
            {
                if (Attributes.ContainsKey(key)) return Attributes[key];
                return null;
            }
        }

        public String GetAttribute(String key)
        {
            if (Attributes.ContainsKey(key)) return Attributes[key];
            return null;
        }

        /// <summary>
        /// Writes the name, encoded value and children without attributes or whitespace, for
        /// example &lt;a&gt;1&lt;b&gt;2&lt;/b&gt;&lt;/a&gt;.
        /// </summary>
        public String AsCompactString()
        {
            String ReturnText = "<" + Name + ">" + EncodedValue;
            if (SubNodes.Count > 0)
            {
                foreach (XmlNode z in SubNodes)
                {
                    ReturnText += z.AsCompactString();
                }
            }
            ReturnText = ReturnText + "</" + Name + ">";
            return ReturnText;
        }

        /// <summary>
        /// Produces indented output with attributes, adding four spaces per level. A node with
        /// children puts its closing tag on its own indented line; a leaf keeps its value and
        /// closing tag on the opening line. Attribute values are written exactly as stored.
        /// </summary>
        public String AsString(string Intend)
        {
            using (Text ReturnText = new Text())
            {
                ReturnText.AppendString(Intend, "<", Name);

                foreach (KeyValuePair<string, string> attribute in Attributes)
                {
                    ReturnText.AppendString(" ", attribute.Key, "=\"", attribute.Value, "\"");
                }

                ReturnText.AppendString(">", EncodedValue);

                if (SubNodes.Count > 0)
                {
                    ReturnText.AppendString("\r\n");
                    foreach (XmlNode xn in SubNodes)
                    {
                        ReturnText.AppendString(xn.AsString(Intend + "    "));
                    }
                    ReturnText.AppendString(Intend);
                }
                ReturnText.AppendString("</", Name, ">", "\r\n");
                return ReturnText.ToString();
            }
        }

        #region Serialize and Deserialize

        /// <summary>
        /// Collects lines first and sums their lengths, so the StringBuilder is allocated once at
        /// the final size. Indents with tabs instead of AsString's four spaces.
        /// </summary>
        public override String ToString()
        {
            int BufferSize = 0;
            List<String> Lines = new List<string>();
            ToLines("", Lines, ref BufferSize);
            StringBuilder Result = new StringBuilder(BufferSize);
            foreach (String Item in Lines)
            {
                Result.Append(Item);
            }
            return Result.ToString();
        }

        /// <summary>
        /// Adds the opening line and, after the children, the closing line, adding each line's
        /// length to Counted. A leaf is a single line, such as &lt;n type="x"&gt;v&lt;/n&gt;
        /// followed by CRLF.
        /// </summary>
        private void ToLines(String Intend, List<String> Lines, ref int Counted)
        {
            StringBuilder Result = new StringBuilder();
            Result.Append(Intend);
            Result.Append("<");
            Result.Append(Name);

            foreach (KeyValuePair<string, string> attribute in Attributes)
            {
                Result.Append(" ");
                Result.Append(attribute.Key);
                Result.Append("=\"");
                Result.Append(attribute.Value);
                Result.Append("\"");
            }

            Result.Append(">");
            Result.Append(EncodedValue);

            if (SubNodes.Count > 0)
            {
                Result.Append("\r\n");
                // Stores the opening line before recursing, so Lines stays in document order.
                Lines.Add(Result.ToString());
                Counted += Result.Length;
                Result.Clear();
                foreach (XmlNode xn in SubNodes)
                {
                    xn.ToLines(Intend + "\t", Lines, ref Counted);
                }
                Result.Append(Intend);
            }
            Result.Append("</");
            Result.Append(Name);
            Result.Append(">");
            Result.Append("\r\n");
            Lines.Add(Result.ToString());
            Counted += Result.Length;
        }


        #region Text to Node functions

        /// <summary>
        /// Splits the text on spaces, passing the double quote to Split, then splits each piece at
        /// '=' and strips quotes from the value. For example, type="x" id="1" gives type to x and
        /// id to 1. Values stay in their encoded form.
        /// </summary>
        private static Dictionary<String, String> GetAttributesFromString(String SourceText)
        {
            List<Text> C;
            Dictionary<String, String> Attributes = new Dictionary<string, string>();
            Text T = new Text(SourceText);
            foreach (Text KeyValue in T.Split(' ', true, true, 0, '"'))
            {
                C = KeyValue.Split('=', true, true);
                Attributes.Add(C[0], C[1].Trim('"'));
            }
            return Attributes;
        }

        /// <summary>
        /// Returns the trimmed inner text between the end of the opening tag and the last '&lt;'. A
        /// self-closing tag such as &lt;a/&gt; gives an empty string. For example, &lt;a
        /// x="1"&gt;v&lt;b/&gt;&lt;/a&gt; gives v&lt;b/&gt;.
        /// </summary>
        private static String ReduceNode(String Text)
        {
            int a;
            String Temp = Text.Trim();
            a = Temp.IndexOf('>');
            if (Temp[a - 1] == '/')
                return "";
            Temp = Temp.Subtext(a + 1);
            a = Temp.LastIndexOf('<');
            Temp = Temp.Lefttext(a);
            return Temp.Trim();
        }

        /// <summary>
        /// Returns the trimmed text before the first child tag, or an empty string when the content
        /// starts with a tag. For example, v&lt;b/&gt; gives v.
        /// </summary>
        private static String GetValueFromString(String Text)
        {
            int Ind;
            Ind = Text.IndexOf('<');
            if (Ind == 0) return "";
            if (Ind > 0)
                return Text.Substring(0, Ind).Trim();
            return (Text.Trim());
        }

        /// <summary>
        /// Returns the inside of the first tag without its brackets or trailing slash. Returns null
        /// when the text does not start with '&lt;' or the tag is empty, as in &lt;&gt;. For
        /// example, &lt;a x="1"/&gt; gives a x="1". A null result is what ends the loop in
        /// GetSubNodes.
        /// </summary>
        private static String GetNodeDataFromString(String Text)
        {
            int iBeginning;
            int iEnd;
            String S = Text.Trim();
            iBeginning = S.IndexOf('<');
            if (iBeginning != 0)
                return null;
            iEnd = S.IndexOf('>');
            if (iEnd < 2)
                return null;
            return S.Substring(iBeginning + 1, iEnd - 1).TrimEnd('/').Trim();
        }

        /// <summary>
        /// Parses one element: the name and attributes come from the opening tag, the value from
        /// the leading text, and the children from GetSubNodes, which calls back into this method.
        /// The value is stored as it appears in the source, which is the encoded form.
        /// </summary>
        public static XmlNode FromString(String Text)
        {
            String S = Text.Trim();
            String NodeString = GetNodeDataFromString(S);
            String NodeName = NodeString.SplitOnce(" ", true, out String AttributesText);
            Dictionary<String, String> Attributes = GetAttributesFromString(AttributesText);
            S = ReduceNode(S);
            String NodeValue = GetValueFromString(S);
            List<XmlNode> L = GetSubNodes(S);
            return new XmlNode(NodeName) { EncodedValue = NodeValue, SubNodes = L, Attributes = Attributes };
        }

        /// <summary>
        /// Cuts the content into consecutive sibling elements by tracking tag depth in Counter,
        /// which starts at 1 for the opening '&lt;'. Another '&lt;' raises the depth, and '/&gt;'
        /// lowers it by one. A '/' that follows a '&lt;' already seen, as in a closing tag, lowers
        /// it by two, undoing that '&lt;' and the element it closes. At depth 0 the element runs to
        /// the next '&gt;', is parsed by FromString and is cut from the text.
        /// </summary>
        private static List<XmlNode> GetSubNodes(String Text)
        {
            bool FirstTime = true;
            int iBeginning;
            int iEnd;
            int Counter;
            int iPosition;
            String Temp;
            String NextNode;
            XmlNode NewNode;
            List<XmlNode> R = new List<XmlNode>();

            Temp = Text;
            iBeginning = Temp.IndexOf('<');
            if (iBeginning == -1)
                return R;
            Temp = Temp.Substring(iBeginning);
            NextNode = GetNodeDataFromString(Temp);
            while (NextNode != null)
            {
                Temp = Temp.Trim();
                // For example, for <a>v</a><b/> the depth of <a> goes from 1 to 2 at the '<' of
                // </a>, then to 0 at its '/'. The element ends at the following '>', and the loop
                // repeats on <b/>.
                for (Counter = 1, iPosition = 1; Counter != 0; iPosition++)
                {
                    switch (Temp[iPosition])
                    {
                        case '<':
                            Counter++;
                            FirstTime = false;
                            break;

                        case '/':
                            if (Temp[iPosition + 1] == '>')
                                Counter--;
                            else if (FirstTime == false)
                            {
                                Counter--;
                                Counter--;
                            }
                            break;

                        case '>':
                            FirstTime = true;
                            break;
                    }
                }
                // iPosition stops just past the character that brought the depth to 0, so the next
                // '>' closes the element.
                iEnd = Temp.IndexOf('>', iPosition);
                NewNode = XmlNode.FromString(Temp.Substring(0, iEnd + 1));
                R.Add(NewNode);
                Temp = Temp.Substring(iEnd + 1);
                NextNode = XmlNode.GetNodeDataFromString(Temp);
            }
            return R;
        }

        #endregion Text to Node functions

        #region Handling Xml Doc

        /// <summary>
        /// Loads the text with System.Xml and copies the resulting tree; with XmlResolver set to
        /// null, no external resources are fetched. With FixTextNode, each element's text child is
        /// folded into its value. Returns the last top-level node, which is the root element unless
        /// other nodes follow it.
        /// </summary>
        public static XmlNode Parse(String SourceText, Boolean FixTextNode)
        {
            Text TempText;

            XmlDocument XmlDocument = new XmlDocument();
            XmlDocument.XmlResolver = null;
            // When the second character is a dot, that dot, all CRLF pairs and every dot after
            // '</' are removed, so <.name>v</.name> loads as <name>v</name>. Text shorter than two
            // characters throws IndexOutOfRangeException.
            if (SourceText[1] == '.')
            {
                TempText = new Text(SourceText);
                TempText.Remove(1, 1);
                TempText.Replace("\r\n", "");
                TempText.Replace("</.", "</");
                XmlDocument.InnerXml = (String)TempText;
            }
            else
            {
                XmlDocument.InnerXml = SourceText;
            }
            return Parse(XmlDocument.ChildNodes, null, FixTextNode, false);
        }

        /// <summary>
        /// Creates one node per System.Xml node, attaches it to ParentNode, recurses into its
        /// children, then copies its attributes. Text children appear as nodes named #text until
        /// they are folded. For example, with FixTextNode, &lt;a&gt;5&lt;/a&gt; becomes node a with
        /// value 5 and no children. Returns the last node created at this level.
        /// </summary>
        private static XmlNode Parse(XmlNodeList Nodes, XmlNode ParentNode, bool FixTextNode, bool SkipFirstNode)
        {
            XmlNode NewXmlNode = null;
            foreach (System.Xml.XmlNode node in Nodes)
            {
                if (SkipFirstNode == true)
                {
                    SkipFirstNode = false;
                    continue;
                }
                // node.Value is null for elements and holds the text for text nodes. It goes
                // through the encoding setter here.
                NewXmlNode = new XmlNode(node.Name, node.Value);
                if (ParentNode != null)
                    ParentNode.AddSubNode(NewXmlNode);
                if (node.ChildNodes.Count != 0)
                {
                    XmlNode.Parse(node.ChildNodes, NewXmlNode, FixTextNode, false);
                    if (FixTextNode == true)
                    {
                        XmlNode TextNode = NewXmlNode.FindSubNode("#text");
                        if (TextNode != null)
                        {
                            // Copies the already-encoded form directly, so the text is not encoded
                            // twice.
                            NewXmlNode.EncodedValue = TextNode.EncodedValue;
                            NewXmlNode.SubNodes.Remove(TextNode);
                        }
                    }
                }
                // Attributes is null for non-element nodes such as text, hence the check.
                if (node.Attributes != null)
                    if (node.Attributes.Count != 0)
                    {
                        foreach (XmlAttribute Attribute in node.Attributes)
                        {
                            NewXmlNode.AddAttribute(Attribute.Name, Attribute.Value);
                        }
                    }
            }
            return NewXmlNode;
        }

        /// <summary>
        /// Counts this node and all its descendants. For example, a root with two leaf children
        /// gives 3.
        /// </summary>
        public int CountNodes()
        {
            return (CountNodes(this));
        }

        private int CountNodes(XmlNode Node)
        {
            int r = 1;
            foreach (XmlNode z in Node.SubNodes)
            {
                r += CountNodes(z);
            }
            return (r);
        }

        #endregion Handling Xml Doc

        #endregion Serialize and Deserialize
    }
}
