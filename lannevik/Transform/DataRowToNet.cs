/*
 * Builds an instance of a .Net type from a DataRow by reflection, matching each public field to a
 * column with the same name. Nested class structures with no column of their own are filled
 * recursively from columns prefixed with the field name and an underscore, so a field Address
 * holding a field City reads column Address_City. Each field with a column goes through a chain of
 * steps: culture-invariant types go through Creator, a column of the same type is assigned
 * directly, and anything else is parsed from the column's string by a TypeConverter. Failures in
 * the last two steps are swallowed.
 */
using lannevik.Generics;
using lannevik.Types;
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace lannevik.Transform
{
    /// <summary>
    /// Trnasforma um DataRow em estutura .Net preenchendo um campo de cada vez
    /// </summary>
    public class DataRowToNet
    {
        /// <summary>
        /// Transforma um DataRow em uma estrutura .Net
        /// </summary>
        /// <param name="type"></param>
        /// <param name="Row"></param>
        /// <param name="PreName"></param>
        /// <returns></returns>
        public object RowToNet(Type type, DataRow Row, string PreName)
        {
            // Needs a public parameterless constructor or a value type; any field that finds no
            // usable value keeps the default it has here.
            object ret = Activator.CreateInstance(type);
            object Value;
            string FieldName;
            DataColumn Column;
            TypeConverter converter;

            foreach (FieldInfo Field in type.GetFields())
            {
                FieldName = PreName + Field.Name;
                Column = Row.Table.Columns[FieldName];
                // With no column of this name, only a class structure is tried, as a prefixed
                // group of columns; any other field is skipped.
                if (Column==null)
                {
                    if (IsTypeOf.IsClassStructure(Field.FieldType))
                    {
                        Value = RowToNet(Field.FieldType, Row, FieldName + "_");
                        Field.SetValue(ret, Value);
                    }
                    continue;
                }

                if (IsTypeOf.IsCultureInvariant(Field.FieldType))
                {
                    Value = Row[FieldName];
                    Value = Creator.Create(Field.FieldType, Value);
                    Field.SetValue(ret, Value);
                    continue;
                }

                if (Field.FieldType == Column.DataType)
                {
                    try
                    {
                        Value = Row[FieldName];
                        // DBNull leaves the field untouched; the continue is reached only if the
                        // read and set did not throw, otherwise the converter path is tried.
                        if (Value.GetType() != typeof(DBNull))
                            Field.SetValue(ret, Value);
                        continue;
                    }
                    catch (Exception) { }
                }

                try
                {
                    converter = TypeDescriptor.GetConverter(Field.FieldType);
                    // The cast throws for non-string values, DBNull included, and the catch then
                    // leaves the field unset; an empty string is skipped too.
                    string ValueTemp = (string)Row[FieldName];
                    if (ValueTemp != "")
                    {
                        Value = converter.ConvertFromString(ValueTemp);
                        Field.SetValue(ret, Value);
                    }
                }
                catch (Exception) { }
            }
            return ret;
        }

        /// <summary>
        /// Transforma um DataRow em uma estrutura .Net
        /// </summary>
        /// <param name="type"></param>
        /// <param name="Row"></param>
        /// <returns></returns>
        public static object Get(Type type, DataRow Row)
        {
            return new DataRowToNet().RowToNet(type, Row, "");
        }

        /// <summary>
        /// Transforma um DataRow em uma estrutura .Net
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Row"></param>
        /// <returns></returns>
        public static T Get<T>(DataRow Row)
        {
            return (T)new DataRowToNet().RowToNet(typeof(T), Row, "");
        }




    }
}
