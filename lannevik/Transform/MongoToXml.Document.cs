using lannevik.Xml;
using MongoDB.Bson;

namespace lannevik.Transform {
	public partial class MongoToXml {

		// -----------------------------------------------------
		// As: (document): xNode
		// -----------------------------------------------------
		/// <summary>
		/// One sub node per element, named after it; the type attribute lets XmlToMongo read the
		/// node back as a document.
		/// </summary>
		public XmlNode As(BsonDocument Doc) {
			XmlNode xnode, xnodeChild;

			xnode = new XmlNode("", "");
			xnode.AddAttribute("type", Doc.GetType().ToString());
			foreach (var el in Doc.Elements) {
				xnodeChild = GetValue(el.Value);
				xnodeChild.Name = el.Name;
				xnode.AddSubNode(xnodeChild);
			}
			return xnode;
		}
	}
}
