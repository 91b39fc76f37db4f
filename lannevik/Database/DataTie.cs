/*
 * Binds a .NET type T to one SQLite table and funnels every read and write through an Actor built
 * on a shared SQLiteConnector. The constructor derives T's column schema once per type, keeps it
 * in Actor.SchemaCache, and creates the table if it is missing. Reads pass QueryItem filters
 * straight to the actor. Each write runs under a lock on the instance and raises FlushCounter in a
 * finally block. Once the counter reaches FlushOn, the setter calls Flush.
 */
using System;
using System.Collections.Generic;
using lannevik.Threads;
using lannevik.Framework;
using lannevik.Transform;
using lannevik.IO;
using lannevik.Generics;
using System.Linq.Expressions;
using lannevik.Universal;
using System.ComponentModel;

namespace lannevik.Database
{
  /// <summary>
  /// Gives every DataTie&lt;T&gt; a common non-generic base type; it holds no state.
  /// </summary>
  public class DataTie
  {
    public DataTie()
    {
    }//ctor
  }//class

  public class DataTie<T> : DataTie, IDisposable
  {
    protected SQLiteConnector connector;
    protected Actor actor;
    protected string table_name;
    protected ColumnsSchema type_schema;
    protected int percent_counter_done;
    protected int all;
    protected double percent_done;
    private int flush_counter;
    private bool disposed;
    protected static char[] replace_in_query = ".<>-+*/'\"öäüÖÄÜ&$§!%()[]{}=?\\".ToCharArray();
    
    /// <summary>
    /// Write count at which FlushCounter starts calling Flush.
    /// </summary>
    [DefaultValue(10000)]
    public int FlushOn { get; set; } = 10000;

    public DataTie(SQLiteConnector Connector, string Tablename) : this( Connector,Tablename, true)
    {
   
     }//ctor
  
    /// <summary>
    /// EnableTransaction is passed to the Actor unchanged; the connector is borrowed, and Dispose
    /// does not release it.
    /// </summary>
    public DataTie(SQLiteConnector Connector, string Tablename, bool EnableTransaction) : base()
    {
      connector = Connector;
      table_name = Tablename;

      actor = new Actor(connector, EnableTransaction);

      // The schema is derived from T only the first time; later instances for the same T, on any
      // table, reuse the cached one.
      if (Actor.SchemaCache.ContainsKey(typeof(T)))
      {
        type_schema = Actor.SchemaCache[typeof(T)];
      }
      else
      {
        type_schema = new ColumnsSchema(typeof(T));
        Actor.SchemaCache.Add(typeof(T), type_schema);

      }
      // A type with no columns gets no table: the constructor stops before checking for or
      // creating one.
      if (type_schema.Count == 0)
      {
        return;
      }
	  // Creation happens only when the table is missing. An existing table is used as it is, even
	  // if its columns differ from T's schema.
	  if(!TableExists)
	  { 
		  CreateTable();
		  Flush();
	  }
	 }//ctor
    
     /// <summary>
     /// The flag makes repeated calls harmless. Only the actor is disposed; the connector stays
     /// open for its owner.
     /// </summary>
     public void Dispose()
     {
      if(disposed)
      {
        return;
      }
      disposed=true;
      actor.Dispose();
     }//fun

    public void Flush()
    {
      actor.Flush();
    }//fun

    public double PercentDone()
    {
      return (percent_done);
    }

    public bool CreateTable()
    {
      return (actor.CreateTable(table_name, type_schema));
    }

    public bool DropTable()
    {
      return (actor.DropTable(table_name));
    }//fun

    public int CountDocuments()
    {
      return (actor.CountDocuments(table_name));
    }//fun

    public int CountEqual(string ColumName, object Value)
    {
      return (Count(new QueryItem(ColumName, Value, QueryCompareType.EQUAL)));
    }

    public int Count(params QueryItem[] WhereClauses)
    {
      return (actor.Count(table_name, WhereClauses));
    }

    public bool TableExists
    {
      get { return (connector.TableExists(table_name)); }
    }


    public ColumnsSchema
           RowSchema
    {
      // Replaces the cached schema for T as well. DataTie<T> objects built after this take the new
      // one, while existing objects keep the schema they already hold.
      set
      {
        type_schema = value;
        if (Actor.SchemaCache.ContainsKey(typeof(T))) Actor.SchemaCache.Remove(typeof(T));
        Actor.SchemaCache.Add(typeof(T), type_schema);
      }
      get { return (type_schema); }
    }//prop

    public ColumnsSchema
           TableSchema
    {
      // Reads the stored table's columns through the connector. The connector returns null for a
      // missing table and keeps the first result per table name.
      get { return (actor.connector.GetTableSchema(table_name)); }
    }//prop

    public SQLiteConnector
           Connector
    {
      get { return (connector); }
    }//prop

    [DefaultValue(0)]
    protected int FlushCounter
    {
      // No method of DataTie resets the counter, so once it reaches FlushOn every further write
      // calls Flush again.
      set
      {
        flush_counter = value;
        if (flush_counter < FlushOn)
        {
          return; //<--- nix passiert
        }
        Flush();
      } //set
      get
      {
        return (flush_counter);
      }//get
    }//prop

    public T GetOne(string UID)
    {
      return (actor.GetOne<T>(table_name, new QueryItem("UID", UID, QueryCompareType.EQUAL)));
    }

    public T GetOne(string ColumnName, object Value)
    {
      return (actor.GetOne<T>(table_name, new QueryItem(ColumnName, Value, QueryCompareType.EQUAL)));
    }

