using lannevik.Xml;
using System.Data;

namespace lannevik.Transform
{
    /// <summary>
    /// Transforma um Row em um Xml
    /// </summary>
    public class SqliteToXml
    {
        /// <summary>
        /// Transforma um Row em um Xml
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public XmlNode As(DataRow Row)
        {
            int I;
            // The root has an empty name and value. It only carries the type attribute
            // "SQLite.Row".
            XmlNode ret = new XmlNode("", "");
            ret.AddAttribute("type", "SQLite.Row");

            for (I = 0; I < Row.Table.Columns.Count; I++)
            {
                // There is one child per column, in column order and named after the column.
                // Values go through ToString, so DBNull becomes an empty string.
                XmlNode ValueNode = new XmlNode(Row.Table.Columns[I].ColumnName, Row[I].ToString());
                ret.AddSubNode(ValueNode);
            }

            return ret;
        }

        /// <summary>
        /// Transforma um Row em um Xml
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public static XmlNode Get(DataRow Row)
        {
            return new SqliteToXml().As(Row);
        }

    }
}
