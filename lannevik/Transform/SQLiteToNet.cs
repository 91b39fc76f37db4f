/*
 * Builds a .NET object from the current row of a SQLiteDataReader, using the same "_"-joined
 * naming for nested members as NetToRow. CreateObject creates the instance and fills each public
 * field whose name, prefixed by any enclosing fields, appears among the given column names. Fields
 * of class-structure type get a nested object built recursively from the same row. As and Get
 * return the result cast to T, and the reader has to be positioned on a row before the call.
 */
using lannevik.Types;
using lannevik.Database;
using System;
using lannevik.Generics;
using System.Collections.Generic;
using lannevik.Xml;
using System.ComponentModel;
using System.Linq;
using lannevik.IO;
using System.Reflection;
using System.Data.SQLite;
using System.Globalization;

namespace lannevik.Transform {
	using Text = lannevik.Types.Text;
	using Enum = System.Enum;
	public static class SQLiteToNet {

		/// <summary>
		/// Converts through the type's TypeConverter from the invariant-culture text of the value,
		/// for example a stored "True" to a bool or an enum member name to the enum.
		/// </summary>
		private static object GetValue(Type Type, object Obj) {
			try {
				return TypeDescriptor.GetConverter(Type).ConvertFromInvariantString(Convert.ToString(Obj, CultureInfo.InvariantCulture));
			}
			catch (Exception) {
				// Obj is passed as read, so numeric column values can be converted this way too.
				return Convert.ChangeType(Obj, Type);
			}
		}
		private static object CreateObject(SQLiteDataReader Reader, List<string> ColumnNames, Text PrefixName, Type ObjType) {
			object Obj, value;
			int prefixLen;
			string name;
			Type type;

			Obj   = Creator.Create(ObjType);

			if(PrefixName.Length != 0) {
				PrefixName.AppendChar('_');
			}
			prefixLen = PrefixName.Length;
			// -----------------------------------------------------
			// fields
			// -----------------------------------------------------
			foreach(FieldInfo field in ObjType.GetFields()) {
				PrefixName.Length = prefixLen;
				PrefixName.Append(field.Name);
				type = field.FieldType;
				if(IsTypeOf.IsClassStructure(type)) {
					value = CreateObject(Reader, ColumnNames, PrefixName, type);
					field.SetValue(Obj, value);
				}
				else {
					if(ColumnNames.Contains((string)PrefixName)) {
						value = Reader[(string)PrefixName];

						// NULL columns are skipped, so the field keeps the value the new object
						// already had.
						if (value == null || value.GetType() == typeof(DBNull)) continue;

						// Culture-invariant types are built through Creator.Create from the raw
						// value. Bools and enums go through GetValue, and everything else is set
						// directly. If that throws, a GetValue conversion is tried, and if that
						// fails too the field is left as it was.
						if (IsTypeOf.IsCultureInvariant(type)) {
							value = Creator.Create(field.FieldType, value);
							field.SetValue(Obj, value);
						}
						else {
							try {
								if (type == typeof(bool)) {
									field.SetValue(Obj, GetValue(type, value));
								}
								else if (type.BaseType == typeof(Enum)) {
									field.SetValue(Obj, GetValue(type, value));
								}
								else {
									field.SetValue(Obj, value);
								}
							}
							catch(Exception) {
								try {
									field.SetValue(Obj, GetValue(type, value));
								}
								catch(Exception) {
								}
							}
						}
					}
				}
			}
			return Obj;
		}

		/// <summary>
		/// This overload matches fields against Schema.Keys rather than against the reader's column
		/// names.
		/// </summary>
		public static T As<T>(SQLiteDataReader Reader, ColumnsSchema Schema) {
			int i;
			List<string> columnames;

			columnames = new List<string>();
			// -----------------------------------------------------
			// get returned column names
			// -----------------------------------------------------
			for (i = 0; i < Reader.FieldCount; i++) {
				columnames.Add(Reader.GetName(i));
			}
			return (T)CreateObject(Reader, Schema.Keys, new Text(), typeof(T));
		}

		public static T As<T>(SQLiteDataReader Reader) {
			int i;
			List<string> columnames;

			columnames = new List<string>();
			// -----------------------------------------------------
			// get returned column names
			// -----------------------------------------------------
			for (i = 0; i < Reader.FieldCount; i++) {
				columnames.Add(Reader.GetName(i));
			}
			return (T)CreateObject(Reader, columnames, new Text(), typeof(T));
		}


		// -- ----------------------------------------------------
		// Get: (Net): <T> T  - alias as
		// -- ----------------------------------------------------
		public static T Get<T>(SQLiteDataReader Row, ColumnsSchema Schema) {
			return As<T>(Row, Schema);
		}

		// -- ----------------------------------------------------
		// Get: (Row): <T> T  - alias as
		// -- ----------------------------------------------------
		public static T Get<T>(SQLiteDataReader Row) {
			return As<T>(Row);
		}

	}
}
