/*
 * Provides static helpers for System.Data tables: building a DataTable from field names or a
 * GridView's headers, finding a row by an id column, copying values between rows with type
 * conversion, and comparing two tables' column layouts. The SQLite connector uses the structure
 * comparison when checking a table against in-memory data.
 */
using System;
using System.Data;
using lannevik.Actuator;
using lannevik.Transform;

namespace lannevik.Database
{
  public static class DotNet
  {
    /// <summary>
    /// With Types null every column is a string; otherwise Types is read by position and must be at
    /// least as long as FieldNames.
    /// </summary>
    public static DataTable CreateDataTable(string[] FieldNames, Type[] Types)
    {
      DataTable table = new DataTable();
      if (Types == null)
      {
        foreach (string field_name in FieldNames)
        {
          table.Columns.Add(field_name, typeof(string));
        }
      }
      else
      {
        for (int i = 0; i < FieldNames.Length; i++)
        {
          table.Columns.Add(FieldNames[i], Types[i]);
        }
      }
      return (table);
    }//fun

    public static DataTable CreateDataTable(GridView GV, Type[] Types)
    {
      string[] headers = new string[GV.ColumnCount];
      for (int i = 0; i < GV.ColumnCount; i++)
      {
        headers[i] = GV.GetColumnHeader(i);
      }
      return (CreateDataTable(headers, Types));
    }//fun

    /// <summary>
    /// A linear scan. Deleted rows are skipped because reading their values throws. An empty id
    /// returns null without scanning.
    /// </summary>
    public static DataRow GetRow(DataRowCollection Rows, int IdColumnIndex, string RowId)
    {
      if (RowId == "")
      {
        return (null);
      }
      for (int i = 0; i < Rows.Count; i++)
      {
        DataRow row = Rows[i];
        if (row.RowState != DataRowState.Deleted && row[IdColumnIndex].ToString() == RowId)
        {
          return (row);
        }
      }
      return (null);
    }//fun

    /// <summary>
    /// Throws if the table has no "rowid" column, since the column lookup then yields null.
    /// </summary>
    public static int GetRowIdColumn(DataTable Table)
    {
      return (Table.Columns["rowid"].Ordinal);
    }//fun

    /// <summary>
    /// Each target column is filled from the source column of the same name, except rowid. Strings
    /// are copied as they are. Other types are parsed from the source's text form, and a null parse
    /// result stores DBNull. A failing column sets the result to false, but the remaining columns
    /// are still copied.
    /// </summary>
    public static bool UpdateRow(DataRow Source, DataRow Target)
    {
      bool ok = true;
      for (int i = 0; i < Target.Table.Columns.Count; i++)
      {
        string column_name = Target.Table.Columns[i].ColumnName;
        if (column_name == "rowid")
        {
          continue;
        }
        Type column_type = Target.Table.Columns[i].DataType;
        try
        {
          if (column_type == typeof(string))
          {
            Target[column_name] = Source[column_name];
          }
          else
          {
            object value = TransformString.ToTypeof(Source[column_name].ToString(), column_type);
            if (value != null)
            {
              Target[column_name] = value;
            }
            else
            {
              Target[column_name] = DBNull.Value;
            }
          }
        }
        catch (Exception)
        {
          ok = false;
        }
      }
      return (ok);
    }//fun

    /// <summary>
    /// Compares column count and names, and types only when forced; column order is not compared. A
    /// name missing in Target makes the lookup null, and the resulting exception marks the result
    /// false.
    /// </summary>
    public static bool CompareTableStructure(DataTable Source, DataTable Target, bool ForcedTypeCompare)
    {
      bool ok = true;
      int source_count = Source.Columns.Count;
      int target_count = Target.Columns.Count;
      if (source_count != target_count)
      {
        return (false);
      }
      for (int i = 0; i < source_count; i++)
      {
        string column_name = Source.Columns[i].ColumnName;
        try
        {
          int target_index = Target.Columns[column_name].Ordinal;
          if (ForcedTypeCompare)
          {
            Type source_type = Source.Columns[i].DataType;
            Type target_type = Target.Columns[target_index].DataType;
            if (source_type != target_type)
            {
              ok = false;
            }
          }
        }
        catch (Exception)
        {
          ok = false;
        }
      }
      return (ok);
    }//fun
  }//class
}
