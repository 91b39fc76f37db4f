/*
 * Turns a CLR type's public fields and properties into column names mapped to SQL type text, kept
 * in the dictionary base. Members whose type is a non-sealed, non-generic class are flattened into
 * prefixed columns such as Address_Street; other members become one column each. AsTable builds
 * and caches a DataTable from these entries, and ToDataRow fills a new row of that table from an
 * object using the same flattening rule. Add clears the cached table, so columns added later reach
 * the next table built.
 */
using System;
using System.Linq;
using System.Reflection;
using lannevik.Types;
using System.Data;

namespace lannevik.Database {
    public class SQLiteSchema: ExtendedDictionary<string, string> {
        /// <summary>
        /// Cached DataTable; null means AsTable must rebuild it from the current entries.
        /// </summary>
        private DataTable table = null;

        public SQLiteSchema() { }

        public SQLiteSchema(Type Type) {
            bool isClass;
            Type subType;
            foreach (FieldInfo field in Type.GetFields()) {
                subType = field.FieldType;
                // string is sealed and List<int> is generic, so both become single columns, while
                // a plain class such as Address is flattened.
                isClass = subType.IsClass && !subType.IsSealed && !subType.IsGenericType;
                if (isClass) AddSubStructure(field.Name, subType);
                else Add(field.Name.Replace('.', '_'), field.FieldType);
            }
            foreach (PropertyInfo property in Type.GetProperties()) {
                subType = property.PropertyType;
                isClass = subType.IsClass && !subType.IsSealed && !subType.IsGenericType;
                if (isClass) AddSubStructure(property.Name, subType);
                else Add(property.Name.Replace('.', '_'), property.PropertyType);
            }
        }

        private void AddSubStructure(string Prefix, Type Type) {
            bool isClass;
            Type subType;
            foreach (FieldInfo field in Type.GetFields()) {
                subType = field.FieldType;
                isClass = subType.IsClass && !subType.IsSealed && !subType.IsGenericType;
                // Nested names join with underscores: prefix Customer, nested field Address, field
                // Street gives Customer_Address_Street. Only fields are walked at nested levels,
                // not properties.
                if (isClass) AddSubStructure(Prefix + "_" + field.Name.Replace('.', '_'), subType);
                else Add(Prefix + "_" + field.Name.Replace('.', '_'), field.FieldType);
            }
        }

        new public void Add(string Name, Type Type) {
            // Drops the cached table so it cannot miss the new column.
            table = null;
            base.Add(Name, TypeToType(Type));
        }

        public static bool CompareTo(SQLiteSchema Left, SQLiteSchema Right) {
            // Equal counts plus every Left key found in Right with the same type text means both
            // key sets and types match.
            if (Left.Count != Right.Count) return false;
            for (int i = 0; i < Left.Count; i++) {
                foreach (var pair in Left) {
                    if (Right.Keys.Contains(pair.Key)) {
                        if (Right[pair.Key] != pair.Value) return false;
                    }
                    else {
                        return false;
                    }
                }
            }
            return true;
        }

        public static string TypeToType(Type Type) { return TypeToType(Type.ToString()); }

        /// <summary>
        /// Types not listed, such as bool or enums, are stored as VARCHAR.
        /// </summary>
        public static string TypeToType(string Type) {
            // Int64 and Int32 map to different names, so TypeFromType can return the matching
            // width.
            switch (Type) {
                case "System.Int64"   : return "INTEGER";
                case "System.Int32"   : return "INT";
                case "System.Decimal" : return "DECIMAL";
                case "System.Single"  :
                case "System.Float"   : return "FLOAT";
                case "System.Double"  : return "DOUBLE";
                case "System.DateTime": return "DATETIME";
                case "System.String"  : return "VARCHAR";
                default: return "VARCHAR";
            }
        }

        public static Type TypeFromType(Type Type) { return TypeFromType(Type.ToString()); }

        public static Type TypeFromType(string Type) {
            // Reverses TypeToType for the SQL names; unknown text falls back to string, so a bool
            // stored as VARCHAR comes back as a string column.
            switch (Type) {
                case "INTEGER"    : return typeof(Int64);
                case "INT"        : return typeof(int);
                case "DECIMAL"    : return typeof(decimal);
                case "FLOAT"      : return typeof(float);
                case "DOUBLE"     : return typeof(double);
                case "DATETIME"   : return typeof(DateTime);
                case "VARCHAR"    : return typeof(string);
                default: return typeof(string);
            }
        }

        public DataRow AsRow {
            get {
                // The row is created from the cached table, so it has one column per schema entry.
                table = AsTable;
                return table.NewRow();
            }
        }

        public DataTable AsTable {
            get {
                if (table == null) {
                    table = new DataTable();
                    DataColumn col;
                    foreach (var pair in this) {
                        // Columns follow the enumeration order of the dictionary.
                        col = new DataColumn(pair.Key, TypeFromType(pair.Value));
                        table.Columns.Add(col);
                    }
                }
                return table;
            }
        }

        public DataRow ToDataRow(object Obj) {
            object valueObj;
            Type type = Obj.GetType();
            Type subType;
            // Each call returns a new row from the same cached table.
            DataRow row = AsRow;
            foreach (FieldInfo field in type.GetFields()) {
                subType = field.FieldType;
                bool isClass = (subType.IsClass && !subType.IsSealed && !subType.IsGenericType);
                if (!isClass) {
                    try {
                        valueObj = field.GetValue(Obj);
                        // The column is named after the raw field name; a failing read or
                        // assignment, such as no matching column or a value the column type
                        // rejects, is swallowed and leaves that column empty.
                        row[field.Name] = valueObj;
                    }
                    catch (Exception) { }
                }
                else AddSubData(row, field.Name, field.GetValue(Obj));
            }
            foreach (PropertyInfo property in type.GetProperties()) {
                subType = property.PropertyType;
                bool isClass = (subType.IsClass && !subType.IsSealed && !subType.IsGenericType);
                if (!isClass) {
                    try {
                        valueObj = property.GetValue(Obj, null);
                        row[property.Name] = valueObj;
                    }
                    catch (Exception) { }
                } else {
                    try {
                        // Getters that throw are tolerated here, so one bad property does not stop
                        // the row.
                        AddSubData(row, property.Name, property.GetValue(Obj, null));
                    }
                    catch (Exception) { }
                }
            }
            return row;
        }

        private void AddSubData(DataRow Row, string Prefix, object Obj) {
            bool isClass;
            object valueObj;
            // A null nested object leaves all of its prefixed columns unset.
            if (Obj == null) return;
            Type type = Obj.GetType();
            Type subType;
            foreach (FieldInfo field in type.GetFields()) {
                subType = field.FieldType;
                isClass = (subType.IsClass && !subType.IsSealed && !subType.IsGenericType);
                if (!isClass) {
                    try {
                        valueObj = field.GetValue(Obj);
                        Row[Prefix + "_" + field.Name] = valueObj;
                    }
                    catch (Exception) { }
                }
                else {
                    // The prefix grows the same way as in AddSubStructure, so the names match the
                    // schema's columns.
                    AddSubData(Row, Prefix + "_" + field.Name, field.GetValue(Obj));
                }
            }
        }
    }
}
