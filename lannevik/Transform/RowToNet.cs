/*
 * Builds an object of a given type from a database Row by matching public field names to column
 * names. Nested class or structure fields are filled recursively from columns prefixed with the
 * field name and an underscore. Each field is converted by the first matching rule:
 * culture-invariant types go through Creator, enums are parsed, booleans come from text, and equal
 * types are assigned directly. Anything else is converted from a string with the field's
 * TypeConverter. Each field's errors are caught, so a bad column leaves that field at its default
 * and the rest are still filled.
 */
using System;
using lannevik.Database;
using lannevik.Keyboard;
using lannevik.Types;
using System.ComponentModel;
using lannevik.Generics;
using System.Reflection;

namespace lannevik.Transform
{
    using Text = lannevik.Types.Text;
    using Enum = System.Enum;
    using StringExtensions = lannevik.Types.StringExtensions;
    public static class RowToNet
    {
        /******************************************************************/
        private static Object ToNet(Type Type, Row Row, string PreName)
        {
            Object Net = Activator.CreateInstance(Type);
            Object val;
            String ss;
            Type type, vtype;
            TypeConverter tc;

            foreach (FieldInfo odfi in Type.GetFields())
            {
                // The outer catch confines any failure to this one field.
                try
                {
                    ss = PreName + odfi.Name;
                    type = odfi.FieldType;

                    if (!Row.Schema.Keys.Contains(ss))
                    {
                        // A missing column with a class-structure field starts a recursive fill.
                        // The nested object is created and assigned even when no column has its
                        // prefix.
                        if (IsTypeOf.IsClassStructure(type))
                        {// sub table
                            val = ToNet(odfi.FieldType, Row, ss + "_");
                            odfi.SetValue(Net, val);
                        }
                        continue;
                    }
                    val = Row[ss];
                    if (val == null)
                    {
                        continue;
                    }
                    vtype = val.GetType();
                    if (vtype == typeof(DBNull))
                    {
                        continue;
                    }
                    if (IsTypeOf.IsCultureInvariant(odfi.FieldType))
                    {
                        val = Creator.Create(odfi.FieldType, val);
                        odfi.SetValue(Net, val);
                        continue;
                    }
                    // The xKeys enum goes through xKeysConverter. Other enums are parsed by name
                    // ignoring case, so "red" gives Red, and an empty value leaves the field
                    // unset.
                    if (type.BaseType == typeof(Enum))
                    {
                        if (type == typeof(xKeys))
                        {
                            val = xKeysConverter.Parse(new Text(val));
                            odfi.SetValue(Net, val);
                            continue;
                        }
                        if (StringExtensions.IsNotEmpty(val as string))
                        {
                            val = Enum.Parse(type, val as string, true);
                            odfi.SetValue(Net, val);
                        }
                        continue;
                    }
                    // For a boolean field read as text, "0" gives false and "True" or "false" go
                    // through the converter. Text the converter rejects, such as "1" or "yes",
                    // throws into the catch and sets true.
                    if (type == typeof(Boolean) && vtype != typeof(Boolean))
                    {
                        ss = val as string;
                        try
                        {
                            if (ss == "0")
                            {
                                odfi.SetValue(Net, false);
                                continue;
                            }
                            tc = TypeDescriptor.GetConverter(odfi.FieldType);
                            val = tc.ConvertFromString(ss);
                            odfi.SetValue(Net, val);
                            continue;
                        }
                        catch (Exception e)
                        {
                            odfi.SetValue(Net, true);
                            continue;
                        }
                    }
                    // If the exact-type assignment throws, the field falls through to the string
                    // conversion below.
                    if (odfi.FieldType == vtype)
                    {
                        try
                        {
                            odfi.SetValue(Net, val);
                            continue;
                        }
                        catch (Exception e)
                        {
                        }
                    }
                    // A non-string value makes ss null, and its Length access throws into the
                    // catch. An empty string is skipped, so in both cases the field keeps its
                    // default.
                    try
                    {
                        tc = TypeDescriptor.GetConverter(odfi.FieldType);
                        ss = val as string;
                        if (ss.Length != 0)
                        {
                            val = tc.ConvertFromString(ss);
                            odfi.SetValue(Net, val);
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
                catch (Exception e)
                {
                }
            }
            return Net;
        }
        /***************************************************************************/
        public static T Get<T>(Type type, Row Row)
        {
            // The object is built as type and then cast, so type must be assignable to T or the
            // cast throws.
            return (T) RowToNet.ToNet(type, Row, "");
        }
        /***************************************************************************/
        public static T Get<T>(Row Row)
        {
            Type type = typeof(T);
            return (T) RowToNet.ToNet(type, Row, "");
        }
    }

}
