/*
 * Copies an object's public fields, and optionally its public properties, into a Row keyed by
 * column name. Members whose type counts as a class structure are walked recursively, with names
 * joined by "_", so field City inside field Address fills column "Address_City". Only names
 * present in Schema.Keys are written, bool and enum values are stored as their string text, and
 * null members are skipped, leaving the row unchanged. Every ToRow and Get overload calls FillRow
 * with ExportProperties false, so they copy fields only.
 */
using lannevik.Types;
using lannevik.Database;
using System;
using lannevik.Generics;
using lannevik.Xml;
using System.Linq;
using lannevik.IO;
using System.Reflection;
using MongoDB.Bson;

namespace lannevik.Transform {
	using Text = lannevik.Types.Text;
	using Enum = System.Enum;
	public class NetToRow {

		// -----------------------------------------------------
		// FillRow: (Row)
		// -----------------------------------------------------
		public static void FillRow(Object Obj, Row Row, ColumnsSchema Schema, 
								   Text PrefixName, bool ExportProperties) {
			int prefixLen;
			Type type;

			// PrefixName is a single buffer shared by the whole recursion. A non-empty prefix gets
			// its separator here, and prefixLen marks where each member name starts.
			if(PrefixName.Length != 0) {
				PrefixName.Append("_");
			}
			prefixLen = PrefixName.Length;
			// -----------------------------------------------------
			// fields
			// -----------------------------------------------------
			type = Obj.GetType();
			foreach(FieldInfo field in type.GetFields()) {
				// Cutting back to prefixLen before each member keeps sibling names from piling up,
				// giving "Address_City" and then "Address_Zip" rather than "Address_CityZip".
				PrefixName.Length = prefixLen;
				PrefixName.Append(field.Name);
				var value = field.GetValue(Obj);
				if (value != null) {
					type = field.FieldType;
					if (IsTypeOf.IsClassStructure(type)) {
						FillRow(value, Row, Schema, PrefixName, ExportProperties);
					}
					else {
						if (Schema.Keys.Contains((string)PrefixName)) {
							if (type == typeof(bool)) {
								Row[(string)PrefixName] = value.ToString();
							}
							else if (type.BaseType == typeof(Enum)) {
								Row[(string)PrefixName] = value.ToString();
							}
							else {
								// Other values are assigned as they are; if the assignment throws,
								// the error is ignored and the column keeps its earlier content.
								try {
									Row[(string)PrefixName] = value;
								}
								catch(Exception) {}
							}
						}
					}
				}
			}

			// -----------------------------------------------------
			// properties
			// -----------------------------------------------------
			type = Obj.GetType();
			// type was reset to the object's own type just above, because the field loop left it
			// holding the last field's type.
			if (ExportProperties) {
				foreach (PropertyInfo property in type.GetProperties()) {
					PrefixName.Length = prefixLen;
					PrefixName.Append(property.Name);

					var value = property.GetValue(Obj);
					if (value != null) {
						type = property.PropertyType;
						if (IsTypeOf.IsClassStructure(type)) {
							FillRow(value, Row, Schema, PrefixName, ExportProperties);
						}
						else {
							if (Schema.Keys.Contains((string)PrefixName)) {
								if (type == typeof(bool)) {
									Row[(string)PrefixName] = value.ToString();
								}
								else if (type.BaseType == typeof(Enum)) {
									Row[(string)PrefixName] = value.ToString();
								}
								else {
									try {
										Row[(string)PrefixName] = value;
									}
									catch (Exception) { }
								}
							}
						}
					}
				}
			}
		}

		// -----------------------------------------------------
		// ToRow: (Obj, Schema, Row): Row
		// -----------------------------------------------------
		public static Row ToRow(Object Obj, ColumnsSchema Schema, Row Row) {
			FillRow(Obj, Row, Schema, new Text(), false);
			return Row;
		}

		// -----------------------------------------------------
		// ToRow: ()
		// -----------------------------------------------------
		public static Row ToRow(Object Obj, ColumnsSchema Schema) {
			Row r;

			r = Schema.AsRow;
			FillRow(Obj, r, Schema, new Text(), false);
			return r;
		}

		// -----------------------------------------------------
		// ToRow: ()
		// -----------------------------------------------------
		public static Row ToRow(Object Obj) {
			Row r;
			ColumnsSchema h;

			// When no schema is given, one is built from the object's own type.
			h = new ColumnsSchema(Obj.GetType());
			r = h.AsRow;
			FillRow(Obj, r, h, new Text(), false);
			return r;
		}

		// -- ----------------------------------------------------
		// Get: (Obj, Schema, Row): Row
		// -- ----------------------------------------------------
		public static Row Get(Object Obj, ColumnsSchema Schema, Row Row) {
			return ToRow(Obj, Schema, Row);
		}

		// -- ----------------------------------------------------
		// Get: (Obj, Schema): Row
		// -- ----------------------------------------------------
		public static Row Get(Object Obj, ColumnsSchema Schema) {
			Row r;

			r = Schema.AsRow;
			FillRow(Obj, r, Schema, new Text(), false);
			return r;
		}

		// -- ----------------------------------------------------
		// Get: (Obj): Row
		// -- ----------------------------------------------------
		public static Row Get(Object Obj) {
			return ToRow(Obj);
		}
	}
}
