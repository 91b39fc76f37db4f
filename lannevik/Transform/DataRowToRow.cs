using lannevik.Database;
using System.Data;

namespace lannevik.Transform
{
    /// <summary>
    /// Transforma um DataRow em um Row
    /// </summary>
    public static class DataRowToRow
    {
        /// <summary>
        /// Transforma um DataRow em um Row
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="Schema"></param>
        /// <returns></returns>
        public static Row ToRow(this DataRow Row,ColumnsSchema Schema)
        {
            DataColumnCollection Columns = Row.Table.Columns;
            Row ret = new Row(Schema);

            foreach (DataColumn Column in Columns)
            {
                // Every column of the row's table must exist in Schema. Values go to the Schema
                // index, so the two column orders may differ.
                ret[Schema[Column.ColumnName].Index] = Row[Column.ColumnName];
            }
            return ret;
        }
    }

}
