/*
 * Owns one System.Data.SQLite connection to a database file and wraps common operations on it:
 * creating, dropping, listing and checking tables, creating indexes, running raw statements,
 * compacting, and backing up or restoring with a progress dialog. The file path is set through
 * ConnectionString, normally in the constructor. Open must run before use, and Close disposes the
 * connection. Table schemas read from the database are cached per connector by table name. An
 * older adapter API keeps one shared command and one transaction, driven by OpenActor, FlushActor
 * and CloseActor in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using lannevik.Universal;
using lannevik.Transform;
using lannevik.Actuator;
using System.Windows;
using lannevik.Generics;
using lannevik.IO;
using lannevik.Framework;
using lannevik.Threads;
using lannevik.Types;
using System.Windows.Forms;

using ColumnsSchema = lannevik.Database.ColumnsSchema;

namespace lannevik.Database
{
  using Text = lannevik.Types.Text;
  public class SQLiteConnector : IDisposable
  {
    internal static readonly char[] replace_in_query = ".<>-+*/'\"öäüÖÄÜ&$§!%()[]{}=?\\".ToCharArray();
    Dialog.Logging log = null;

    private string connection_str;
    private string db_path_filename;

    internal SQLiteConnection
           connection;
    private bool read_only;
    private bool disposed;

    // Older API (SQLiteData, SQLiteExport, SQLiteCompact): one shared command, adapter and
    // command builder; OpenActor begins a transaction, FlushActor commits it and begins the next,
    // CloseActor commits it. The command keeps its text between actors, so an adapter update
    // after a Fill still finds the select it was filled with.
    public SQLiteCommand cmd;
    public SQLiteDataAdapter da;
    public SQLiteCommandBuilder cb;
    public SQLiteTransaction trans;
    /// <summary>
    /// Name of the row-id column selected by SQLiteData.Load with ForceRowId.
    /// </summary>
    public string id_str = "rowid";
    /// <summary>
    /// When set, SQLiteData writes each row change through the adapter at once.
    /// </summary>
    public bool AutoUpdate;

    public void OpenActor()
    {
      if (connection == null) { Open(); }
      if (cmd == null)
      {
        cmd = new SQLiteCommand(connection);
        da = new SQLiteDataAdapter(cmd);
        cb = new SQLiteCommandBuilder(da);
      }
      // Open builds a new connection object each time, so the command created earlier is pointed
      // at the current one.
      cmd.Connection = connection;
      // Parameters are added by name on every row; clearing them here keeps the list short.
      cmd.Parameters.Clear();
      trans = connection.BeginTransaction();
      cmd.Transaction = trans;
    }//fun

    /// <summary>
    /// Needs a prior OpenActor, since trans must exist. Commits the rows so far and starts a new
    /// transaction, so later work is committed separately.
    /// </summary>
    public void FlushActor()
    {
      trans.Commit();
      cmd.Parameters.Clear();
      trans = connection.BeginTransaction();
      cmd.Transaction = trans;
    }//fun

    /// <summary>
    /// After this, trans is null, and FlushActor or CloseActor fail until OpenActor runs again.
    /// </summary>
    public void CloseActor()
    {
      trans.Commit();
      trans.Dispose();
      trans = null;
    }//fun

    /// <summary>
    /// True when the table exists and has the columns of Data by name (and by type when
    /// ForcedTypeCompare is set).
    /// </summary>
    public bool CompareSchema(string Tablename, DataTable Data, bool ForcedTypeCompare)
    {
      ColumnsSchema table_schema = GetTableSchema(Tablename);
      if (table_schema == null)
      {
        return (false);
      }
      return (DotNet.CompareTableStructure(table_schema.AsTable, Data, ForcedTypeCompare));
    }//fun

    /// <summary>
    /// SQLite's VACUUM rebuilds the file to drop free pages. It fails inside an open transaction,
    /// for example between OpenActor and CloseActor, and any failure comes back as ERROR.
    /// </summary>
    public CommonStatus CompactDatabase()
    {
      using(var cmd =  new System.Data.SQLite.SQLiteCommand(connection))
      {
        try
        {
          cmd.CommandText = "vacuum;";
          cmd.ExecuteNonQuery();
          return( CommonStatus.OK); 
        }
        catch(Exception)
        {
          return( CommonStatus.ERROR); 
        }
      }//using
    }//fun

    /// <summary>
    /// No method here removes entries, so a table dropped and recreated with other columns still
    /// reports the first schema read for its name.
    /// </summary>
    private Dictionary<string, ColumnsSchema> schema_cache = new Dictionary<string, ColumnsSchema>();

    public ColumnsSchema GetTableSchema(string Tablename)
    {
      if (schema_cache.ContainsKey(Tablename))
      {
        return (schema_cache[Tablename]);
      }

      ColumnsSchema          schema = new ColumnsSchema("Table:" + Tablename);
      // GetSchema restrictions for "Columns" are catalog, schema, table and column; only the table
      // slot is set, so all of that table's columns are returned.
      string[] constraints = new string[4];
      constraints[2] = Tablename;

      string query = "SELECT name FROM sqlite_master WHERE type = 'table'";
      DataTable cols;
      using (DataSet set = new DataSet("Columns"))
      {
        using (var adapter = new SQLiteDataAdapter(query, connection))
        {
          cols = connection.GetSchema("Columns", constraints);
        } //using adapter
      } //using set
      // A missing table gives no column rows. The null result is not cached, so a later call reads
      // again once the table exists.
      if (cols.Rows.Count == 0)
      {
        return( null); 
      }
      for (int i = 0; i < cols.Rows.Count; i++)
      {
        DataRow row = cols.Rows[i];
        // Each column's index is its position in the schema rows, and its type is the declared
        // type text.
        schema.Add(row["COLUMN_NAME"].ToString(), new ColumnData(i, row["COLUMN_NAME"].ToString(), (string)row["DATA_TYPE"]));
      }
      Generics.Dictionary.AddIfNotExists(schema_cache, Tablename, schema);
      return( schema); 
    }

    /// <summary>
    /// Any mismatch yields NOT_OK: missing table, different column count, a name not found, a
    /// different type, or a different position. For example, table (A TEXT at 0, B INTEGER at 1)
    /// against schema (B INTEGER at 0, A TEXT at 1) matches on names and types but fails on
    /// positions. Equal counts plus every table name being found means both sides hold the same
    /// names.
    /// </summary>
    public CommonStatus CompareSchema(string Tablename, ColumnsSchema ColumnSchema)
    {
      // GetTableSchema returns null for a missing table, which does not match any schema.
      ColumnsSchema table_schema      = GetTableSchema(Tablename);
      if (table_schema == null)
      {
        return( CommonStatus.NOT_OK); 
      }
      if (table_schema.Count != ColumnSchema.Count)
      {
        return( CommonStatus.NOT_OK); 
      }

      CommonStatus status             = CommonStatus.OK;

      ColumnData col;
      foreach (var table_schema_item in table_schema.Values)
      {
        if (!ColumnSchema.Keys.Contains(table_schema_item.Name))
        {
          return( CommonStatus.NOT_OK); 
        }
        col = ColumnSchema[table_schema_item.Name];
        if (table_schema_item.ColumnType != col.ColumnType)
        {
          return( CommonStatus.NOT_OK); 
        }
        if (table_schema_item.Index != col.Index)
        {
          status = CommonStatus.NOT_OK;
        }
      } //for i
      return( status); 
    }

    /// <summary>
    /// Same rules as the table-name overload, but both schemas are given, so TableSchema must not
    /// be null.
    /// </summary>
    public CommonStatus CompareSchema(ColumnsSchema TableSchema, ColumnsSchema ColumnSchema)
    {
      if (TableSchema.Count != ColumnSchema.Count)
      {
        return( CommonStatus.NOT_OK); 
      }

      CommonStatus status = CommonStatus.OK;

      ColumnData col;
      foreach (var table_schema_item in TableSchema.Values)
      {
        if (!ColumnSchema.Keys.Contains(table_schema_item.Name))
        {
          return( CommonStatus.NOT_OK); 
        }
        col = ColumnSchema[table_schema_item.Name];
        if (table_schema_item.ColumnType != col.ColumnType)
        {
          return( CommonStatus.NOT_OK); 
        }
        if (table_schema_item.Index != col.Index)
        {
          status = CommonStatus.NOT_OK;
        }
      } //for i
      return( status); 
    }

    public SQLiteConnector(string PathFilename) : this(PathFilename, false)
    {
    }

    /// <summary>
    /// The file is given afterwards through ConnectionString.
    /// </summary>
    public SQLiteConnector(bool ReadOnly)
    {
      read_only = ReadOnly;
      // QueryCache is static, so creating any connector drops the cached queries that DataTie.Add
      // reads its insert statement from.
      QueryCache.ClearCache();
    }

    public SQLiteConnector(string PathFilename, bool ReadOnly)
    {
      read_only = ReadOnly;
      ConnectionString = PathFilename;
      QueryCache.ClearCache();
    }

    public void Dispose()
    {
      if (!disposed)
      {
        disposed = true;

        if (connection != null)
        {
          connection.Close();
          connection.Dispose();
          connection = null;
          // Collecting and waiting for finalizers lets undisposed commands and adapters, such as
          // those built in Exec and TableExists, be finalized before Dispose returns.
          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
      }
    }

    public string ConnectionString
    {
      // The value is a file path, not a full connection string. synchronous=0 turns off SQLite's
      // sync-to-disk waits, and temp_store=2 keeps temporary data in memory.
      set
      {
        db_path_filename = value;
        connection_str = "Data Source=" + value + ";Version=3;synchronous=0;temp_store=2;";
        // In read-only mode, any earlier copy is deleted and the file is copied into the documents
        // path under the same name. The connection then opens that copy, without the two settings
        // above, and writes land in the copy. db_path_filename still holds the original path.
        if (read_only)
        {
          PathFile pf = new PathFile(value, DirectoryItemTypes.File);
          pf.Path = SpecialPathes.DocumentsLannevikAppNamePath;
          File.Delete(pf.PathFilename);
          File.Copy(value, pf.PathFilename);
          connection_str = "Data Source=" + pf.PathFilename + ";Version=3;";
        }
      }//set
      get { return( connection_str); }
    }//prop

    /// <summary>
    /// Every column is VARCHAR. Example: ("T", "A", "B") builds " ( A VARCHAR, B VARCHAR," and
    /// drops the last character, giving "CREATE TABLE T ( A VARCHAR, B VARCHAR)". Any failure,
    /// including an existing table, returns false.
    /// </summary>
    public bool CreateTable(string TableName, params string[] ColumnNames)
    {
      try
      {
        string table = " (";
        foreach (string str in ColumnNames)
        {
          table += " " + str + " VARCHAR,";
        }
        table = table.Subtext(0, table.Length - 1);
        table += ")";
        Exec("CREATE TABLE " + TableName + table);
        return (true);
      }
      catch (Exception)
      {
        return (false);
      }
    }//fun

    /// <summary>
    /// Column names are wrapped in single quotes, and each type is the schema's ColumnType text.
    /// Shortening Length removes the trailing comma before the closing parenthesis.
    /// </summary>
    public bool CreateTable(string Tablename, ColumnsSchema Schema)
    {
      try
      {
        Text text = new Text();
        text.Append("CREATE TABLE ", Tablename, " (");
        foreach (var item in Schema.SecondaryValues)
        {
          text.Append(" '", item.Key, "' ", item.Value.ColumnType, ",");
        }
        text.Length--;
        text.Append(')');
        Exec((string)text);
        return (true);
      }
      catch (Exception)
      {
        return (false);
      }
    }//fun

    /// <summary>
    /// IF EXISTS makes a missing table a no-op. The schema cache entry for the name is kept.
    /// </summary>
    public void DropTable(string Tablename)
    {
      Exec("DROP TABLE IF EXISTS " + Tablename);
    }

    public List<TableInfo> ListTables()
    {
      //--> just to show what is in the database...
      string query = "SELECT name FROM sqlite_master WHERE type = 'table'";
      var table_names = new List<TableInfo>();
      using (DataSet set = new DataSet("TableNames"))
      {
        using (var adapter = new SQLiteDataAdapter(query, connection))
        {
          adapter.Fill(set);
          if (set.Tables.Count == 0)
          {
            return (table_names); //No table exist in DB
          }
          if (set.Tables[0].Rows.Count == 0)
          {
            return (table_names); //No rows inside first table...
          }
          foreach (DataRow row in set.Tables[0].Rows)
          {
            table_names.Add(new TableInfo(row["name"].ToString()));
          }
        } //adapter
      } //using set //<--- END

      return (table_names); //All Rows in DB  
    }//fun

    /// <summary>
    /// Both SQL "=" and the final string check compare exactly, so a name differing only in letter
    /// case gives false.
    /// </summary>
    public bool TableExists(string Tablename)
    {
      var set = new DataSet("TableNames");
      var command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name = @name", connection);
      command.Parameters.AddWithValue("@name", Tablename);
      var adapter = new SQLiteDataAdapter(command);
      adapter.Fill(set);

      if (set.Tables.Count == 0)
      {
        return (false); //No table exist in DB
      }
      if (set.Tables[0].Rows.Count == 0)
      {
        return (false); //No rows inside first table...
      }

      if (set.Tables[0].Rows[0]["name"].ToString()  ==  Tablename)
      {
        return( true);
      }
      return (false);
    }//fun

    public bool CreateIndex(string Tablename, string Columnname)
    {
      try
      {
        // Index names are shared across a whole SQLite database, so this name depends only on the
        // column. Indexing a same-named column in a second table finds the first index, creates
        // nothing, and still returns true.
        string query = "CREATE INDEX IF NOT EXISTS " + Columnname + "_Index ON " + Tablename + " (" + Columnname + ")";
        Exec(query);
        return (true);
      }
      catch (Exception)
      {
        return (false);
      }
    }//fun

    /// <summary>
    /// Returns the count of rows changed. Exceptions reach the caller, and the wrapping methods
    /// turn them into false.
    /// </summary>
    public int Exec(string Cmd)
    {
      SQLiteCommand command = new SQLiteCommand(connection);
      command.CommandText = Cmd;
      return(command.ExecuteNonQuery());
    }//func

    /// <summary>
    /// Opening creates the file if it is missing, and Close disposes the connection straight after.
    /// Only the result of Open decides the return value.
    /// </summary>
    public bool CreateDatabase()
    {
      try
      {
        bool opened = Open();
        Close();
        if (!opened)
        {
          return (false);
        }
      }
      catch (Exception)
      {
        return (false);
      }
      return (true);
    }//func

    public bool Open()
    {
      // A new connection object is made on each call. On failure it stays in the field unopened
      // and false is returned.
      connection = new SQLiteConnection();
      disposed = false;
      connection.ConnectionString = connection_str;
      try
      {
        connection.Open();
      }
      catch (Exception)
      {
        return (false);
      }
      return (true);
    }//func

    public void Close()
    {
      // Closing disposes; Open resets disposed, so a reopened connection is closed again by a later
      // Close or Dispose.
      Dispose();
    }//func

    #region backup/restore

    /// <summary>
    /// Shows a log dialog, then copies the open database's main schema into the target file using
    /// SQLite's online backup. One page is copied per step, and the callback updates progress after
    /// each step. The finally block switches the dialog to a single OK button.
    /// </summary>
    public Result BackupToSqlite(System.Windows.Forms.Form Form, Text TargetPathFilename)
    {
      log = Dialog.Logging.Create();
      log.ClickedOk += OkCallback;
      log.OkCancelStyle = OkClickStyles.OkCancel;
      log.DetailsEnabled = OkClickStyles.None;
      log.TranslationPrefix = (Text)"SQLiteBackup";
      log.ShowDialog(Form);

      SQLiteConnection
           dest;

      try
      {
        log.LogStatus((Text)"Init");
        log.Log((Text)"PathFilename", TargetPathFilename);
        dest = new SQLiteConnection("Data Source=" + TargetPathFilename + ";Version=3;");

        log.LogStatus((Text)"Opening");
        dest.Open();

        log.LogStatus((Text)"Copying");
        connection.BackupDatabase(dest, "main", "main", 1, SQLiteBackupCallback, 0);
        dest.Close();
        log.Progress(100.0);
        log.LogStatus((Text)"Done");
        return (new Result(true));
      }
      catch (Exception)
      {
        log.LogStatus((Text)"Failure");
        return (new Result(false));
      }
      finally
      {
        log.OkCancelStyle = OkClickStyles.Ok;
        log.DetailsEnabled = OkClickStyles.Ok;
        Locking.JoinNull(ref log);
      }
    }//fun

    private void OkCallback(object sender, Dialog.Logging Log)
    {
      log.Close();
      log = null;
    }

    /// <summary>
    /// Progress is done pages out of total. For example, 100 total with 40 remaining reports 60 of
    /// 100. Returning true lets the backup go on.
    /// </summary>
    private bool SQLiteBackupCallback(SQLiteConnection source, string sourceName, SQLiteConnection destination, string destinationName,
    int pages, int remainingPages, int totalPages, bool retry)
    {
      log.Progress(totalPages - remainingPages, totalPages);
      return (true);
    }


    /// <summary>
    /// Runs the backup the other way: the named file is the source, and its main schema overwrites
    /// the contents of this connector's open database.
    /// </summary>
    public Result RestoreFromSqlite(System.Windows.Forms.Form Form, Text TargetPathFilename)
    {
      log = Dialog.Logging.Create();
      log.ClickedOk += OkCallback;
      log.OkCancelStyle = OkClickStyles.OkCancel;
      log.DetailsEnabled = OkClickStyles.None;
      log.TranslationPrefix = (Text)"SQLiteBackup";
      log.ShowDialog(Form);

      SQLiteConnection
           source;

      try
      {
        log.LogStatus((Text)"Init");
        log.Log((Text)"PathFilename", TargetPathFilename);
        source = new SQLiteConnection("Data Source=" + TargetPathFilename + ";Version=3;");


        log.LogStatus((Text)"Opening");
        source.Open();

        log.LogStatus((Text)"Copying");
        source.BackupDatabase(connection, "main", "main", 1, SQLiteBackupCallback, 0);
        source.Close();
        log.Progress(100.0);
        log.LogStatus((Text)"Done");
        return (new Result(true));
      }
      catch (Exception)
      {
        log.Status((Text)"Failure");
        return (new Result(false));
      }
      finally
      {
        log.OkCancelStyle = OkClickStyles.Ok;
        log.DetailsEnabled = OkClickStyles.Ok;
        Locking.JoinNull(ref log);
      }
    }//fun
    #endregion
  }//class

  public class TableInfo
  {
    public string Tablename;

    public TableInfo(string Tablename)
    {
      this.Tablename = Tablename;
    }
  }
}
