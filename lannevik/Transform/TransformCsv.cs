/*
 * Maps one CSV row, given as parallel arrays of column names and values, onto either a copy of an
 * XmlNode template or a new object of type T. Values needs at least as many entries as
 * ColumnNames.
 */
using lannevik.Xml;
using lannevik.Database;
using System;
using lannevik.Generics;
using System.Linq;
using MongoDB.Bson;

namespace lannevik.Transform {
	public static class TransformCsv {

		// -- ----------------------------------------------------
		// CsvToXml: (Csv, Node): xElement
		// -- ----------------------------------------------------
		public static XmlNode CsvToXml(this string[] ColumnNames, string[] Values, XmlNode Node) {
			int i;
			XmlNode xnode;

			xnode = new XmlNode("", "");
			// The template is copied into a fresh node through Fields.CopyPublicValues. Only
			// columns that name an existing sub-node are filled, and the rest are ignored.
			Fields.CopyPublicValues(Node, xnode);

			for (i = 0; i < ColumnNames.Count(); i++) {
				var xe = xnode.FindSubNode(ColumnNames[i]);
				if (xe != null) {
					xe.Value = Values[i];
				}
			}
			return xnode;
		}

		// -- ----------------------------------------------------
		// CsvToNet: (ColumnNames, Values): <T> T
		// -- ----------------------------------------------------
		public static T CsvToNet<T>(this string[] ColumnNames, string[] Values) {

			T obj;
			int i;

			// T needs a public parameterless constructor.
			obj = (T)Activator.CreateInstance(typeof(T));

			for (i = 0; i < ColumnNames.Count(); i++) {
				Fields.SetFieldValue(obj, ColumnNames[i], Values[i]);
			}
			return obj;
		}

	}
}
