/*
 * Maps .NET objects to SQLite tables and back. Writes turn an object into a Row through NetToRow
 * and run an insert or update query that QueryCache builds per table and schema. Reads map reader
 * columns onto a schema-ordered Row, which RowToNet can turn into T. One command, adapter and
 * builder are shared by the Actor's writes, deletes and reads, and so is an optional transaction.
 * Flush commits that transaction and opens a new one, and Dispose commits it at the end, so writes
 * in between are batched. The count methods create their own commands and leave the shared one
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using lannevik.Transform;
using lannevik.Types;

namespace lannevik.Database
{
    using Text = lannevik.Types.Text;
    public class Actor : IDisposable
    {
        /// <summary>
        /// Shared by inserts, updates, deletes and GetReader. It carries the open transaction, so
        /// every statement run through it joins the current batch until Flush or Dispose commits
        /// it.
        /// </summary>
        public SQLiteCommand cmd;
        internal SQLiteDataAdapter da;

        internal SQLiteCommandBuilder cb;
        internal SQLiteConnector connector;
        /// <summary>
        /// True only when the path constructor created the connector. Dispose then disposes the
        /// connector; otherwise the caller keeps ownership.
        /// </summary>
        bool self_created_connector;

        /// <summary>
        /// Static and keyed by CLR type, so every Actor instance shares one schema per type.
        /// Entries are only ever added.
        /// </summary>
        internal static Dictionary<Type, ColumnsSchema> SchemaCache = new Dictionary<Type, ColumnsSchema>();

        protected ColumnsSchema GetSchema<T>()
        {
            return GetSchema(typeof(T));
        }
        /// <summary>
        /// Builds a ColumnsSchema the first time a type is asked for and returns that same instance
        /// afterwards.
        /// </summary>
        protected ColumnsSchema GetSchema(Type Type)
        {
            if (SchemaCache.ContainsKey(Type)) return SchemaCache[Type];
            ColumnsSchema s = new ColumnsSchema(Type);
            SchemaCache.Add(Type, s);
            return s;
        }

        #region SQLite_Init
        /// <summary>
        /// Opens the connector only when its connection is null. An exception from BeginTransaction
        /// is swallowed, so the actor then runs without a transaction and Flush and Dispose have
        /// nothing to commit.
        /// </summary>
        public Actor(SQLiteConnector Connector, bool Transaction)
        {
            connector = Connector;
            if (connector.connection == null) { connector.Open(); }

            cmd = new SQLiteCommand(connector.connection);
            try
            {
                if (Transaction) cmd.Transaction = connector.connection.BeginTransaction();
            }
            catch (Exception) { }

            da = new SQLiteDataAdapter(cmd);
            cb = new SQLiteCommandBuilder(da);
        }
        /// <summary>
        /// Creates and owns its connector. Here an exception from BeginTransaction is not caught
        /// and reaches the caller.
        /// </summary>
        public Actor(string DatabasePathFilename, bool Transaction)
        {
            connector = new SQLiteConnector(DatabasePathFilename);
            self_created_connector = true;
            connector.Open();
            cmd = new SQLiteCommand(connector.connection);
            if (Transaction) cmd.Transaction = connector.connection.BeginTransaction();

            da = new SQLiteDataAdapter(cmd);
            cb = new SQLiteCommandBuilder(da);
        }
        /// <summary>
        /// Commits any pending transaction before releasing the command objects. A failed commit is
        /// passed on to the caller once they are released, since the batched writes are lost.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (cmd.Transaction != null)
                {
                    cmd.Transaction.Commit();
                    cmd.Transaction.Dispose();
                }
            }
            finally
            {
                cb.Dispose();
                da.Dispose();
                cmd.Dispose();
                if (self_created_connector) connector.Dispose();
            }

        }
        /// <summary>
        /// Commits the writes made so far and starts a new transaction on the same connection, so
        /// later writes are still batched. Without a transaction it does nothing.
        /// </summary>
        public void Flush()
        {
            if (cmd.Transaction != null)
            {
                cmd.Transaction.Commit();
                cmd.Transaction.Dispose();
                cmd.Transaction = connector.connection.BeginTransaction();
            }
        }
        #endregion

        #region SQLite_Tables_&_BasicIO
        /// <summary>
        /// Each entry of Schema.SecondaryValues becomes one column: the name in single quotes, then
        /// its ColumnType. The method returns true only when ExecuteNonQuery reports 0 affected
        /// rows, and false on any exception.
        /// </summary>
        public bool CreateTable(string Tablename, ColumnsSchema Schema)
        {
            try
            {
                Text cl = new Text("CREATE TABLE ", Tablename, " (");
                foreach (KeyValuePair<string, ColumnData> columns in Schema.SecondaryValues)
                {
                    cl.Append(" '", columns.Value.Name, "' ", columns.Value.ColumnType, ",");
                }
                // Cuts the comma left after the last column. For example, "CREATE TABLE t ( 'A'
                // TEXT, 'B' INTEGER," becomes "... 'B' INTEGER)" once ')' is appended.
                cl.Length--;
                cl.Append(')');
                cmd.Parameters.Clear();
                cmd.CommandText = cl;
                if (cmd.ExecuteNonQuery() != 0) { return false; }
                return true;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// IF EXISTS means a missing table is not an error. The method returns false only when
        /// execution throws.
        /// </summary>
        public bool DropTable(string Tablename)
        {
            try
            {
                Text cl = new Text("DROP TABLE IF EXISTS ", Tablename);
                cmd.Parameters.Clear();
                cmd.CommandText = cl;
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// The schema comes from the cache, keyed by the item's runtime type rather than its
        /// declared type.
        /// </summary>
        public int AddRow(string Tablename, object Item)
        {
            Row Row;
            ColumnsSchema TypeSchema = GetSchema(Item.GetType());
            Row = NetToRow.ToRow(Item, TypeSchema);
            return AddRow(Tablename, Row, TypeSchema);
        }
        /// <summary>
        /// The insert query text comes from QueryCache, keyed by table name and schema.
        /// </summary>
        public int AddRow(string Tablename, object Item, ColumnsSchema Schema)
        {
            Row Row = NetToRow.ToRow(Item, Schema);
            return AddRow(Tablename, Row, Schema.Keys, QueryCache.GetQueryCacheItem(Tablename, Schema).querys["insert_query"]);
        }
        public int AddRow(string Tablename, Row Row, ColumnsSchema Schema)
        {
            return AddRow(Tablename, Row, Schema.Keys, QueryCache.GetQueryCacheItem(Tablename, Schema).querys["insert_query"]);
        }
        /// <summary>
        /// Binds values by position: Row[i] goes with ColumnNames[i], so the row must be laid out
        /// in the same order as the names. Returns the count from ExecuteNonQuery, or -1 when
        /// execution throws.
        /// </summary>
        public int AddRow(string Tablename, Row Row, List<string> ColumnNames, string InsertQuery)
        {
            char a;
            int i;
            Text par = new Text();
            // The lock keeps two threads of the same Actor from overwriting each other's command
            // text and parameters on the shared cmd in the middle of a call.
            lock(this)
            { 

            cmd.CommandText = InsertQuery;
            cmd.Parameters.Clear();
            a = 'a';
            for (i = 0; i < ColumnNames.Count; i++)
            {
                object o = Row[i];
                par.Clear();
                par.Append(ColumnNames[i]);
                // Each character of the name that appears in SQLiteConnector.replace_in_query
                // becomes "_X" + a + "X_", and "@" is then prepended. For example, the third
                // column gets letter 'c', so such a character becomes "_XcX_" in its parameter
                // name.
                par.ReplaceAllChar(true, "_X" + a + "X_", SQLiteConnector.replace_in_query);
                cmd.Parameters.AddWithValue((string)par.Prepend("@"), o);
                a++;
                // Letters run from 'a' to 'y'. Incrementing past 'y' reaches 'z', which resets to
                // 'a', so 'z' is never used and the 25th column wraps back to 'a'.
                if (a >= 'z') a = 'a';
            }
            try
            {
                i = cmd.ExecuteNonQuery();
            }
            catch (Exception) { i = -1; }
            return i;
            }
        }
        #endregion

        #region SQLite_Counters
        /// <summary>
        /// Uses its own command, so the shared cmd keeps its text and parameters. Unlike Count, an
        /// exception here reaches the caller.
        /// </summary>
        public int CountDocuments(string Tablename)
        {
            string query = "SELECT COUNT (*) FROM " + Tablename;
            SQLiteCommand cmd = new SQLiteCommand(connector.connection);
            cmd.CommandText = query;
            cmd.CommandType = CommandType.Text;
            return Convert.ToInt32(cmd.ExecuteScalar());
        }
        public int CountEqual(string Tablename, string ColumName, object Value)
        {
            return Count(Tablename, new QueryItem(ColumName, Value));
        }
        /// <summary>
        /// The WHERE text and its parameter values both come from QueryCache, for the same clauses.
        /// Any exception gives -1 instead of a count.
        /// </summary>
        public int Count(string Tablename, params QueryItem[] WhereClauses)
        {
            Text cl = new Text("SELECT COUNT(*) FROM ", Tablename, QueryCache.CreateWherePart(WhereClauses), ";");

            SQLiteCommand _cmd = new SQLiteCommand(connector.connection);
            _cmd.CommandText = cl;
            _cmd.CommandType = CommandType.Text;
            QueryCache.PrepareWherePart(_cmd, WhereClauses);

            try
            {
                return Convert.ToInt32(_cmd.ExecuteScalar());
            }
            catch (Exception) { return -1; }
        }
        #endregion

        #region SQLite_GetRows
        /// <summary>
        /// Runs on the shared cmd. The caller must close the returned reader, and should do so
        /// before the Actor runs another statement through that command.
        /// </summary>
        public SQLiteDataReader GetReader(string Tablename, params QueryItem[] WhereClauses)
        {
            Text cl = new Text("SELECT * FROM ", Tablename);
            cl.Append(QueryCache.CreateWherePart(WhereClauses));

            cmd.CommandText = cl;
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Clear();
            QueryCache.PrepareWherePart(cmd, WhereClauses);
            return cmd.ExecuteReader();
        }
        /// <summary>
        /// The table schema stands in for the type schema as well, so the index map is built
        /// against itself. The method returns an empty list when the connector gives no schema for
        /// the table. When Callback returns false, reading stops, but the row just read stays in
        /// the result.
        /// </summary>
        public List<Row> GetAll(Func<Row, bool> Callback, string Tablename, params QueryItem[] WhereClauses)
        {
            ColumnsSchema TableSchema = connector.GetTableSchema(Tablename);
            if (TableSchema == null) return new List<Row>();
            ColumnsSchema TypeSchema = TableSchema;
            // For each schema column, this holds an index into the reader's columns, or -1; a -1
            // leaves that cell of the Row unset.
            int[] additional = TypeSchema.GetIndexIndexMap(TableSchema);
            List<Row> Rows = new List<Row>();
            Row Row;
            int y;
            bool run = true;

            object o;
            using (var sqlite_reader = GetReader(Tablename, WhereClauses))
                try
                {
                    while (run && sqlite_reader.Read())
                    {
                        Row = new Row(TypeSchema);
                        for (y = 0; y < TypeSchema.Count; y++)
                            if (additional[y] != -1)
                            {
                                o = (sqlite_reader[additional[y]]);
                                Row[y] = sqlite_reader[y];
                            }

                        Rows.Add(Row);

                        if (Callback != null) run = Callback(Row);
                    }
                }
                finally { sqlite_reader.Close(); }

            return Rows;
        }
        /// <summary>
        /// Fields come from the cached schema of T, are placed into a Row through the index map,
        /// and each Row becomes a T through RowToNet.Get&lt;T&gt;. Callback can stop the reading
        /// early, as in the Row overload.
        /// </summary>
        public List<T> GetAll<T>(Func<T, bool> Callback, string Tablename, params QueryItem[] WhereClauses)
        {
            List<T> Items = new List<T>();
            int y;
            bool run = true;
            Row Row;
            T Item;

            ColumnsSchema TypeSchema = GetSchema<T>();
            ColumnsSchema TableSchema = connector.GetTableSchema(Tablename);
            if (TableSchema == null) return Items;

            int[] additional = TypeSchema.GetIndexIndexMap(TableSchema);
            Item = default(T);

            object o;
            using (var sqlite_reader = GetReader(Tablename, WhereClauses))
                try
                {
                    while (run && sqlite_reader.Read())
                    {
                        Row = new Row(TypeSchema);
                        for (y = 0; y < TypeSchema.Count; y++)
                            if (additional[y] != -1)
                            {
                                o = (sqlite_reader[additional[y]]);
                                // Cell y takes reader column additional[y]. For example, with
                                // additional = {2, -1}, Row[0] gets reader column 2 and Row[1]
                                // stays unset.
                                Row[y] = o;
                            }

                        Item = RowToNet.Get<T>(Row);
                        Items.Add(Item);
                        if (Callback != null) run = Callback(Item);
                    }
                }
                finally { sqlite_reader.Close(); }

            return Items;
        }
        /// <summary>
        /// GetOneCallback always returns false, so GetAll stops after the first matching row. When
        /// nothing matches, the result is default(T).
        /// </summary>
        public T GetOne<T>(string Tablename, params QueryItem[] WhereClauses)
        {
            List<T> Items = GetAll<T>(GetOneCallback, Tablename, WhereClauses);
            if (Items.Count == 0)
                return default(T);

            return Items[0];
        }

        /*necessary to enable "C#-type"-calling of GetOne*/
        private bool GetOneCallback<T>(T Item) { return false; }
        #endregion

        #region Export
        
        /// <summary>
        /// Converts the list to a List&lt;object&gt; and passes typeof(T) on, so an empty list
        /// still has a type to build its schema from.
        /// </summary>
        public void SQLiteDumpData<T>(Text Tablename, List<T> Data, bool ExportProperties)
        {
            SQLiteDumpData(Tablename, typeof(T), ListTo.ToTypedList<T, object>(Data), ExportProperties);
        }

        /// <summary>
        /// With a null Type, the type is taken from the first element, and an empty list returns
        /// without touching the database. The schema is built fresh instead of taken from the
        /// cache, because AddProperties changes it. The table is created if missing, and the Flush
        /// after the loop commits the whole batch.
        /// </summary>
        public void SQLiteDumpData(Text Tablename, Type Type, List<object> Data, bool ExportProperties)
        {

            if (Type == null)
            {
                if (Data.Count == 0) return;
                Type = Data[0].GetType();
            }

            ColumnsSchema TypeSchema = new ColumnsSchema(Type);
            if(ExportProperties) TypeSchema.AddProperties();

            if (!connector.TableExists(Tablename)) CreateTable(Tablename, TypeSchema);

            Row row;
            foreach (object item in Data)
            {
                row = TypeSchema.AsRow;
                // Fills the schema's row in place from the item before the positional insert.
                NetToRow.FillRow(item, row, TypeSchema, new Text(), true);
                AddRow(Tablename, row, TypeSchema.Keys, QueryCache.GetQueryCacheItem(Tablename, TypeSchema).querys["insert_query"]);
            }
            Flush();

        }

        /// <summary>
        /// With a null Type and null Data, the method returns without writing anything. Otherwise
        /// the single object is inserted and the batch is committed through Flush.
        /// </summary>
        public void SQLiteDumpData(Text Tablename, Type Type, object Data, bool ExportProperties)
        {

            if (Type == null)
            {
                if (Data == null) return;
                Type = Data.GetType();
            }

            ColumnsSchema TypeSchema = new ColumnsSchema(Type);
            if (ExportProperties) TypeSchema.AddProperties();

            if (!connector.TableExists(Tablename)) CreateTable(Tablename, TypeSchema);

            AddRow(Tablename, Data, TypeSchema);
            Flush();

        }
        #endregion

        #region SQLI_Update
        /// <summary>
        /// An empty clause array is passed on to Remove as the WHERE part.
        /// </summary>
        public bool ClearTable(string Tablename)
        {
            return Remove(Tablename, new QueryItem[0]);
        }
        public bool Remove(string Tablename, string UID)
        {
            return Remove(Tablename, new QueryItem("UID", UID));
        }
        /// <summary>
        /// Returns true unless ExecuteNonQuery returns -1 or throws, so deleting zero rows still
        /// counts as success.
        /// </summary>
        public bool Remove(string Tablename, params QueryItem[] WhereClauses)
        {
            Text cl = new Text("DELETE FROM ", Tablename);
            cl.Append(QueryCache.CreateWherePart(WhereClauses));

            cmd.CommandText = cl;
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Clear();
            QueryCache.PrepareWherePart(cmd, WhereClauses);

            try
            {
                return -1 == cmd.ExecuteNonQuery() ? false : true; ;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// Matches the row on the "UID" column, using the item's runtime-type schema.
        /// </summary>
        public bool UpdateRow(string Tablename, object Item, string UID)
        {
            QueryItem[] where = { new QueryItem("UID", UID) };
            return UpdateRow(Tablename, Item, where);
        }
        public bool UpdateRow(string Tablename, object Item, ColumnsSchema Schema, string UID)
        {
            QueryItem[] where = { new QueryItem("UID", UID) };
            return UpdateRow(Tablename, Item, Schema, where);
        }
        public bool UpdateRow(string Tablename, object Item, ColumnsSchema TableSchema, params QueryItem[] WhereClauses)
        {
            Row Row = NetToRow.ToRow(Item, TableSchema);
            return UpdateRow(Tablename, Row, TableSchema, WhereClauses);
        }
        public bool UpdateRow(string Tablename, object Item, params QueryItem[] WhereClauses)
        {
            Row row;
            ColumnsSchema TypeSchema = GetSchema(Item.GetType());
            row = NetToRow.ToRow(Item, TypeSchema);
            return UpdateRow(Tablename, row, TypeSchema, WhereClauses);
        }
        /// <summary>
        /// Works as an upsert. When Count finds no matching row, the Row is inserted instead.
        /// Otherwise an update query is cached under a name built from the WHERE column names; for
        /// example, clauses on UID and Name give "update_query_UIDName". When Count fails it
        /// returns -1, which is not 0, so the update path is taken.
        /// </summary>
        public bool UpdateRow(string Tablename, Row Row, ColumnsSchema TypeSchema, params QueryItem[] WhereClauses)
        {
            if (Count(Tablename, WhereClauses) == 0)
            {
                return -1 == AddRow(Tablename, Row, TypeSchema) ? false : true;
            }

            QueryCacheItem cachedquery;
            Text queryname = new Text();
            foreach (QueryItem qi in WhereClauses) queryname.Append(qi.ColumnName);
            queryname.Prepend("update_query_");

            cachedquery = QueryCache.GetQueryCacheItem(Tablename, TypeSchema, queryname, WhereClauses);
            return UpdateRow(Tablename, Row, TypeSchema.Keys, cachedquery.querys[queryname], WhereClauses);
        }
        /// <summary>
        /// Binds values by column name through Row[ColumnName] instead of by position. Returns
        /// false only on -1 or an exception; updating zero rows still returns true.
        /// </summary>
        public bool UpdateRow(string Tablename, Row Row, List<string> ColumnNames, string UpdateQuery, params QueryItem[] WhereClauses)
        {
            Text cl = new Text();
            char a;
            int i;
            Text par = new Text();
            lock(this)
            { 
            cmd.CommandText = UpdateQuery;
            cmd.Parameters.Clear();
            a = 'a';
            object o;
            foreach (string ColumnName in ColumnNames)
            {
                o = Row[ColumnName];
                par.Clear();
                par.Append(ColumnName);
                // The letter substitution is applied only when the name contains one of the
                // replace_in_query characters, but the letter still advances for every column.
                if (par.ContainsOneChar(true, SQLiteConnector.replace_in_query))
                    par.ReplaceAllChar(true, "_X" + a + "X_", SQLiteConnector.replace_in_query);
                par.Prepend("@");
                cmd.Parameters.AddWithValue((string)par, o);
                a++;
                // Cycles 'a' to 'y' just as in AddRow, so the letter given to a column matches in
                // both methods.
                if (a >= 'z') a = 'a';
            }

            // The where parameters are added after the column parameters.
            QueryCache.PrepareWherePart(cmd, WhereClauses);
            try
            {
                i = cmd.ExecuteNonQuery();
            }
            catch (Exception) { i = -1; }
            return i == -1 ? false : true;
            }
        }
        #endregion
    }
}
