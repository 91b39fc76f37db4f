/*
 * Builds parameterised SQLite INSERT and UPDATE statements and caches them per table name in a
 * process-wide dictionary that is locked on every access. The GetQueryCacheItem overloads return
 * the cached entry if there is one. Otherwise they derive a column schema from a connector, a
 * ColumnsSchema or a .NET type and create an entry holding an insert query and an update-by-UID
 * query. The named overloads add further UPDATE statements to that same entry. CreateWherePart and
 * PrepareWherePart must be given the same clause array, so that the parameter names written into
 * the SQL match those bound on the command.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using lannevik.Types;

namespace lannevik.Database
{
	using Text = lannevik.Types.Text;
	public class QueryCache
	{
		/// <summary>
		/// Keyed by table name, so callers passing different schemas for one table share whichever
		/// entry was built first. The overloads call each other while holding this lock, which
		/// works because the Monitor lock is reentrant.
		/// </summary>
		internal static Dictionary<string, QueryCacheItem> TableSchemaQueries = new Dictionary<string, QueryCacheItem>();

		public static void ClearCache()
		{
			lock (TableSchemaQueries)
			{
				TableSchemaQueries.Clear(); 
			}
		}

		/// <summary>
		/// Drops one table's entry so the next GetQueryCacheItem call rebuilds its queries. An
		/// unknown name is ignored.
		/// </summary>
		public static void ClearCache(string Tablename)
		{
			lock (TableSchemaQueries)
			{
				if (TableSchemaQueries.ContainsKey(Tablename))
				{
					TableSchemaQueries.Remove(Tablename);
				}
			}
		}

		public static QueryCacheItem GetQueryCacheItem(SQLiteConnector Connector, string Tablename)
		{
			lock (TableSchemaQueries)
			{
				if (TableSchemaQueries.ContainsKey(Tablename))
				{
					return TableSchemaQueries[Tablename];
				}
				else
				{
					// The schema is read from the database only on a miss. The nested overload
					// takes the same lock again and stores the result.
					return GetQueryCacheItem(Tablename, Connector.GetTableSchema(Tablename));
				}
			}
		}

		public static QueryCacheItem GetQueryCacheItem(string Tablename, ColumnsSchema TypeSchema)
		{
			lock (TableSchemaQueries)
			{
				if (TableSchemaQueries.ContainsKey(Tablename))
				{
					return TableSchemaQueries[Tablename];
				}

				if (TypeSchema == null)
				{
					throw new Exception("Fatal error: 'Schema' is not defined");
				}

				// A new entry starts with exactly two queries, "insert_query" and "update_query",
				// and the latter is restricted by a where clause on UID.
				QueryCacheItem tp_item = new QueryCacheItem();

				// insert query
				tp_item.querys.Add("insert_query", CreateInsertQuery(Tablename, TypeSchema));
				// update query
				tp_item.querys.Add("update_query", CreateUpdateQuery(Tablename, TypeSchema, new QueryItem("UID", "")));

				// add table-schema item
				TableSchemaQueries.Add(Tablename, tp_item);

				// return item
				return tp_item; 
			}
		}

		public static QueryCacheItem GetQueryCacheItem(string Tablename, Type Type)
		{
			lock (TableSchemaQueries)
			{
				if (TableSchemaQueries.ContainsKey(Tablename))
				{
					return TableSchemaQueries[Tablename];
				}
	
				if (Type == null)
				{
					throw new Exception("Fatal error: 'Type' is not defined");
				}

				return GetQueryCacheItem(Tablename, new ColumnsSchema(Type)); 
			}
		}

		public static QueryCacheItem GetQueryCacheItem(string Tablename, ColumnsSchema TypeSchema, string QueryName, params QueryItem[] WhereClauses)
		{
			if (TypeSchema == null)
			{
				throw new Exception("Fatal error: 'Schema' is not defined");
			}

			lock (TableSchemaQueries)
			{
				QueryCacheItem tp_item;
				if (TableSchemaQueries.ContainsKey(Tablename))
				{
					tp_item = TableSchemaQueries[Tablename];
				}
				else
				{
					tp_item = GetQueryCacheItem(Tablename, TypeSchema);
				}

				// A named query is built only once, so later calls with the same name return the
				// stored SQL even if they pass different where clauses.
				if (!tp_item.querys.ContainsKey(QueryName))
				{
					tp_item.querys.Add(QueryName, CreateUpdateQuery(Tablename, TypeSchema.Keys, WhereClauses));
				}

				return tp_item;
			}
		}

		public static QueryCacheItem GetQueryCacheItem(string Tablename, Type Type, string QueryName, params QueryItem[] WhereClauses)
		{
			if (Type == null)
			{
				throw new Exception("Fatal error: 'Type' is not defined");
			}

			lock (TableSchemaQueries)
			{
				QueryCacheItem tp_item;
				if (TableSchemaQueries.ContainsKey(Tablename))
				{
					tp_item = TableSchemaQueries[Tablename];
				}
				else
				{
					tp_item = GetQueryCacheItem(Tablename, new ColumnsSchema(Type));
				}

				if (!tp_item.querys.ContainsKey(QueryName))
				{
					ColumnsSchema tp_schema = new ColumnsSchema(Type);
					tp_item.querys.Add(QueryName, CreateUpdateQuery(Tablename, tp_schema.Keys, WhereClauses));
				}

				return tp_item;
			}
		}

		public static string CreateInsertQuery(string Tablename, List<string> ColumnNames)
		{
			char _r; 
			string _columns = "";
			Text _values = (Text)"";

			// build col and values query part
			_r = 'a';
			foreach (string _NAME in ColumnNames)
			{
				Text _name = (Text)_NAME;

				_columns = ((Text)(_columns + "'") + _name + "'" + ",");

				// replace special char in column name
				_name.ReplaceAllChar(true, "_X" + _r + "X_", SQLiteConnector.replace_in_query);

				_values.AppendText((Text)"@"+_name+",");

				_r++;
				if (_r >= 'z')
				{ _r = 'a'; }
			}

			// Removes the trailing comma that the loop leaves on both lists.
			_columns = _columns.Lefttext(_columns.Length - 1);
			_values = _values.Lefttext(_values.Length - 1);

			return "INSERT INTO "+Tablename+" ("+_columns+") VALUES ("+_values+")";

	    }

		public static string CreateInsertQuery(string Tablename, ColumnsSchema Schema)
		{
			return CreateInsertQuery(Tablename, Schema.Keys);
		}

		public static string CreateUpdateQuery(string Tablename, ColumnsSchema Schema, params QueryItem[] WhereClauses)
		{
			return CreateUpdateQuery(Tablename,Schema.Keys,WhereClauses);
		}

		private static string CreateUpdateQuery(string Tablename, List<string> ColumnNames, QueryItem[] WhereClauses)
		{
			char _r; 
			Text tp_query = new Text();
			Text _cols = new Text();
			Text _where;

			// build col and values query part
			_r = 'a';
			foreach (string _NAME in ColumnNames)
			{
				Text _name = (Text)_NAME;

				_cols.Append('"', _name, '"', "=");


				// replace special char in column name
				_name.ReplaceAllChar(true, "_X"+_r+"X_", SQLiteConnector.replace_in_query);

				_cols.AppendText((Text)"@" + _name +",");

				_r++;
				if (_r >= 'z') { _r = 'a'; }
			}

			_cols = _cols.Lefttext(_cols.Length-1);

			_where = CreateWherePart(WhereClauses);

			tp_query = new Text("UPDATE ", Tablename,  " SET ", _cols, "");
			tp_query.Append(_where);
			return tp_query;
		}

		/// <summary>
		/// Create the where part of a query
		/// </summary>
		/// <param name="WhereClauses"></param>
		/// <returns></returns>
		internal static string CreateWherePart(QueryItem[] WhereClauses)
		{
			// With no clauses the result is empty, so the statement gets no WHERE.
			if (WhereClauses == null || WhereClauses.Length == 0) { return ""; }

			char _r = 'a';
			Text tp_where = new Text();

			tp_where.Append(" WHERE ");

			Text _name;

			// where clauses
			foreach (QueryItem ITEM in WhereClauses)
			{
				// Null items are skipped without using up a letter, and AND is written only after
				// a first item has been emitted.
				if (ITEM != null)
				{
					if (_r != 'a')
					{
						tp_where.Append(" AND");
					}

					// replace special char in column name
					_name = (Text)ITEM.ColumnName;
					_name.ReplaceAllChar(true, "_X" + _r + "X_", SQLiteConnector.replace_in_query);
					// Where parameters get an extra underscore (@_name), which keeps them distinct
					// from the @name SET parameters of the same UPDATE.
					_name.Prepend("@_");

					// Like items compare with LIKE; PrepareWherePart adds the "%" suffix to the value.
					tp_where.Append(" ", ITEM.ColumnName, ITEM.CompareType == QueryCompareType.Like ? " LIKE " : "=", _name, "");

					_r++;
				}
			}
			return tp_where;
		}

		internal static void PrepareWherePart(SQLiteCommand Cmd, QueryItem[] WhereClauses)
		{
			if (WhereClauses == null || WhereClauses.Length == 0) { return; }

			char _r = 'a';
			Text _name;

			// where clauses
			foreach (QueryItem ITEM in WhereClauses)
			{
				if (ITEM != null)
				{
					// replace special char in column name
					_name = (Text)ITEM.ColumnName;
					_name.ReplaceAllChar(true, "_X" + _r + "X_", SQLiteConnector.replace_in_query);

					if (ITEM.CompareType == QueryCompareType.Like)
					{
						// A null Like value binds as just "%", which matches every row.
						Cmd.Parameters.AddWithValue((Text)"@_" + _name, (ITEM.Value?.ToString()) + "%");
					}
					else
					{
						Cmd.Parameters.AddWithValue((Text)"@_" + _name, ITEM.Value); 
					}

					_r++;
					if (_r >= 'z')
					{ _r = 'a'; }
				}
			}
		}
	}

	/// <summary>
	/// Holds one table's SQL statements, keyed by query name.
	/// </summary>
	public class QueryCacheItem
	{
		public xDictionary<string, string> querys = new xDictionary<string, string>();
	}
}
