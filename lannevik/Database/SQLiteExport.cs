/*
 * Writes object graphs into one SQLite file over a single connection and actor session, opened by
 * the constructor and closed by Finished. The first time an exporter touches a table name, it
 * drops any table of that name and creates it from the schema of the given type. Schemas are
 * cached per type and table writers per name, so later rows append. ExportStructure sends each
 * List field into a child table named parent_field, recursing into the elements, and then writes
 * the object itself as a row. Inserts are flushed every 1000 rows across all tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace lannevik.Database {
    public class SQLiteExport {
        private string path_filename;
        /// <summary>
        /// Cache keyed by CLR type, so each type's fields and properties are reflected over once
        /// per exporter.
        /// </summary>
        private Dictionary<Type, SQLiteSchema> schemas = new Dictionary<Type,SQLiteSchema>();
        /// <summary>
        /// Keyed by table name only: a later call that gives an existing name with another type
        /// reuses the first writer and the schema it was built from.
        /// </summary>
        private Dictionary<string, SQLiteData> sqlite_data = new Dictionary<string,SQLiteData>();
        private SQLiteConnector connector;
        /// <summary>
        /// Counts rows since the last flush, summed over all tables.
        /// </summary>
        private int flush_counter = 0;

        public SQLiteExport(string SQLitePathFilename) {
            path_filename = SQLitePathFilename;
            connector = new SQLiteConnector(false);
            connector.ConnectionString = SQLitePathFilename;
            connector.Open();
            connector.OpenActor();
        }

        public void Finished() {
            connector.CloseActor();
            connector.Close();
        }

        private void Flush() {
            // With 2300 rows, flushes happen after rows 1000 and 2000; the other 300 stay for
            // Finished.
            flush_counter++;
            if (flush_counter >= 1000) {
                connector.FlushActor();
                flush_counter = 0;
            }
        }

        private SQLiteSchema GetSchema(Type Type) {
            if (schemas.ContainsKey(Type)) return schemas[Type];
            SQLiteSchema schema = new SQLiteSchema(Type);
            schemas.Add(Type, schema);
            return schema;
        }

        private SQLiteData GetSQLiteData(string Tablename, Type Type) {
            if (sqlite_data.ContainsKey(Tablename)) return sqlite_data[Tablename];
            SQLiteSchema schema         = GetSchema(Type);
            SQLiteData   sqlite_data_new = new SQLiteData(connector);
            sqlite_data_new.CreateInsertQuery(Tablename, schema);
            // The drop happens only on first use of a name within this exporter, so earlier
            // contents are replaced once and later rows append.
            connector.DropTable(Tablename);
            sqlite_data_new.CreateTable(Tablename, schema);
            sqlite_data.Add(Tablename, sqlite_data_new);
            return sqlite_data_new;
        }

        public void ExportStructure(object Data, string Tablename) {
            object dataList;
            Type type = Data.GetType();
            foreach (var item in type.GetFields()) {
                Type fieldType = item.FieldType;
                // List fields are recognised by the text of the type name; other members are left
                // to the row schema.
                if(fieldType.ToString().Contains("System.Collections.Generic.List")) {
                    dataList = item.GetValue(Data);
                    // Child table name example: table "Orders" with a list field "Lines" becomes
                    // "Orders_Lines".
                    ExportAsList(dataList, Tablename + "_" + item.Name.ToString());
                }
            }
            // The parent row is written after all of its lists.
            ExportAsValue(type, Data, Tablename);
        }

        public void ExportAsValue(Type DataType, object Data, string Tablename) {
            SQLiteData sqlite_data;
            SQLiteSchema schema = GetSchema(DataType);
            sqlite_data         = GetSQLiteData(Tablename, DataType);
            // Columns come from DataType's schema, but the values are read through Data's runtime
            // type.
            DataRow      row    = schema.ToDataRow(Data);
            sqlite_data.AddRow(row, schema);
            Flush();
        }

        private void ExportAsList(object DataList, string Tablename) {
            int count;
            object obj;
            Type type = DataList.GetType();
            PropertyInfo propertyInfo = type.GetProperty("Count");
            // Count and the indexer are read by reflection because the list's element type is
            // known only at runtime.
            count = (int)propertyInfo.GetValue(DataList, null);
            Type genericArgsType = type.GetGenericArguments()[0];
            // Creates the child table before the loop, so an empty list still leaves an empty
            // table.
            GetSQLiteData(Tablename, genericArgsType);
            propertyInfo = type.GetProperty("Item");
            for (int index = 0; index < count; index++) {
                obj = propertyInfo.GetValue(DataList, new object[] { index });
                // Each element is written as a structure into this table, so its own lists go to
                // tables such as Orders_Lines_Notes.
                ExportStructure(obj, Tablename);
            }
        }

        public void ExportObjectAs<T>(object Data, string Tablename) {
            ExportStructure(Data, Tablename);
        }

        public void ExportListAs<T>(List<T> Data, string Tablename) {
            Type type = typeof (T);
            // Creates the table up front, so an empty list still replaces the table with an empty
            // one.
            SQLiteData sqlite_data = GetSQLiteData(Tablename, typeof(T));
            foreach (var item in Data) ExportObjectAs<T>(item, Tablename);
        }

        public static void ExportList<T>(List<T> Data, string Tablename) {
            // Exports to the temporary SQLite file.
            ExportList(Data, Tablename, Constant.TemporarySQLitePathFilename);
        }

        public static void ExportList<T>(List<T> Data, string Tablename, string SQLitePathFilename) {
            SQLiteExport exporter = new SQLiteExport(SQLitePathFilename);
            exporter.ExportListAs(Data, Tablename);
            // Finished closes the actor and the connection after every item has been added.
            exporter.Finished();
        }

        public static void ExportSingleStructure(object Data, string Tablename, bool ClearDatabase) {
            // Deleting the file first gives an empty database; without it, only the named table is
            // dropped and rebuilt.
            if (ClearDatabase) IO.File.Delete(Constant.TemporarySQLitePathFilename);

			SQLiteExport exporter = new SQLiteExport(Constant.TemporarySQLitePathFilename);
            exporter.ExportAsValue(Data.GetType(), Data, Tablename);
            exporter.Finished();
        }
    }
}
