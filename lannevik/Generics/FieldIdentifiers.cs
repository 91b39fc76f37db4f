/*
 * Builds a searchable-field index for a type from the XML node tree that NetToMetaInfo.Get
 * returns. Every node, at any depth, whose SearchFieldAttrib attribute equals "True" becomes an
 * Identifier. The Identifier holds its parent path, a type name and a display name;
 * Language.Translate supplies the display name, falling back to the node name. Identifiers are
 * keyed by the lowercased display name. They can then be looked up by name or by position, and
 * ToString lists them numbered.
 */
using System;
using System.Linq;
using lannevik.Types;
using lannevik.Framework;
using lannevik.Universal;
using lannevik.Xml;
using System.Windows.Forms;
using lannevik.Transform;

namespace lannevik.Generics
{
    using Text = lannevik.Types.Text;

    public class FieldIdentifiers
    {
        /// <summary>
        /// One searchable field. Name is the node name, Rootname the dotted path of its parent
        /// nodes, and Key the lowercased Displayname used for lookup.
        /// </summary>
        public class Identifier
        {
            public Text Key;
            public Text Displayname;
            public Text Name;
            public Text Rootname;
            public Text Root;
            public Text Type;

            /// <summary>
            /// Example: Rootname "Address" and Name "City" give "Address.City"; an empty Rootname
            /// gives just "City".
            /// </summary>
            public override string ToString()
            {
                if (Rootname.IsNotEmpty())
                    return Rootname + "." + Name;
                else
                    return Name;
            }
        }

        xDictionary<Text, Identifier> identifiers = new xDictionary<Text, Identifier>();

        /// <summary>
        /// The attribute key is the full type name of SearchFieldAttrib, the form used in the node
        /// attributes.
        /// </summary>
        string attributes_name = typeof(SearchFieldAttrib).ToString();

        /// <summary>
        /// The index is built once here and not changed afterwards.
        /// </summary>
        public FieldIdentifiers(Type StructureType)
        {
            identifiers = GetIdentifiers(StructureType);
        }

        /// <summary>
        /// Each top-level node starts with the type's short name as translation prefix and an empty
        /// root path.
        /// </summary>
        xDictionary<Text, Identifier> GetIdentifiers(Type Type)
        {
            Text TranslationPrefix;

            xDictionary<Text, Identifier> identifiers = new xDictionary<Text, Identifier>();

            XmlNode MetaInfo = NetToMetaInfo.Get(Type, true);

            TranslationPrefix = Type.Name;

            foreach (XmlNode node in MetaInfo.SubNodes)
            {
                GetIdentifiers(node, TranslationPrefix, "", ref identifiers);
            }

            return identifiers;
        }

        /// <summary>
        /// Marked nodes are added, and the recursion continues into all subnodes whether or not the
        /// current node is marked. For children, the translation prefix becomes this node's name
        /// and the root path grows by this node's name.
        /// </summary>
        xDictionary<Text, Identifier> GetIdentifiers(XmlNode Node, Text TranslationPrefix, Text RootName, ref xDictionary<Text, Identifier> Identifiers)
        {
            if (Node.Attributes.ContainsKey(attributes_name))
                if (Node.Attributes[attributes_name] == Boolean.TrueString)
                {
                    Identifier ID = new Identifier();

                    ID.Rootname = RootName;
                    ID.Type = Node.Attributes["type"];
                    // Keeps only the part before the first comma of the type attribute.
                    ID.Type = ID.Type.Split(',')[0];
                    
                    ID.Name = Node.Name;

                    // Translation key built from the prefix and the field name with "." as
                    // separator.
                    Text T = new Text().Concat(".", false, true, true, TranslationPrefix, ID.Name);

                    Result T_Result = Language.Translate.Get(T);

                    if (T_Result.Status)
                    {
                        ID.Displayname = (string)T_Result.Value;
                    }
                    else
                    {
                        ID.Displayname = ID.Name;
                    }

                    // Fields whose display names differ only in case get the same key.
                    ID.Key = ID.Displayname.Clone().ToLower();
                    Identifiers.Add(ID.Key, ID);
                }

            foreach (XmlNode node in Node.SubNodes)
            {
                GetIdentifiers(node, Node.Name, new Text().Concat(".", false, true, false, RootName, Node.Name), ref Identifiers);
            }

            return Identifiers;
        }

        /// <summary>
        /// Looks up the stored Identifier by key, a lowercased display name. Returns null when no
        /// identifier has that key.
        /// </summary>
        public Identifier this[Text Name]
        {
            get
            {
                Name.ToLower();

                if (identifiers.ContainsKey(Name))
                {
                    return identifiers[Name];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Position follows the order of KeysArray.
        /// </summary>
        public Identifier this[int Index]
        {
            get
            {
                return identifiers[identifiers.KeysArray[Index]];
            }
        }





        /// <summary>
        /// One line per identifier, "NN. Display → Type" ending in CR LF. The index is padded to
        /// two digits, so entry 3 prints as "03".
        /// </summary>
        public Text ToString()
        {
            Text Result = new Text();

            for (int idx = 0; idx < identifiers.Count; idx++)
            {
                Identifier ID = this[idx];

                Result.Append(idx.ToString("00"), ". ", ID.Displayname, " → ", ID.Type);
                Result.Append("\r\n");
            }

            return Result;
        }
    }
}
