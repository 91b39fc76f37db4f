/*
 * Copies a list of objects into a SQLite table and reads a table back into typed objects. Export
 * builds the columns from the given type with SQLiteSchema and prepares the insert query. It can
 * drop and recreate the table, then inserts one row per item inside an actor session that is
 * flushed every 1000 rows. Import loads the whole table into memory, closes the connection and
 * converts each DataRow into T.
 */
using System;
using System.Collections.Generic;
using System.Data;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Text;
using lannevik.Transform;
using lannevik.Types;

namespace lannevik.Database {
    public class SQLiteCompact {
        public static void Export<T>(List<object> Data, string Tablename, string SQLitePathFilename, bool DropTableFirst) {
            // typeof(T) only picks the schema; ToDataRow still reads each item through its own
            // runtime type.
            Export(typeof (T), Data, Tablename, SQLitePathFilename, DropTableFirst);
        }

        public static void Export(Type DataType, List<object> Data, string Tablename, string SQLitePathFilename, bool DropTableFirst) {
            int rowCounter;
            SQLiteConnector connector;
            SQLiteData sqlite_data;
            SQLiteSchema schema = new SQLiteSchema(DataType);
            connector = new SQLiteConnector(false);
            connector.ConnectionString = SQLitePathFilename;
            // An empty path sends the export to the temporary SQLite file.
            if (Text.Edit.IsEmpty(SQLitePathFilename)) connector.ConnectionString = Constant.TemporarySQLitePathFilename;
            sqlite_data = new SQLiteData(connector);
            // The insert query is prepared from the schema before the connection opens.
            sqlite_data.CreateInsertQuery(Tablename, schema);
            connector.Open();
            // Drop and create run in their own actor session, closed before inserts start, so the
            // new table exists when rows arrive.
            if (DropTableFirst) {
                connector.OpenActor();
                connector.DropTable(Tablename);
                sqlite_data.CreateTable(Tablename, schema);
                connector.CloseActor();
            }
            connector.OpenActor();
            rowCounter = 0;
            DataRow row;
            foreach (var item in Data) {
                row = schema.ToDataRow(item);
                sqlite_data.AddRow(row, schema);
                // Every 1000 rows are committed.
                if (++rowCounter >= 1000) { connector.FlushActor(); rowCounter = 0; }
            }
            // With 2500 items, the counter flushes after rows 1000 and 2000; the last 500 are left
            // to this close of the actor.
            connector.CloseActor();
            connector.Close();
        }

        public static List<T> Import<T>(string SQlitePathFilename, string Tablename) {
            int rowIndex;
            T row;
            List<T> list = new List<T>();
            SQLiteConnector connector = new SQLiteConnector(true);
            // Unlike Export, Import passes the path through AutoPath first.
            connector.ConnectionString = SpecialPathes.AutoPath(SQlitePathFilename);
            connector.Open();
            SQLiteData sqlite_data = new SQLiteData(connector);
            // Load pulls the table into sqlite_data, so the connection can close before any row is
            // converted.
            sqlite_data.Load(Tablename, false);
            connector.Close();
            for (rowIndex = 0; rowIndex < sqlite_data.RowCount; rowIndex++) {
                DataRow dataRow;
                dataRow = sqlite_data.GetRow(rowIndex);
                // DataRowToNet.Get builds one T from the row's column values.
                row = DataRowToNet.Get<T>(dataRow);
                list.Add(row);
            }
            connector.Dispose();
            return list;
        }
    }
}
