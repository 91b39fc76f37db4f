/*
 * Builds a lookup of the fields of a type that carry the SearchFieldAttrib attribute, as they are
 * shown to the user. The constructor walks the type's meta-info XML tree from NetToMetaInfo. For
 * each marked node it stores an Identifier keyed by its lower-cased translated display name,
 * falling back to the field name when no translation exists. Identifiers can then be fetched by
 * display name or by position, and ToString lists them.
 */
using System.Windows.Forms;
using static lannevik.Framework.Language;
using lannevik.Types;
using lannevik.Universal;
using lannevik.Xml;

namespace lannevik.Generic.Structure
{
    using Text = lannevik.Types.Text;

    /* Fields as seen in the user interface */
    public class FieldIdentifiers
    {
        xDictionary<Text, Identifier> identifiers = new xDictionary<Text, Identifier>();
        /// <summary>
        /// Type.ToString gives the full type name, which is the attribute key looked up on each
        /// meta-info node.
        /// </summary>
        string attributes_name = typeof(SearchFieldAttrib).ToString();

        public FieldIdentifiers(System.Type StructureType)
        {
            identifiers = GetIdentifiers(StructureType);
        }

        /// <summary>
        /// Uses the type's simple name as the translation prefix for top-level fields, and starts
        /// each child of the root node with an empty root path.
        /// </summary>
        xDictionary<Text, Identifier> GetIdentifiers(System.Type Type)
        {
            Text TranslationRoot;
            xDictionary<Text, Identifier> rs = new xDictionary<Text, Identifier>();
            XmlNode xNode = lannevik.Transform.NetToMetaInfo.Get(Type, true);
            TranslationRoot = Type.Name;
            foreach (XmlNode node in xNode.SubNodes)
                GetIdentifiers(node, TranslationRoot, "", ref rs);

            return rs;
        }

        xDictionary<Text, Identifier> GetIdentifiers(XmlNode Node, Text TranslationPrefix, Text RootName, ref xDictionary<Text, Identifier> Identifiers)
        {
            Text fullname;
            Text LangKey;
            Identifier ID;
            Result result;

            fullname = Node.Name;
            // A node counts only when the attribute's text is exactly bool.TrueString, "True".
            if (Node.Attributes.ContainsKey(attributes_name) && Node.Attributes[attributes_name] == bool.TrueString)
            {
                ID = new Identifier();
                ID.Rootname = RootName;
                ID.Type = Node.Attributes["type"];
                ID.Type = ID.Type.Split(',', true, true, Text.Order.Desc);
                ID.Name = Node.Name;
                // The translation key joins the prefix and the field name with a dot, for example
                // "Customer.City" for a top-level field City of type Customer.
                LangKey = new Text().Concat(".", false, true, true, new object[]
                {
                  TranslationPrefix,
                  ID.Name
                });

              result = Translate.Get(LangKey);
                if (result.Status)
                    ID.Displayname = (string)result.Value;
                else
                    ID.Displayname = ID.Name;
                ID.Key = ID.Displayname.Clone().ToLower();
                Identifiers.Add(ID.Key, ID);
            }
            // Recursion continues under both marked and unmarked nodes. Children get only this
            // node's name as their translation prefix, so a City under Address is translated as
            // "Address.City", while RootName accumulates the dotted path of ancestor names.
            foreach (XmlNode node in Node.SubNodes)
                GetIdentifiers(node, Node.Name, new Text().Concat(".", false, true, false, new object[]
                {
                    RootName,
                    Node.Name
                }), ref Identifiers);

            return Identifiers;
        }

        /// <summary>
        /// Keys are stored lower-cased, and the indexer returns null when the name is not a key.
        /// </summary>
        public Identifier this[Text Name]
        {
            get
            {
                Name.ToLower();
                if (identifiers.ContainsKey(Name) == true)
                    return identifiers[Name];
                return null;
            }
        }

        /// <summary>
        /// Position follows the order of KeysArray, and the index is not range-checked here.
        /// </summary>
        public Identifier this[int Index]
        {
            get
            {
                return identifiers[identifiers.KeysArray[Index]];
            }
        }

        /// <summary>
        /// Declared without override, so calls made through an object reference use object.ToString
        /// instead. Each entry produces a line such as "03. City → String".
        /// </summary>
        public Text ToString()
        {
            Text rs = new Text();
            for (int i = 0; i < identifiers.Count; i++)
            {
                Identifier id = this[i];
                rs.Append(new object[]
                {
                    i.ToString("00"),
                    ". ",
                    id.Displayname,
                    " → ",
                    id.Type});
                rs.Append(new object[]
                {
                    "\r\n"
                });
            }
            return rs;
        }

        public class Identifier
        {
            public Text Key;
            public Text Displayname;
            public Text Name;
            public Text Rootname;
            public Text Root;
            public Text Type;

            /// <summary>
            /// Prefixes the root path when there is one, giving for example "Address.City".
            /// </summary>
            public override string ToString()
            {
                if (Rootname.IsNotEmpty())
                    return (string)(Rootname + "." + Name);
                return (string)Name;
            }
        }
    }
}
