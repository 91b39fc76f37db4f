using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace lannevik.Database
{
    public delegate void SQLiteDataLoadRowDelegate(IDataRecord Row);

    /// <summary>
    /// Implements access to SQLite database through ADO.NET interfaces.
    /// 
    /// V1.21.02: Initial version
    /// 
    /// V1.2.06 :    handling commands for storing and loading data from/to table(s).
    /// V1.2.05 :    handling commands for storing and loading data from/to table(s).
    /// V1.2.04 :    some adjustments, removed not used methodes
    /// V1.2.03 :    bugs reviewm, cleaning, removed obsolete methodes
    /// V1.2.02 :    more methodes
    /// V1.2.01 :    initial version (split from lannevik.database.Actor)
    /// </summary>
    /// <version>1.2.06</version>
    public class SQLiteData
    {
        /// <summary>
        /// An instance tracks one DataSet and one current table. Every Fill replaces both, so
        /// RowCount, GetRow, Update and the row deletes always work on the table loaded last.
        /// </summary>
        private SQLiteConnector connector;
        private DataSet ds;
        private string table_name;
        private string insert_query;

        private int done, all;
        private double percent_done;

        public SQLiteData(SQLiteConnector Connector)
        {
            connector = Connector;
        }

        public double PercentDone()
        {
            return percent_done;
        }

        #region Loading data

        /// <summary>
        /// Loads Data from table TableName
        /// </summary>
        public int Fill(string TableName, string Cmd)
        {
            // table_name is set before the fill so later wrapper calls address this table. The
            // DataTable inside the fresh DataSet gets the same name.
            table_name = TableName;
            ds = new DataSet();
            connector.OpenActor();
            connector.cmd.CommandText = Cmd;
            connector.da.Fill(ds, TableName);
            connector.CloseActor();
            return ds.Tables[TableName].Rows.Count;
        }

        /// <summary>
        /// Loads Data from table TableName
        /// </summary>
        private int Fill(string TableName, string Cmd, out DataTable Data)
        {
            int r;
            r = Fill(TableName, Cmd);
            Data = ds.Tables[TableName];
            return Data.Rows.Count;
        }

        public int Load(string TableName, bool ForceRowId)
        {
            int n;
            string q;

            string s1 = "";

            // SQLite leaves the implicit rowid out of SELECT *. When id_str names it, it has to be
            // selected explicitly to reach the DataTable, and it then appears as the first column.
            if (ForceRowId)
                s1 = TableName + "." + connector.id_str + ", ";


            q = "SELECT " + s1 + " * FROM " + TableName;
            n = Fill(TableName, q);
            return n;
        }

        public int Load(string TableName, string Where, bool ForceRowId)
        {
            int n;
            string q;

            string s1 = "";
            if (ForceRowId)
                s1 = TableName + "." + connector.id_str + ", ";

            // Where is inserted verbatim after WHERE, so it must be a complete SQL condition
            // without the keyword.
            q = "SELECT " + s1 + " * FROM " + TableName + " WHERE " + Where;

            n = Fill(TableName, q);
            return n;
        }

        public int Load(string TableName, out DataTable Data)
        {
            int n;
            string q = "SELECT * FROM " + TableName;

            n = Fill(TableName, q, out Data);

            return n;
        }

        public int Load(string TableName, out DataTable Data, out string[] ColumnNames)
        {
            int n;

            int r = Load(TableName, out Data);

            // Names come out in the column order of Data, as the SELECT * returned them.
            ColumnNames = new string[Data.Columns.Count];
            for (n = 0; n < Data.Columns.Count; n++)
                ColumnNames[n] = Data.Columns[n].ColumnName;

            return r;
        }

        #endregion

        #region DataSet-Wrapper methodes
        public void Update()
        {
            try
            {
                // AcceptChanges runs only after a successful adapter update. If Update throws, the
                // exception propagates and the pending changes stay in the DataSet for another
                // try.
                connector.da.Update(ds, table_name);
                ds.AcceptChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private Int64 GetRowId(DataRow Row)
        {
            // Throws if the row has no id_str column or holds DBNull there.
            return Convert.ToInt64(Row[connector.id_str]);
        }

        public void DeleteRow(DataRow Row)
        {
            // Delete only marks the row. With AutoUpdate off, the delete reaches the database on
            // the next Update(). A row that was added but never saved is removed at once.
            Row.Delete();

            if (connector.AutoUpdate)
            {
                connector.da.Update(ds, table_name);
                ds.AcceptChanges();
            }
        }

        private void DeleteRow(int Index)
        {
            DataRow dr;
            dr = ds.Tables[table_name].Rows[Index];
            dr.Delete();

            if (connector.AutoUpdate)
            {
                connector.da.Update(ds, table_name);
                ds.AcceptChanges();
            }
        }

        private void DeleteRowById(string RowId)
        {
            // Filters on a column literally named rowid, not on connector.id_str. The loaded table
            // needs that column, for example from Load with ForceRowId.
            string lf = "rowid=" + RowId;
            DataTable dt;
            DataRow[] dr;

            dt = ds.Tables[table_name];
            dr = dt.Select(lf);

            // Zero or several matches leave the table untouched.
            if (dr.Length == 1)
            {
                try
                {
                    dr[0].Delete();

                    if (connector.AutoUpdate)
                    {
                        connector.da.Update(ds, table_name);
                        ds.AcceptChanges();

                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        public int RowCount
        {
            // Throws if nothing has been loaded yet. ColumnCount below returns 0 in that case
            // instead.
            get { return ds.Tables[table_name].Rows.Count; }
        }

        public int ColumnCount
        {
            get
            {
                try
                {
                    return ds.Tables[table_name].Columns.Count;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public string ColumnsName(int i)
        {
            return ds.Tables[table_name].Columns[i].ColumnName;
        }

        public DataRow GetRow(int i)
        {
            return ds.Tables[table_name].Rows[i];
        }
        #endregion

        #region SQLiteCommands related methodes
        /// <summary>DropTable</summary>
        /// <param name="TableName">Name of the table to be deleted</param>
        public void DropTable(string TableName)
        {
            connector.Exec("DROP TABLE IF EXISTS " + TableName);
        }

        /// <summary>CreateTable</summary>
        /// <param name="TableName">Name of the table to be created</param>
        /// <param name="ColumnNames">Names of the columns to be created. All columns pass their type as VARCHAR.
        /// A ColumnName that equals the connector's id_str, for example "rowid", is skipped.</param>
        public void CreateTable(string TableName, string[] ColumnNames)
        {
            string ts = " (";

            foreach (string A in ColumnNames)
            {
                // Columns named like id_str are left out. All others become VARCHAR and go in
                // unquoted, unlike in the other overloads.
                if (A != connector.id_str) ts = ts + " " + A + " VARCHAR,";
            }
            // Cuts the last character, the trailing comma: " ( a VARCHAR, b VARCHAR," becomes " (
            // a VARCHAR, b VARCHAR" before ")" is added.
            ts = Text.Edit.Subtext(ts, 0, ts.Length - 1);
            ts = ts + ")";

            connector.Exec("CREATE TABLE " + TableName + ts);
        }

        /// <summary>CreateTable</summary>
        /// <param name="Tablename">Name of the table</param>
        /// <param name="Schema">Column-names and based column-types of the table</param>
        public void CreateTable(string Tablename, SQLiteSchema Schema)
        {
            string ts = " (";

            // Names are wrapped in single quotes, which SQLite accepts as identifiers here, so
            // names with spaces or keywords still work.
            foreach (KeyValuePair<string, string> A in Schema)
                ts = ts + " '" + A.Key + "' " + A.Value + ",";

            ts = Text.Edit.Subtext(ts, 0, ts.Length - 1);
            ts = ts + ")";

            connector.Exec("CREATE TABLE " + Tablename + ts);
        }

        /// <summary>CreateTable</summary>
        /// <param name="Tablename">Name of the table</param>
        /// <param name="Type">Type whose schema defines the columns</param>
        public void CreateTable(string Tablename, Type Type)
        {
            SQLiteSchema schema;

            schema = new SQLiteSchema(Type);
            CreateTable(Tablename, schema);
        }

        /// <summary>
        /// CreateTable
        /// </summary>
        /// <param name="Tablename">Name of the table</param>
        /// <param name="ColumnNames">Column names</param>
        /// <param name="Types">Type-names of the related columns; if given null, VARCHAR will be used.</param>
        public void CreateTable(string Tablename, string[] ColumnNames, Type[] Types)
        {
            int i;
            string ts = " (";

            // Without Types every column is VARCHAR. Otherwise Types must be at least as long as
            // ColumnNames, and each entry is mapped by SQLiteSchema.TypeToType.
            if (Types == null)
            {

                foreach (string A in ColumnNames)
                    ts = ts + " '" + A + "' VARCHAR,";
            }
            else
            {
                for (i = 0; i < ColumnNames.Length; i++)
                    ts = ts + " '" + ColumnNames[i] + "' " + SQLiteSchema.TypeToType(Types[i]) + ",";
            }

            ts = Text.Edit.Subtext(ts, 0, ts.Length - 1);
            ts = ts + ")";

            connector.Exec("CREATE TABLE " + Tablename + ts);
        }

        /// <summary>
        /// Characters that cannot stand in a parameter name. CreateInsertQuery and AddRow must turn
        /// each column name into the same parameter name, so both walk the columns in the same
        /// order with the same letter sequence.
        /// </summary>
        private static string replace_in_query = ".<>-+*/'\"öäüÖÄÜ&$§!%()[]{}=?\\";

        public void CreateInsertQuery(string TableName, SQLiteSchema Schema)
        {
            CreateInsertQuery(TableName, Schema.KeysArray);
        }

        public void CreateInsertQuery(string TableName, string[] ColumnNames)
        {
            char baseletter = 'a';

            string ts;

            string fs = "";
            string qs = "";

            foreach (string A in ColumnNames)
            {
                fs = fs + "'" + A + "',";

                // The marker carries a per-column letter so columns differing only in replaced
                // characters stay distinct. For example, "x.y" first and "x-y" second give
                // "@x_XaX_y" and "@x_XbX_y".
                ts = Text.Replace.ReplaceAllChar(A, replace_in_query, "_X" + baseletter  + "X_");
                qs = qs + "@" + ts + ",";
                baseletter++;
                // Wraps after 'y', so 25 letters are used and the 26th column reuses 'a'.
                if (baseletter >= 'z') baseletter = 'a';
            }

            fs = Text.Edit.Lefttext(fs, fs.Length - 1);
            qs = Text.Edit.Lefttext(qs, qs.Length - 1);

            ts = "INSERT INTO " + TableName + " (" + fs + ") VALUES (" + qs + ")";
            // Kept for AddRow(DataRow, string[]). It must be built from the same column list
            // before rows are added.
            insert_query = ts;
        }

        /// <summary>
        /// Inserts a DataRow into the database table using the prepared insert query.
        /// </summary>
        /// <param name="Row">DataRow to be stored</param>
        /// <param name="Schema">Table-schema</param>
        public void AddRow(DataRow Row, SQLiteSchema Schema)
        {
            AddRow(Row, Schema.KeysArray);
        }

        /// <summary>
        /// Inserts a DataRow into the database table using the prepared insert query.
        /// </summary>
        /// <param name="Row">DataRow to be stored</param>
        /// <param name="ColumnNames">Fields of the DataRow to be stored. Other fields will be ignored</param>
        /// <returns>Number of affected rows, -1 on failure</returns>
        public int AddRow(DataRow Row, string[] ColumnNames)
        {
            // The shared command is set to the prepared insert, and parameters are added by name
            // on every call.
            connector.cmd.CommandText = insert_query;

            char baseletter = 'a';

            int f;
            string fs;

            object x;

            // ColumnNames must match the list given to CreateInsertQuery in content and order, or
            // the generated parameter names do not match the query.
            foreach (string A in ColumnNames)
            {
                x = Row[A];

                fs = Text.Replace.ReplaceAllChar(A, replace_in_query, "_X" + baseletter + "X_");
                connector.cmd.Parameters.AddWithValue("@" + fs, x);

                baseletter++;
                if (baseletter >= 'z') baseletter = 'a';

            }

            // Failures do not throw; the caller sees -1 instead.
            try
            {
                f = connector.cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                f = -1;
            }

            return f;
        }

        /// <summary>
        /// Adds a DataRow to connectors default DataTable.
        /// 
        /// This methode calls GetInsertCommand of SQLiteCommandBuilder class. This will create an Sql-Insertstatement
        /// whose entries correspond with the selectcommand's columns mapped to the connector's table.
        /// 
        /// GetInsertCommand() will be called for every row to be added, which is slow,
        /// so use this method when adding just a few rows. This method is not suitable if you want to store blob data.
        /// </summary>
        /// <param name="Row">DataRow to be stored</param>
        [Obsolete("Obsolet: nicht mehr verwenden!")]
        public Int64 AddRow(DataRow Row)
        {
            connector.da.InsertCommand = (SQLiteCommand)connector.cb.GetInsertCommand().Clone();
            connector.da.InsertCommand.Transaction = connector.trans;
            // The appended SELECT returns the new rowid, and FirstReturnedRecord writes it back
            // into Row. This is why Row[id_str] can be read after Update.
            connector.da.InsertCommand.CommandText = connector.da.InsertCommand.CommandText + ";" +
                "SELECT last_insert_rowid() AS [" + connector.id_str + "]";
            connector.da.InsertCommand.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;

            // Rows.Add throws if Row already belongs to another table, so pass a detached row such
            // as one from NewRow.
            ds.Tables[table_name].Rows.Add(Row);

            if (connector.AutoUpdate)
            {
                try
                {
                    connector.da.Update(ds, table_name);
                    ds.AcceptChanges();

                    return (Int64)Convert.ToInt64(Row[connector.id_str]);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            // With AutoUpdate off the row stays pending and 0 is returned. 0 also signals a failed
            // update.
            return 0;
        }

        /// <summary>
        /// Adds a new empty row to table TableName.
        /// </summary>
        /// <param name="TableName">Name of the table</param>
        /// <returns>RowId of the new row</returns>
        [Obsolete("Obsolet: nicht mehr verwenden!")]
        public Int64 AddRow(string TableName, out int new_row_idx, out DataRow new_row)
        {
            new_row_idx = 0;

            connector.da.InsertCommand = (SQLiteCommand)connector.cb.GetInsertCommand().Clone();

            // Fetch the rowId value right after execution of  the command
            connector.da.InsertCommand.CommandText = connector.da.InsertCommand.CommandText + ";" +
                "SELECT last_insert_rowid() AS [" + connector.id_str + "]";
            connector.da.InsertCommand.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;

            // Uses TableName, not table_name, so that table must exist in the loaded DataSet.
            new_row = ds.Tables[TableName].NewRow();
            ds.Tables[TableName].Rows.Add(new_row);

            if (connector.AutoUpdate)
            {
                try
                {
                    connector.da.Update(ds, TableName);
                    ds.AcceptChanges();

                    return (Int64)Convert.ToInt64(new_row[connector.id_str]);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Recreates table TableName and stores all rows of Data.
        /// </summary>
        /// <param name="TableName">Name of the table</param>
        /// <param name="Data">Data to be stored</param>
        public bool Store(string TableName, DataTable Data)
        {
            bool r = true;

            // Drop and create share one open/close of the connector. The insert query is built
            // afterwards from the same column list fa, so its parameter names match those AddRow
            // makes.
            connector.OpenActor();
            DropTable(TableName);

            int n, i;

            string[] fa = new string[Data.Columns.Count];
            Type[] ta = new Type[Data.Columns.Count];

            for (n = 0; n < Data.Columns.Count; n++)
            {
                fa[n] = Data.Columns[n].ColumnName;
                ta[n] = Data.Columns[n].DataType;
            }
            CreateTable(TableName, fa, ta);
            connector.CloseActor();

            CreateInsertQuery(TableName, fa);

            connector.OpenActor();
            i = 0;
            done = 0;
            // done and all count the progress; percent_done is not updated here.
            all = Data.Rows.Count;
            foreach (DataRow A in Data.Rows)
            {
                if (AddRow(A, fa) < 0) r = false;
                i++;
                // Reopens the connector every 1000 inserts. For example, 2500 rows reopen after
                // rows 1000 and 2000 and close after row 2500.
                if (i == 1000)
                {
                    connector.CloseActor();
                    connector.OpenActor();
                    i = 0;
                }
                done++;
            }
            connector.CloseActor();

            // False when any single insert failed (AddRow gives -1); the other rows are stored.
            return r;
        }

        [Obsolete("Obsolet: nicht mehr verwenden!")]
        public bool StoreUpdate(string TableName, DataTable Data)
        {
            percent_done = 0;

            DropTable(TableName);

            int n;
            string[] SqlTableColumns = new string[Data.Columns.Count];

            for (n = 0; n < Data.Columns.Count; n++)
            {
                SqlTableColumns[n] = Data.Columns[n].ColumnName;
            }

            // All columns become VARCHAR here, and the new table is empty, so Update only inserts.
            CreateTable(TableName, SqlTableColumns);

            return Update(TableName, Data);
        }

        /// <summary>
        /// Updates the SqLite-table of RowIds available in DataTable Data
        /// </summary>
        [Obsolete("Obsolet: nicht mehr verwenden!")]
        public bool Update(string TableName, DataTable Data)
        {
            bool R;
            int n, i;
            Int64 rk;

            // rowid's den Row's zugeordnet
            int rk_idx;

            DataRowCollection TableRows, DataRows;
            DataTable dt;

            DataRow TableRow, DataRow;
            DataTable new_rows;

            List<string> TableRowK = new List<string>();

            R = true;
            percent_done = 0;

            // Left set to true after the call. The obsolete AddRow only writes when it is on.
            connector.AutoUpdate = true;

            // Daten, die aus der Datenbank entfehrnt wurden
            // im Datatable löschen
            Load(TableName, true);
            // Loading with ForceRowId gives the table a rowid column. Data must also have one, or
            // the Columns lookup below throws.
            dt = ds.Tables[table_name];

            TableRows = dt.Rows;
            DataRows = Data.Rows;

            double total_rows, table_rows, data_rows;

            table_rows = TableRows.Count;
            data_rows = DataRows.Count;
            // Progress spans both passes. With 300 table rows and 700 data rows there are 1000
            // steps, so the first pass ends near 30 and the second runs from 30 toward 100.
            total_rows = data_rows + table_rows;

            i = 0;

            connector.OpenActor();

            rk_idx = Data.Columns["rowid"].Ordinal;
            // First pass: table rows whose rowid no longer occurs in Data are deleted, flushed in
            // batches of 1000.
            for (n = 0; n < TableRows.Count; n++)
            {
                TableRow = TableRows[n];
                DataRow = DotNet.GetRow(DataRows, rk_idx, TableRow["rowid"].ToString());
                if (DataRow == null)
                {
                    TableRow.Delete();

                    i++;
                    if (i == 1000)
                    {
                        Update();
                        connector.CloseActor();

                        connector.OpenActor();
                        // The flushed rows left the collection; step back over them.
                        n -= i;
                        i = 0;
                    }
                }

                percent_done = n * 100 / total_rows;
            }
            // The flush accepts the deletions, so the rowid list built below holds only rows still
            // present.
            Update();
            connector.CloseActor();

            // Aktualisieren der Datenbanktabelle hinsichtlich den Änderungen
            // in der DataTable Data
            rk_idx = dt.Columns["rowid"].Ordinal;
            for (n = 0; n < TableRows.Count; n++)
            {
                TableRow = TableRows[n];
                TableRowK.Add(TableRow[rk_idx].ToString());
            }

            i = 0;
            new_rows = new DataTable();
            connector.OpenActor();

            for (n = 0; n < Data.Rows.Count; n++)
            {
                DataRow = DataRows[n];

                // rowids are compared as strings; an unknown rowid means a new row.
                if (TableRowK.Contains(DataRow["rowid"].ToString()) == false)
                {
                    // neuer Datensatz
                    TableRow = dt.NewRow();

                    R = R && DotNet.UpdateRow(DataRow, TableRow);
                    rk = AddRow(TableRow);
                    // The id from the insert is written back so Data and the table stay matched by
                    // rowid.
                    DataRow["rowid"] = rk.ToString();
                }
                else
                {
                    // bestehende DataRow updaten
                    TableRow = DotNet.GetRow(TableRows, rk_idx, DataRow["rowid"].ToString());

                    R = R && DotNet.UpdateRow(DataRow, TableRow);
                }
                percent_done = (n + table_rows) * 100 / total_rows;

                i++;
                if (i == 1000)
                {
                    Update();
                    connector.CloseActor();

                    connector.OpenActor();
                    i = 0;
                }
            }
            Update();
            connector.CloseActor();

            return R;
        }
        #endregion
    }
}
