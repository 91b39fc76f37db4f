/*
 * Converts an XmlNode tree into a BSON document, reading each node's type attribute to choose the
 * BSON value. GetStructure maps each sub-node to a field named after it, and GetValue dispatches
 * by type: nested documents recurse, lists and dictionaries become documents with Item0, Item1 and
 * so on plus their Type, decimals and enums become small tagged documents, and byte arrays are
 * decoded from hex. Anything else is parsed from the node text into its named .Net type, and a
 * type of "null" gives BsonNull.
 */
using lannevik.Types;
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace lannevik.Transform
{
    /// <summary>
    /// Transforma um XmlNode em BsonDocunment
    /// </summary>
    public class XmlToMongo
    {

        private BsonValue GetList(Xml.XmlNode Node)
        {
            BsonValue Value;
            int Count = 0;

            // The first element records the original collection type, and the items follow in node
            // order, so a two-entry list yields Type, Item0, Item1.
            BsonDocument ret = new BsonDocument("Type", Node.Attributes["type"]);
            foreach (Xml.XmlNode NodeValue in Node.SubNodes)
            {
                Value = GetValue(NodeValue);
                ret.Add("Item" + Count.ToString(), Value);
                Count++;
            }
            return ret;
        }

        private BsonValue GetDictionary(Xml.XmlNode Node)
        {
            int Count = 0;

            BsonDocument ret = new BsonDocument("Type", Node.Attributes["type"]);
            foreach (Xml.XmlNode NodeValue in Node.SubNodes)
            {
                var Key = GetValue(NodeValue.FindSubNode("Key"));
                var Value = GetValue(NodeValue.FindSubNode("Value"));
                var dic = new BsonDocument();
                // The entry's Key and Value sub-nodes go through GetValue, so they may themselves
                // be structures or collections.
                dic.Add("Key", GetValue(NodeValue.FindSubNode("Key")));
                dic.Add("Value", GetValue(NodeValue.FindSubNode("Value")));

                ret.Add("Item" + Count.ToString(), dic);
                Count++;
            }
            return ret;
        }

        private BsonValue GetDecimal(Xml.XmlNode Node)
        {
            BsonDocument ret = new BsonDocument();
            ret.Add("Type", "System.Decimal");
            // Kept as invariant-culture text rather than a BSON number, so the decimal's precision
            // and scale survive, for example 1.50 stays 1.50.
            decimal ValDec = Convert.ToDecimal(Node.Value, CultureInfo.InvariantCulture);

            ret.Add("Value", Convert.ToString(ValDec, CultureInfo.InvariantCulture));

            return ret;
        }

        private BsonValue GetEnum(Xml.XmlNode Node)
        {
            BsonDocument ret = new BsonDocument();
            if (Node.Attributes.ContainsKey("type"))
                ret.Add("Type", Node.Attributes["type"]);
            ret.Add("BaseType", "System.Enum");
            ret.Add("Value", Node.Value);
            return ret;
        }

        private BsonValue GetArray(Xml.XmlNode Node)
        {
            byte[] Array = TransformHex.HexToArray(Node.Value);
            return BsonTypeMapper.MapToBsonValue(Array);
        }

        private BsonValue GetValue(Xml.XmlNode Node)
        {
            string Type = Node.GetAttribute("type");

            if (Type == "null")
                return BsonNull.Value;

            switch (Type)
            {
                // Cases are tried in order, and the substring patterns accept any type name
                // containing them, such as generic names with their type arguments.
                case string Str when Str.Contains("MongoDB.Bson.BsonDocument"):
                    return GetStructure(Node);
                case "System.Decimal":
                    return GetDecimal(Node);
                case string Str when Str.Contains("System.Collections.Generic.List"):
                    return GetList(Node);
                case string Str when Str.Contains("System.Collections.Generic.Dictionary"):
                    return GetDictionary(Node);
                case "System.Byte[]":
                    return GetArray(Node);
                case "MongoDB.Bson.ObjectId":
                    return new ObjectId(Node.Value);
            }

            // Enums are recognised by the base_type attribute, which is checked only after no type
            // case matched.
            if (Node.GetAttribute("base_type") == "System.Enum")
                return GetEnum(Node);

            if (Type == null)
                return BsonNull.Value;

            // The node text is unescaped from XML text first, then converted to the .Net type
            // named by the attribute before BsonTypeMapper maps it.
            return BsonTypeMapper.MapToBsonValue(TransformString.ToTypeof(TransformXmlText.XmlTextToText(Node.Value), Type));
        }

        private BsonDocument GetStructure(Xml.XmlNode node)
        {
            BsonDocument ret = new BsonDocument();
            BsonValue Value;
            foreach (Xml.XmlNode SubNode in node.SubNodes)
            {
                Value = GetValue(SubNode);
                // Assigning through the indexer means a repeated sub-node name overwrites the
                // earlier value instead of adding a second field.
                ret[SubNode.Name] = Value;
            }
            return ret;
        }


        /// <summary>
        /// Transforma um XmlNode em BsonDocunment
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public BsonDocument As(Xml.XmlNode node)
        {
            return GetStructure(node);
        }


        /// <summary>
        /// Transforma um XmlNode em BsonDocunment
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static BsonDocument Get(Xml.XmlNode node)
        {
            return new XmlToMongo().As(node);
        }

    }
}
