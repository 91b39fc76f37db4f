/*
 * Holds one table row as an object array sized from a ColumnsSchema. Values are reached by
 * position or by column name, and the schema maps each name to its position.
 */
using System;
using lannevik.Threads;
using lannevik.Framework;
using lannevik.Transform;
using lannevik.IO;
using lannevik.Generics;
using System.Linq.Expressions;
using lannevik.Universal;

namespace lannevik.Database
{
    public class Row
    {
        private object[] row;
        public ColumnsSchema
               Schema;

        public Row(ColumnsSchema Schema)
        {
            row = new object[Schema.Count];
            this.Schema = Schema;
        }

        public object this[int Index]
        {
            get { return row[Index]; }
            set { row[Index] = value; }
        }

        public object this[string ColumnName]
        {
            // An unknown name fails in the schema lookup; a known one uses that column's Index
            // into the array.
            get { return row[Schema[ColumnName].Index]; }
            set { row[Schema[ColumnName].Index] = value; }
        }
    }
}
