/*
 * Builds a flat column schema from a CLR type by reflection, mapping each column name to an SQL
 * type name, and turns objects of such types into ADO.NET DataRows. Public fields and properties
 * become columns, and members whose type is a class structure are flattened into columns named
 * Prefix_Member by recursing through their fields. AsTable builds a DataTable from the current
 * entries once and caches it until Add clears it. AsRow and ToDataRow hand out new rows of that
 * table, and ToDataRow walks the object with the same naming as the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using lannevik.Types;

namespace lannevik.Database
{
    public class AdoSchema : xDictionary<string, string>
    {
        /// <summary>
        /// Cached DataTable built by AsTable; null means it must be rebuilt from the current
        /// entries.
        /// </summary>
        private DataTable table;

        public AdoSchema()
        { }
        /// <summary>
        /// Fields are processed before properties, and each member is either flattened through
        /// AddSubStructure or added as a single column.
        /// </summary>
        public AdoSchema(Type Type)
        {
            Type ChildType;

            foreach (FieldInfo field in Type.GetFields())
            {
                ChildType = field.FieldType;
                if (ChildType.IsClassStructure())
                { AddSubStructure(field.Name, ChildType); }
                else
                { Add(field.Name.Replace('.', '_'), field.FieldType); }
            }

            foreach (PropertyInfo property in Type.GetProperties())
            {
                ChildType = property.PropertyType;
                if (ChildType.IsClassStructure())
                { AddSubStructure(property.Name, ChildType); }
                else
                { Add(property.Name.Replace('.', '_'), property.PropertyType); }
            }
        }

        /// <summary>
        /// Flattens a nested type by visiting only its public fields, each named Prefix_Field, and
        /// recurses with the longer prefix for nested structures, so Address then Street yields
        /// Address_Street.
        /// </summary>
        private void AddSubStructure(string Prefix, Type Type)
        {
            Type ChildType;
            foreach (FieldInfo field in Type.GetFields())
            {
                ChildType = field.FieldType;
                if (ChildType.IsClassStructure())
                { AddSubStructure(Prefix + "_" + field.Name.Replace('.', '_'), ChildType); }
                else
                { Add(Prefix + "_" + field.Name.Replace('.', '_'), field.FieldType); }
            }
        }

        public void Add(string Name, Type Type)
        {
            // Clears the cached table so the next AsTable includes this new column.
            table = null;
            Add(Name, ColumnsSchema.TypeToSQLiteType(Type));
        }

        /// <summary>
        /// Two schemas match when their counts are equal and each left key exists on the right with
        /// the same ColumnType. The outer loop repeats the identical check Count times, so it does
        /// not change the result, and two empty schemas compare equal.
        /// </summary>
        public static bool CompareTo(ColumnsSchema Left, ColumnsSchema Right)
        {
            if (Left.Count != Right.Count) { return false; }

            for (int i = 0; i < Left.Count; i++)
            {
                foreach (KeyValuePair<string, ColumnData> LeftColumn in Left.SecondaryValues)
                {
                    if (Right.Keys.Contains(LeftColumn.Key))
                    {
                        if (Right[LeftColumn.Key].ColumnType == LeftColumn.Value.ColumnType)
                        { continue; }

                        return false;
                    }
                    else { return false; }
                }
            }

            return true;
        }

        public static string TypeToType(Type Type)
        { return TypeToType(Type.ToString()); }

        /// <summary>
        /// Matches CLR full names as produced by Type.ToString. Anything else, such as
        /// System.String, System.Boolean or System.Nullable`1[System.Int32], falls through to
        /// VARCHAR.
        /// </summary>
        public static string TypeToType(string Type)
        {
            switch (Type)
            {
                case "System.Int64":
                    return "INTEGER";

                case "System.Int32":
                    return "INT";

                case "System.Decimal":
                    return "DECIMAL";

                case "System.Single":
                    return "FLOAT";

                case "System.Double":
                    return "DOUBLE";

                case "System.DateTime":
                    return "DATETIME";

                default:
                    break;
            }

            return "VARCHAR";
        }

        public static Type TypeFromType(Type Type)
        { return TypeFromType(Type.ToString()); }

        /// <summary>
        /// Reverses TypeToType for the six listed SQL names. The match is exact and case-sensitive,
        /// so VARCHAR, integer or any other text gives string.
        /// </summary>
        public static Type TypeFromType(string Type)
        {
            switch (Type)
            {
                case "INTEGER":
                    return typeof(Int64);

                case "INT":
                    return typeof(Int32);

                case "DECIMAL":
                    return typeof(decimal);

                case "FLOAT":
                    return typeof(float);

                case "DOUBLE":
                    return typeof(double);

                case "DATETIME":
                    return typeof(DateTime);

                default:
                    break;
            }

            return typeof(string);
        }

        /// <summary>
        /// Each read returns a new detached row with the table's columns, which must still be added
        /// to a table's Rows to be stored.
        /// </summary>
        public DataRow AsRow
        {
            get
            {
                table = AsTable;
                return table.NewRow();
            }
        }
        public DataTable AsTable
        {
            get
            {
                // Built only once per schema change, with columns typed via TypeFromType, so an
                // entry holding INT gives an Int32 column.
                if (table == null)
                {
                    table = new DataTable();
                    DataColumn DatColumn;
                    foreach (KeyValuePair<string, string> item in this)
                    {
                        DatColumn = new DataColumn(item.Key, TypeFromType(item.Value));
                        table.Columns.Add(DatColumn);
                    }
                }

                return table;
            }
        }

        /// <summary>
        /// Members whose value cannot be stored, for example with no matching column or an
        /// incompatible type, are skipped by the empty catches and stay DBNull in the row.
        /// </summary>
        public DataRow ToDataRow(object Obj)
        {
            object value;
            Type DataType = Obj.GetType();

            DataRow Row = AsRow;

            foreach (FieldInfo field in DataType.GetFields())
            {
                if (!field.FieldType.IsClassStructure())
                {
                    try
                    {
                        value = field.GetValue(Obj);
                        Row[field.Name] = value;
                    }
                    catch (Exception) { }
                }
                else
                {
                    // A null nested object makes AddSubData throw, and this catch swallows it,
                    // leaving all of that object's columns unset.
                    try { AddSubData(Row, field.Name, field.GetValue(Obj)); }
                    catch (Exception) { }
                }
            }

            foreach (PropertyInfo property in DataType.GetProperties())
            {
                if (!property.PropertyType.IsClassStructure())
                {
                    try
                    {
                        value = property.GetValue(Obj);
                        Row[property.Name] = value;
                    }
                    catch (Exception) { }
                }
                else
                {
                    try { AddSubData(Row, property.Name, property.GetValue(Obj)); }
                    catch (Exception) { }
                }
            }

            return Row;
        }

        /// <summary>
        /// Copies the nested object's fields into the columns named Prefix_Field and recurses for
        /// nested structures. The recursive call has no catch of its own, so an error there ends
        /// the walk of the whole subtree at the top-level catch in ToDataRow.
        /// </summary>
        private void AddSubData(DataRow Row, string Prefix, object Obj)
        {
            object value;
            Type DataType;

            // Obj must not be null; null fields and properties are caught by ToDataRow.
            DataType = Obj.GetType();
            foreach (FieldInfo field in DataType.GetFields())
            {
                DataType = field.FieldType;
                if (!DataType.IsClassStructure())
                {
                    try
                    {
                        value = field.GetValue(Obj);
                        Row[Prefix + "_" + field.Name] = value;
                    }
                    catch (Exception) { }
                }
                else
                {
                    AddSubData(Row, Prefix + "_" + field.Name, field.GetValue(Obj));
                }
            }
        }
    }
}
