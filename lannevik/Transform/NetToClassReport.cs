/*
 * Describes the shape of a .Net type as a tree of ClassReportDataSet nodes by walking its public
 * fields through reflection. GetStructure makes a node for a type and adds one named child per
 * field, and GetValue picks that child by the field type: class structures recurse, enums list
 * their underlying type and names, and other types get plain nodes. Simplified drops List fields
 * and labels enums only as Enum.
 */
using lannevik.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace lannevik.Transform
{
    using Enum = System.Enum;
    /// <summary>
    /// Trnasforma uma Estrutura .Net em um ClassRepoorte
    /// </summary>
    public class NetToClassReport
    {
        /// <summary>
        /// Simplificado, não coloca tipo base de número e de string no tipo
        /// </summary>
        public bool Simplified { get; set; }

        /// <summary>
        /// Types on the current recursion path; a type that contains itself yields a bare node
        /// instead of recursing forever.
        /// </summary>
        private HashSet<Type> visiting = new HashSet<Type>();

        private ClassReportDataSet PutArray(Type Type)
        {
            return new ClassReportDataSet(Type);
        }

        private ClassReportDataSet GetList(Type Type)
        {
            // Returning null makes GetStructure leave the field out of the report.
            if (Simplified) return null;
            return new ClassReportDataSet(Type);
        }

        private ClassReportDataSet GetDictionary(Type Type)
        {
            ClassReportDataSet ret = new ClassReportDataSet(Type);

            Type TypeInterface = Type.GetInterface("IDictionary`2");
            Type ParamK = TypeInterface.GetGenericArguments()[0];
            Type ParamV = TypeInterface.GetGenericArguments()[1];
            return ret;
        }

        private ClassReportDataSet GetFont(Type Type)
        {
            return new ClassReportDataSet(Type);
        }

        private ClassReportDataSet GetDecimal(Type Type)
        {
            return new ClassReportDataSet(Type);
        }

        private ClassReportDataSet GetEnum(Type Type)
        {
            ClassReportDataSet ret = new ClassReportDataSet(Type);
            // A byte-backed enum with members Red and Green reports UnderlyingType System.Byte and
            // Values Red, Green.
            if (Simplified) ret.Type = "Enum";
            ret.UnderlyingType = Enum.GetUnderlyingType(Type).ToString();

            ret.Values = Enum.GetNames(Type).ToList();
            return ret;
        }

        private ClassReportDataSet GetByteArray(Type Type)
        {
            return new ClassReportDataSet(Type);
        }

        private ClassReportDataSet GetValue(Type Type)
        {
            ClassReportDataSet ret = new ClassReportDataSet(Type);

            // Tested first, so structures never reach the name-based checks below; a type already
            // being expanded returns the bare node.
            if (IsTypeOf.IsClassStructure(Type))
                return visiting.Contains(Type) ? ret : GetStructure(Type);

            if (Type.BaseType == typeof(Enum))
                return GetEnum(Type);

            if (Type == typeof(decimal))
                return GetDecimal(Type);

            if (Type == typeof(byte[]))
                return GetByteArray(Type);

            if (Type == typeof(Font))
                return GetFont(Type);

            // Arrays other than byte[], which is caught above, are found by the name of their base
            // type.
            if (Type.BaseType != null && Type.BaseType.ToString() == "System.Array")
                return PutArray(Type);

            // These are substring tests on the full name, such as
            // System.Collections.Generic.List`1[System.Int32]; type arguments are part of that
            // name, so when both strings appear the List test wins.
            string BaseType = Type.ToString();
            if (BaseType.Contains("System.Collections.Generic.List"))
                return GetList(Type);

            if (BaseType.Contains("System.Collections.Generic.Dictionary"))
                return GetDictionary(Type);

            return ret;
        }

        private ClassReportDataSet GetStructure(Type Type)
        {
            ClassReportDataSet ret = new ClassReportDataSet(Type);
            ClassReportDataSet Value;
            // Marked before the fields are walked so a self-referencing field is caught, and
            // unmarked after so the same type can still be expanded in a separate branch.
            visiting.Add(Type);

            foreach (FieldInfo Field in Type.GetFields())
            {
                Value = GetValue(Field.FieldType);
                if (Value != null)
                {
                    Value.Name = Field.Name;
                    ret.SubSet.Add(Value);
                }
            }
            visiting.Remove(Type);
            return ret;
        }

        /// <summary>
        /// Transforma uma Estrutura .Net em um ClassReport
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public ClassReportDataSet As(Type Type)
        {
            return GetStructure(Type);
        }

        /// <summary>
        /// Transforma uma Estrutura .Net em um ClassReport
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="Simplified"></param>
        /// <returns></returns>
        public static ClassReportDataSet Get(Type Type, bool Simplified)
        {
            NetToClassReport transform = new NetToClassReport();
            transform.Simplified = Simplified;
            return transform.As(Type);
        }
    }
}
