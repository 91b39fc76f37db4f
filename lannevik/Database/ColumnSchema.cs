/*
 * Turns a .NET type, its fields and optionally its properties, into an ordered, flat list of named
 * columns with both a .NET type and a SQLite type text, and keeps static lookups between column
 * kinds, .NET types and one-letter dBase codes. ColumnData is one column; ColumnsSchema holds them
 * in insertion order, and that order sets each Index. A schema can be built from a Type, a name,
 * or a DomosDocument, and turned back into a DataTable, a DataRow, a Row or a DomosDocument. Index
 * maps built from two schemas let code copy values between two column layouts that share names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using lannevik.Universal;
using lannevik.Types;

namespace lannevik.Database
{
    using Text = lannevik.Types.Text;
    public class ColumnData
    {
        /// <summary>
        /// Position of this column within its schema; GetIndexIndexMap and the other mappers use it
        /// as the array slot.
        /// </summary>
        public int Index;
        
        public string Name;
        
        public Type DataType;
        
        /// <summary>
        /// SQLite type text such as "INT" or "VARCHAR"; CompareTo compares it as plain text.
        /// </summary>
        public string ColumnType;
        
        public ColumnData()
        {

        }

        /// <summary>
        /// ColumnType is upper-cased here so that type text from any source compares the same way
        /// in CompareTo.
        /// </summary>
        public ColumnData(int Index, string ColumnName, string ColumnType, Type DataType)
        {
            this.Index = Index;
            this.Name = ColumnName;
            this.DataType = DataType;
            this.ColumnType = ColumnType.ToUpper();
        }
        
        /// <summary>
        /// Derives the SQLite type from the .NET type. Example: typeof(int) gives "System.Int32",
        /// then "INT".
        /// </summary>
        public ColumnData(int Index, string ColumnName, Type DataType) : this(Index, ColumnName, ColumnsSchema.TypeToSQLiteType(DataType), DataType)
        {
        }

        /// <summary>
        /// Derives the .NET type from the SQLite text, but keeps that text. Example: "real" is
        /// stored as "REAL" with DataType double.
        /// </summary>
        public ColumnData(int Index, string ColumnName, string SQLiteColumnType) : this(Index, ColumnName, SQLiteColumnType.ToUpper(), ColumnsSchema.SQLiteTypeToType(SQLiteColumnType))
        {
        }

        public override string ToString()
        {
            return "ColumnData: " + Name + " as " + ColumnType + " / " + DataType.ToString();
        }

    }

    /// <summary>
    /// An ordered name-to-column map. Each column's Index is its position at the time it was added.
    /// </summary>
    public class ColumnsSchema : ItemItemMapper<string, ColumnData>
    {
        /// <summary>
        /// Cached result of AsTable; Add sets it back to null.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// Set only by the Type constructor; it stays null for schemas built from a name or a
        /// document, and then AddProperties and ToString have no type to use.
        /// </summary>
        private Type schema_type;
        private string name="UNDEFINED";
        public ColumnsSchema()
        {

        }
        
        public ColumnsSchema(string Name)
        {
            name = Name;
        }

        public ColumnsSchema(Type Type)
        {
            schema_type = Type;
            // The empty prefix marks this as the top-level call, and name is set only after the
            // columns are built.
            CreateSchema(new Text(), schema_type);
            name = Type.Name;
        }
        /// <summary>
        /// The Add used here is the inherited (name, ColumnData) one, so each column keeps the
        /// Index stored in its document instead of getting a new one from Count.
        /// </summary>
        public ColumnsSchema(DomosDocument SchemaDoc)
        {
            name = SchemaDoc.Name;
            ColumnData column;
            foreach(var d in SchemaDoc.Documents)
            {
                column = d.Value.GetInstance<ColumnData>();
                Add(column.Name, column);
            }
        }

        /// <summary>
        /// Flattens public fields. A nested structure adds its fields under "outer_" as a prefix,
        /// and dots in names become '_'. Example: field Pos holding X gives column "Pos_X".
        /// </summary>
        private void CreateSchema(Text PrefixName, Type Type)
        {
            if (PrefixName.Length == 0) schema_type = Type;
            // The separator goes after the parent name, so nested fields come out as
            // "Parent_Child".
            if (PrefixName.Length > 0) PrefixName.AppendChar('_');

            // The prefix length is saved so each field can cut the shared Text back to the parent
            // prefix before adding its own name.
            int preset = PrefixName.Length;
            Type when;
            foreach (FieldInfo field in Type.GetFields())
            {
                PrefixName.Length = preset;
                PrefixName.Append(field.Name).SubstituteAllChar('_', '.');
                when = field.FieldType;

                // A nested structure reuses the same Text. Example: for field Pos, the nested call
                // adds '_' to get "Pos_", saves length 4, and its field X becomes "Pos_X".
                if (Types.IsTypeOf.IsClassStructure(when))
                    CreateSchema(PrefixName, when);
                else
                    Add(PrefixName, field.FieldType);
            }
        }

        /// <summary>
        /// Starts from schema_type, so property columns come after the field columns and their
        /// indexes continue from them.
        /// </summary>
        public void AddProperties()
        {
            AddProperties("", schema_type);
        }
        private void AddProperties(Text PrefixName, Type Type)
        {
            Type when;
            foreach (PropertyInfo property in Type.GetProperties())
            {
                // Nested names join with '_'. Example: prefix "Owner" and property Name give
                // "Owner_Name".
                string column_name = PrefixName.Length > 0 ? (string)PrefixName + "_" + property.Name : property.Name;
                when = property.PropertyType;
                // Recursion goes only into unsealed, non-generic classes, so string, which is
                // sealed, and generic types each become one column. Dots are replaced only at the
                // leaf name.
                if (when.IsClass && !when.IsSealed && !when.IsGenericType)
                    AddProperties(column_name, when);
                else
                    Add(column_name.Replace('.', '_'), property.PropertyType);

            }
        }
        /// <summary>
        /// Clears the cached DataTable so AsTable rebuilds it with the new column.
        /// </summary>
        public void Add(string Name, Type DataType)
        {
            table = null;
            // Index is the count before adding, so indexes run 0..n-1 in the order columns are
            // added.
            base.Add(Name, new ColumnData(Count, Name, DataType));
        }

        public ColumnData this[int Index]
        {
            get
            {
                // Columns are looked up by position in the order they were added.
                return Values[Index];
            }
        }

        public IndexIndexMapper GetIndexIndexMapper(ColumnsSchema Schema)
        {
            // Unlike GetIndexIndexMap, there is no -1 case, so this assumes every column here also
            // exists in Schema.
            IndexIndexMapper map = new IndexIndexMapper(Count);
            foreach(ColumnData cd in SecondaryValues.Values)
                map[cd.Index] = Schema[cd.Name].Index;

            return map;
        }
        /// <summary>
        /// Maps each of this schema's column indexes to the matching column index in Schema, or -1
        /// when Schema lacks that name. Example: if Schema holds only "B" at index 0, then this
        /// schema's A=0, B=1 gives {-1, 0}.
        /// </summary>
        public int[] GetIndexIndexMap(ColumnsSchema Schema)
        {
            int[] map = new int[Count];
            foreach (ColumnData cd in SecondaryValues.Values)
            {
                if (Schema.Keys.Contains(cd.Name))
                    map[cd.Index] = Schema[cd.Name].Index;
                else
                    map[cd.Index] = -1;
            }

            return map;
        }

        public Type[] GetIndexTypeMapper(ColumnsSchema Schema)
        {
            // For each of this schema's indexes, it gives the DataType of the column with the same
            // name in Schema, so values can be read with the other layout's types.
            Type[] map = new Type[Count];
            foreach (ColumnData cd in SecondaryValues.Values)
                map[cd.Index] = Schema[cd.Name].DataType;

            return map;
        }

        public bool Compare(ColumnsSchema Right)
        {
            return CompareTo(this, Right);
        }

        /// <summary>
        /// Equal only when both have the same count and every name in Left exists in Right with the
        /// same column type. Column order is ignored.
        /// </summary>
        public static bool CompareTo(ColumnsSchema Left, ColumnsSchema Right)
        {
            // With equal counts and unique names, finding every Left name in Right means both hold
            // the same set of names, so Right does not need its own loop.
            if (Left.Count != Right.Count)
                return false;

            for(int i=0;i<Left.Count;i++)
            {
                foreach (KeyValuePair<string, ColumnData> L in Left.SecondaryValues)
                {
                    if (Right.SecondaryValues.Keys.Contains(L.Key))
                    {
                        // The check is on text only, so an "INT" column and an "INTEGER" column
                        // count as different.
                        if (Right[L.Key].ColumnType != L.Value.ColumnType)
                            return false;
                    }
                    else return false;
                }
            }
            
            return true;
        }

        public static string TypeToSQLiteType(Type Type)
        {
            // Uses the full type name. Example: int? gives "System.Nullable`1[System.Int32]",
            // which has no case in the switch and so becomes VARCHAR.
            return (TypeToSQLiteType(Type.ToString()));
        }
        /// <summary>
        /// Any type not listed, including bool, is stored as VARCHAR.
        /// </summary>
        public static string TypeToSQLiteType(string Type)
        {

            switch (Type)
            {
                case "System.Int64":
                    return ("INTEGER");
                case "System.Int32":
                    return ("INT");
                case "System.Decimal":
                    return ("DECIMAL");
                case "System.Single":
                case "System.Float":
                    return ("FLOAT");
                case "System.Double":
                    return ("DOUBLE");
                case "System.DateTime":
                    return ("DATETIME");
                case "System.String":
                default:
                    return ("VARCHAR");
            }
        }

        /// <summary>
        /// Unknown SQLite types read back as string, so the two mappings only round-trip for the
        /// listed types.
        /// </summary>
        public static Type SQLiteTypeToType(string Type)
        {
            // Upper-casing lets lower-case type text from a table match the cases.
            Type = Type.ToUpper();    // just do avoid issues
            switch (Type)
            {
                case "INTEGER":
                    return (typeof(Int64));
                case "INT":
                    return (typeof(Int32));
                case "DECIMAL":
                    return (typeof(Decimal));
                case "FLOAT":
                    return (typeof(float));
                // REAL and DOUBLE both read as double, and double maps back to "DOUBLE", so a REAL
                // column comes back as DOUBLE.
                case "REAL":
                case "DOUBLE":
                    return (typeof(double));
                case "DATETIME":
                    return (typeof(DateTime));
                case "VARCHAR":
                default:
                    return (typeof(string));
            }
        }

        /// <summary>
        /// Each call returns a new row from the cached table, so its columns match the schema as it
        /// was when the table was built.
        /// </summary>
        public DataRow AsDataRow
        {
            get
            {
                table = AsTable;
                return table.NewRow();
            }
        }

        public string Name
        {
            get{
                return name;
            }
        }
        /// <summary>
        /// Built lazily and cached until Add clears it.
        /// </summary>
        public DataTable AsTable
        {
            get
            {
                if (table == null)
                {
                    table = new DataTable();
                    DataColumn column;
                    foreach (KeyValuePair<string, ColumnData> column_data in SecondaryValues)
                    {
                        // DataColumn types come from ColumnType, not DataType. Example: a bool
                        // field is stored as VARCHAR, so its DataColumn is string.
                        column = new DataColumn(column_data.Key, SQLiteTypeToType(column_data.Value.ColumnType));
                        table.Columns.Add(column);
                    }
                }
                return table;
            }
        }

        public Row AsRow
        {
            get
            {
                // A new Row is made each time, so callers filling one row per item get rows that
                // do not share storage.
                return new Row(this);
            }
        }

        public DomosDocument AsDomosDocument
        {
            get
            {
                // Each column becomes a child document named after the column and holding its
                // ColumnData; the DomosDocument constructor reads these back.
                DomosDocument ddoc = new DomosDocument(Name);

                DomosDocument columndoc;
                foreach (ColumnData colum in SecondaryValues.Values)
                {
                    columndoc = new DomosDocument(colum.Name, colum);
                    ddoc.AddDocument(columndoc);
                }

                return ddoc;
            }
        }
        public Type SchemaType
        {
            get
            {
                return schema_type;
            }
        }

        public override string ToString()
        {
            // A schema built from a type shows the full type name; other schemas show their name.
            if (schema_type != null) return schema_type.ToString();
            return name;
        }

        public string DebuggerDisplay()
        {
            Text txt=new Text();
            Text propertytext=new Text();

            txt.AppendDebuggerDisplay("ColumnsSchema", ToString(), true);
                foreach(var c in SecondaryValues)
                {
                propertytext.Clear();
                // Each column adds one entry with its index and SQLite type.
                propertytext.Append("\r\n", c.Value.Index, ": Type=", c.Value.ColumnType);
                txt.AppendDebuggerDisplay(c.Key, propertytext, "{", "}");
                }
            

            return txt;
        }
    }

    public static class ColumnTypeMapping
    {
        /// <summary>
        /// Memo stands for StringBuilder, so a StringBuilder value is treated as long text rather
        /// than String.
        /// </summary>
        public static BiDictionary<ColumnTypes, Type> MappingNet = new BiDictionary<ColumnTypes, Type>(new System.Collections.Generic.Dictionary<ColumnTypes, Type>()
            {
                {ColumnTypes.String, typeof(string)},
                {ColumnTypes.Bool, typeof(bool)},
                {ColumnTypes.Int32, typeof(int) },
                {ColumnTypes.Int64, typeof(long)},
                {ColumnTypes.Float, typeof(float)},
                {ColumnTypes.Double, typeof(double)},
                {ColumnTypes.Decimal, typeof(decimal)},
                {ColumnTypes.DateTime, typeof(DateTime)},
                {ColumnTypes.Memo, typeof(StringBuilder)}
            });

        /// <summary>
        /// Int64 has no dBase code here, so looking up Int64 in this map finds nothing.
        /// </summary>
        public static BiDictionary<ColumnTypes, char> MappingDBase = new BiDictionary<ColumnTypes, char>(new System.Collections.Generic.Dictionary<ColumnTypes, char>
            {
                {ColumnTypes.String, 'C'},
                {ColumnTypes.Bool, 'L'},
                {ColumnTypes.Int32, 'I'},
                {ColumnTypes.Float, 'F'},
                {ColumnTypes.Double, 'O'},
                {ColumnTypes.Decimal, 'N'},
                {ColumnTypes.DateTime, 'D'},
                {ColumnTypes.Memo, 'M'}
            });

        /// <summary>
        /// Keyed by .NET type instead of ColumnTypes, with the same codes, and TimeStamp as '@'.
        /// TimeStamp has no entry in the two maps above, and long has no entry here.
        /// </summary>
        public static BiDictionary<Type, char> TypeOnDBase = new BiDictionary<Type, char>(new System.Collections.Generic.Dictionary<Type, char>
            {
                {typeof(string), 'C'},
                {typeof(bool), 'L'},
                {typeof(int), 'I'},
                {typeof(float), 'F'},
                {typeof(double), 'O'},
                {typeof(decimal), 'N'},
                {typeof(DateTime), 'D'},
                {typeof(StringBuilder), 'M'},
                {typeof(TimeStamp), '@'}
            });
    }
}
