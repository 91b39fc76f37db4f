/*
 * Turns BSON documents into XmlNode trees, putting a type attribute on each node that records how
 * the value was stored. GetValue dispatches on the BSON type. Null becomes an empty node typed
 * "null". Documents whose Type names a decimal, List or Dictionary, or whose BaseType is
 * System.Enum, go to the matching helper, and other documents go through As. Byte arrays become
 * hex text, and the remaining scalars become their ToString text. Child nodes are created without
 * a name, and the caller sets the name from the BSON element.
 */
using lannevik.Xml;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace lannevik.Transform {
	public partial class MongoToXml {

		// -----------------------------------------------------
		// GetList: (list): xNode
		// -----------------------------------------------------
		private XmlNode GetList(Object list) {
			int elcnt;
			string type;
			XmlNode xnode, xnodeChild;
			BsonValue value;

			// The first element holds the collection's type name and is not an entry, so counting
			// from -1 leaves elcnt equal to the entry count. A document with a type element and
			// three entries gives 3.
			elcnt = -1;
			// -----------------------------------------------------
			// from bson
			// -----------------------------------------------------
			xnode = new XmlNode("", "");
			foreach (var el in ((BsonDocument)list).Elements) {
				elcnt++;

				if (elcnt == 0) {
					type = (string)el.Value;
					xnode.Attributes.Add("type", type);
					continue;
				}

				value = el.Value;

				xnodeChild = GetValue(value);
				xnodeChild.Name = el.Name;
				xnode.AddSubNode(xnodeChild);
			}
			xnode.Value = elcnt.ToString();
			return xnode;
		}

		// -----------------------------------------------------
		// GetDictionary: (list): xNode
		// -----------------------------------------------------
		private XmlNode GetDictionary(Object Dict) {
			int elcnt, i;
			string type;
			XmlNode xnode, elxnode, niNode;
			BsonValue value;

			xnode    = new XmlNode("", "");
			// Unlike GetList, this count starts at 0 and rises only for the entries after the type
			// element.
			elcnt    = 0;
			i        = 0;
			// -----------------------------------------------------
			// from bson
			// -----------------------------------------------------
			foreach (var el in ((BsonDocument)Dict).Elements) {
				if (i == 0) {
					type = (string)el.Value;
					xnode.Attributes.Add("type", type);
					i++;
					continue;
				}

				value   = el.Value;
				elxnode = new XmlNode(el.Name, "");

				// Each entry is itself a document with Key and Value fields. Both are converted
				// recursively and placed as Key and Value children under a node named after the
				// entry.
				var subValue = ((BsonDocument)value)["Key"];
				niNode = GetValue(subValue);
				niNode.Name = "Key";
				elxnode.AddSubNode(niNode);

				subValue = ((BsonDocument)value)["Value"];
				niNode = GetValue(subValue);
				niNode.Name = "Value";
				elxnode.AddSubNode(niNode);

				xnode.AddSubNode(elxnode);
				elcnt++;
			}

			xnode.Value = elcnt.ToString();
			return xnode;
		}

		private XmlNode GetDecimal(BsonDocument Value) {
			decimal result;
			BsonValue value;


			// The decimal is stored as a string and parsed with the invariant culture; a missing
			// Value field yields 0, which is written back as invariant text.
			if(Value.TryGetValue("Value", out value)) {
				result = Convert.ToDecimal(value.AsString, CultureInfo.InvariantCulture);
			}
			else {
				result = 0;
			}

			XmlNode p = new XmlNode("", Convert.ToString(result, CultureInfo.InvariantCulture));
			p.AddAttribute("type", "System.Decimal");
			return p;
		}

		private XmlNode GetEnum(BsonDocument Value) {
			XmlNode result;

			// A Value that is missing or not a string leaves the node text empty, but the enum's
			// type name and the System.Enum base type are still recorded.
			try {
				result = new XmlNode("", (string)Value["Value"]);
			}
			catch(Exception) {
				result = new XmlNode("", "");
			}
			result.AddAttribute("type", (string)Value["Type"]);
			result.AddAttribute("base_type", "System.Enum");
			return result;
		}

		private XmlNode GetArray(Byte[] Value) {
			XmlNode result = new XmlNode("", TransformByteArray.ArrayToHexString(Value));
			result.AddAttribute("type", Value.GetType().ToString());
			return result;
		}


		private XmlNode GetValue(Object Value) {
			BsonValue o;
			string type, value, bsonType;
			object obj;

			// -----------------------------------------------------
			// NULL
			// -----------------------------------------------------
			if (((BsonValue)Value).BsonType == BsonType.Null) {
				XmlNode n = new XmlNode("", "");
				n.AddAttribute("type", "null");
				return n;
			}
			// -----------------------------------------------------
			// OBJECT
			// -----------------------------------------------------
			if (((BsonValue)Value).BsonType == BsonType.Document) {
				if(((BsonDocument)Value).TryGetValue("Type", out o)) {
					bsonType = (string)BsonTypeMapper.MapToDotNetValue(o);
					if(bsonType == "System.Decimal") return GetDecimal((BsonDocument)Value);
					if(bsonType.Contains("System.Collections.Generic.List"))return GetList(Value);
					if(bsonType.Contains("System.Collections.Generic.Dictionary"))return GetDictionary(Value);

					if (((BsonDocument)Value).TryGetValue("BaseType", out o)) {
						bsonType = (string)BsonTypeMapper.MapToDotNetValue(o);
						if (bsonType == "System.Enum") return GetEnum((BsonDocument)Value);
					}
				}

				return As((BsonDocument)Value);
			}

			// -----------------------------------------------------
			// BASIC types
			// -----------------------------------------------------
			obj   = BsonTypeMapper.MapToDotNetValue((BsonValue)Value);
			type  = obj.GetType().ToString();

			// A byte array mapped from BSON binary data is written as hex and typed with its .NET
			// array type.
			if(type.Contains("System.Byte")) {
				return GetArray((byte[])obj);
			}

			value = obj.ToString();

			XmlNode niNode = new XmlNode("", value);
			niNode.AddAttribute("type", type);

			return niNode;
		}

		/// <summary>
		/// A new converter instance is created for each call.
		/// </summary>
		public static XmlNode Get(BsonDocument doc) {
			MongoToXml mongo_doc;

			mongo_doc = new MongoToXml();
			return mongo_doc.As(doc);
		}
	}
}
