using lannevik.Database;
using lannevik.Types;
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace lannevik.Transform
{
    using Text = lannevik.Types.Text;
    /// <summary>
    /// Transforma um objeto .Net em um DataRow
    /// Fornecido para bancos de dados
    /// </summary>
    public class NetToDataRow
    {

        /// <summary>
        /// PrefixName is one shared buffer. Each level appends '_' and resets the length for every
        /// field, so field City inside Address writes column "Address_City".
        /// </summary>
        static private void FillRow(DataRow Row, DataColumnCollection Columns, Text PrefixName, object Obj)
        {
            // Only a non-empty prefix gets an underscore, so top-level fields keep their plain
            // names.
            if (PrefixName.Length != 0) PrefixName.Append("_");

            int Size = PrefixName.Length;
            object Value;

            foreach (FieldInfo Field in Obj.GetType().GetFields())
            {
                // The length is cut back to this level's prefix before each field. This undoes
                // whatever a nested call appended.
                PrefixName.Length = Size;
                PrefixName.Append(Field.Name);

                Value = Field.GetValue(Obj);
                // Null fields are skipped, so their columns keep whatever value they already held.
                if (Value != null)
                {
                    // Nested structures recurse without a column check. Only leaf names are looked
                    // up.
                    if (IsTypeOf.IsClassStructure(Field.FieldType))
                        FillRow(Row, Columns, PrefixName, Value);
                    else
                    if (Columns.Contains((string)PrefixName))
                    {
                        // A value the column rejects is dropped, and the rest of the row still
                        // fills.
                        try
                        {
                            Row[(string)PrefixName] = Value;
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// Converte um objeto .Net em um DataRow
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="Obj"></param>
        /// <returns></returns>
        static public DataRow ToDataRow(DataRow Row, object Obj)
        {
            Text Name = new Text();
            FillRow(Row, Row.Table.Columns, Name, Obj);
            return Row;
        }

        /// <summary>
        /// Converte um objeto .Net em um DataRow
        /// </summary>
        /// <param name="Obj"></param>
        /// <returns></returns>
        static public DataRow ToDataRow(object Obj)
        {
            // The columns come from a schema built from the object's own type.
            ColumnsSchema Schema = new ColumnsSchema(Obj.GetType());
            DataRow Row = Schema.AsDataRow;
            Text Name = new Text();
            FillRow(Row, Row.Table.Columns, Name, Obj);
            return Row;
        }

        /// <summary>
        /// Converte um objeto .Net em um DataRow
        /// </summary>
        /// <param name="Schema"></param>
        /// <param name="Obj"></param>
        /// <returns></returns>
        static public DataRow ToDataRow(ColumnsSchema Schema, object Obj)
        {
            DataRow Row = Schema.AsDataRow;
            Text Name = new Text();
            FillRow(Row, Row.Table.Columns, Name, Obj);
            return Row;
        }

        /// <summary>
        /// Converte um objeto .Net em um DataRow
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public static DataRow Get(DataRow Row, object Obj)
        {
            return ToDataRow(Row, Obj);
        }

        /// <summary>
        /// Converte um objeto .Net em um DataRow
        /// </summary>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public static DataRow Get(object Obj)
        {
            return ToDataRow(Obj);
        }

        /// <summary>
        /// Converte um objeto .Net em um DataRow
        /// </summary>
        /// <param name="Schema"></param>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public static DataRow Get(ColumnsSchema Schema, object Obj)
        {
            DataRow Row = Schema.AsDataRow;
            Text Name = new Text();
            FillRow(Row, Row.Table.Columns, Name, Obj);
            return Row;
        }

    }
}