    public T GetOne(params QueryItem[] WhereClauses)
    {
      return (actor.GetOne<T>(table_name, WhereClauses));
    }

    public VT GetOne<VT>(params QueryItem[] WhereClauses)
    {
      return (actor.GetOne<VT>(table_name, WhereClauses));
    }

    public List<Row> GetAllRows(Func<Row, bool> Callback, params QueryItem[] WhereClauses)
    {
      return (actor.GetAll(Callback, table_name, WhereClauses));
    }

    /// <summary>
    /// Null callback and null filters ask the actor for every row.
    /// </summary>
    public List<T> GetAll()
    {
      return (actor.GetAll<T>(null, table_name, null));
    }

    public List<T> GetAll(Func<T, bool> Callback, params QueryItem[] WhereClauses)
    {
      return (actor.GetAll(Callback, table_name, WhereClauses));
    }

    public int ColumnCount
    {
      get
      {
        // Returns 0 if reading Count throws, for example after RowSchema was set to null.
        try
        {
          return (type_schema.Count);
        }
        catch (Exception)
        {
          return (0);
        }
      }
    }//prop

    public ColumnData
           GetColumnData(int i)
    {
      return (type_schema.Values[i]);
    }//fun

    public int Add(T Data)
    {
      return (Add(NetToRow.ToRow(Data, type_schema)));
    }

    /// <summary>
    /// The insert statement comes from QueryCache, keyed by table name and schema. The counter is
    /// raised in finally, so a failing insert still counts toward a flush.
    /// </summary>
    public int Add(Row Row)
    {
      lock (this)
      {
        try
        {
          return (actor.AddRow(table_name, Row, type_schema.Keys, lannevik.Database.QueryCache.GetQueryCacheItem(table_name, RowSchema).querys["insert_query"]));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }//fun

    /// <summary>
    /// Each item is inserted through Add(Row) and locked on its own, not as one block. Only results
    /// other than -1 count as done. Progress is refreshed every 100 items and once at the end.
    /// Example with 250 items: at item 100 the counter is still 99, so percent_done is 99*100/250 =
    /// 39.6. At the end it is 250*100/250 = 100. For an empty list the double division gives NaN,
    /// not an exception.
    /// </summary>
    public int Add(List<T> Data)
    {
      int step = 0;
      int done_all = 0;
      percent_counter_done = 0;
      all = Data.Count;
      foreach (var Datum in Data)
      {
        if (-1 != Add(NetToRow.ToRow(Datum, type_schema)))
        {
          done_all++;
        }
        step++;
        if (step == 100)
        {
          step = 0;
          try
          {
            percent_done = (double)(percent_counter_done * 100) / (double)Data.Count;
          }
          catch (Exception)
          {
          }
        }
        percent_counter_done++;
      }
      try
      {
        percent_done = (double)(percent_counter_done * 100) / (double)Data.Count;
      }
      catch (Exception)
      {
      }
      return (done_all);
    }

    public bool Update(T Item)
    {
      // Update by UID needs RecordBase, so any other type fails before the lock is taken.
      if (!(Item is RecordBase)) throw new Exception("Fatal error! Item has the wrong Type. It must be derived from 'RecordBase'.");

      lock (this)
      {
        try
        {
          return (actor.UpdateRow(table_name, Item, (Item as RecordBase).UID));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }//fun

    public bool Update(T Item, string ColumName, object Value)
    {
      lock (this)
      {
        try
        {
          return (actor.UpdateRow(table_name, NetToRow.ToRow(Item, type_schema), type_schema, new QueryItem(ColumName, Value, QueryCompareType.EQUAL)));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }//fun

    public bool Update(T Item, params QueryItem[] WhereClauses)
    {
      lock (this)
      {
        try
        {
          return (actor.UpdateRow(table_name, NetToRow.ToRow(Item, type_schema), type_schema, WhereClauses));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }//fun

    public bool Update<VT>(VT Item, params QueryItem[] WhereClauses)
    {
      lock (this)
      {
        try
        {
          return (actor.UpdateRow(table_name, Item, WhereClauses));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }//fun

    /// <summary>
    /// With &amp;&amp;, once one item's update returns false, the items after it are not updated at
    /// all. The counter rises once for the whole list. An item that is not a RecordBase throws on
    /// the UID access.
    /// </summary>
    public bool Update(List<T> Items)
    {
      bool ok = true;

      lock (this)
      {
        try
        {
          foreach (var Item in Items)
          {
            ok = ok && actor.UpdateRow(table_name, Item, (Item as RecordBase).UID);
          } //for all items
        }
        finally
        {
          FlushCounter++;
        }
      }

      return (ok);
    }

    public bool Update(Row Row, params QueryItem[] WhereClauses)
    {
      lock (this)
      {
        try
        {
          return (actor.UpdateRow(table_name, Row, type_schema, WhereClauses));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }//fun

    public bool ClearTable()
    {
      lock (this)
      {
        try
        {
          return (actor.ClearTable(table_name));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }//fun

    public bool Remove(string UID)
    {
      lock (this)
      {
        try
        {
          return (actor.Remove(table_name, new QueryItem("UID", UID, QueryCompareType.EQUAL)));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }

    public bool RemoveEqual(string ColumnName, object Value)
    {
      lock (this)
      {
        try
        {
          return (actor.Remove(table_name, new QueryItem(ColumnName, Value, QueryCompareType.EQUAL)));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }

    public bool Remove(params QueryItem[] WhereClauses)
    {
      lock (this)
      {
        try
        {
          return (actor.Remove(table_name, WhereClauses));
        }
        finally
        {
          FlushCounter++;
        }
      }
    }

  }//class
}
