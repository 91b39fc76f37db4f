/*
 * Stores one column's display width, name and data-type tag, and converts between a .NET Type and
 * the ColumnTypes enumeration. SetDataType matches a type by its full name, and GetDataType maps
 * the tag back to a Type. The two are not exact inverses: Text and String both give string, so a
 * Text column passed back through SetDataType becomes String.
 */
using System;

namespace CSVEditor
{
    /// <summary>
    /// Columns datas
    /// </summary>
    public class ColumnInfo
    {
        /// <summary>
        /// A new column starts with an empty name, a width of 100 and the Text type.
        /// </summary>
        public ColumnInfo()
        {
            Name = "";

            Width = 100;

            TypeIndex = Enumerations.ColumnTypes.Text;
        }

        public int Width;

        public string Name;

        public Enumerations.ColumnTypes TypeIndex;

        public void SetDataType(System.Type Type)
        {
            // Type.ToString gives the full type name, so typeof(int) yields "System.Int32" and
            // selects Int32, while a nullable int yields "System.Nullable`1[System.Int32]" and
            // falls through to Text.
            string type = Type.ToString();

            switch (type)
            {
                case "System.Int32":

                    TypeIndex = Enumerations.ColumnTypes.Int32;

                    break;

                case "System.Int64":

                    TypeIndex = Enumerations.ColumnTypes.Int64;

                    break;

                case "System.Decimal":

                    TypeIndex = Enumerations.ColumnTypes.Decimal;

                    break;

                case "System.Single":

                    TypeIndex = Enumerations.ColumnTypes.Float;

                    break;

                case "System.Double":

                    TypeIndex = Enumerations.ColumnTypes.Double;

                    break;

                case "System.String":

                    TypeIndex = Enumerations.ColumnTypes.String;

                    break;

                case "System.DateTime":

                    TypeIndex = Enumerations.ColumnTypes.DateTime;

                    break;

                // Any type not listed above, such as bool, becomes Text rather than failing.
                default:

                    TypeIndex = Enumerations.ColumnTypes.Text;

                    break;
            }
        }

        public Type GetDataType()
        {
            Type type;

            switch (TypeIndex)
            {
                case Enumerations.ColumnTypes.Int32:

                    type = typeof(int);

                    break;

                case Enumerations.ColumnTypes.Int64:

                    type = typeof(long);

                    break;

                case Enumerations.ColumnTypes.String:

                    type = typeof(string);

                    break;

                // Text shares string with String, since both cases hold plain text.
                case Enumerations.ColumnTypes.Text:

                    type = typeof(string);

                    break;

                case Enumerations.ColumnTypes.Decimal:

                    type = typeof(decimal);

                    break;

                case Enumerations.ColumnTypes.Float:

                    type = typeof(float);

                    break;

                case Enumerations.ColumnTypes.Double:

                    type = typeof(double);

                    break;

                case Enumerations.ColumnTypes.DateTime:

                    type = typeof(DateTime);

                    break;

                // Reached for any ColumnTypes value not listed above, and the caller then gets
                // null.
                default:

                    type = null;

                    break;
            }

            return type;
        }
    }
}
