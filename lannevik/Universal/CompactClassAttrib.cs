using System;
using lannevik.Types;

namespace lannevik.Universal
{
    /// <summary>
    /// Marks how a class is copied and compared: a compact class (like a date) as one value, a
    /// structured class field by field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public class CompactClassAttrib : Attribute
    {
        public CompactClassTypes Type { get; }

        public CompactClassAttrib(CompactClassTypes Type)
        {
            this.Type = Type;
        }
    }

    public static class CompactClassAttribExtensions
    {
        /// <summary>
        /// The type's own mark, else structured for class structures and unstructured for all others.
        /// </summary>
        public static CompactClassTypes GetCompactClassAttribute(this Type TheType)
        {
            var mark = (CompactClassAttrib)Attribute.GetCustomAttribute(TheType, typeof(CompactClassAttrib));
            if (mark != null)
                return mark.Type;
            return TheType.IsClassStructure() ? CompactClassTypes.IsStructuredClassButNotCompact : CompactClassTypes.IsNotAStructuredClass;
        }

        public static bool HandleAsCompactClass(this Type TheType) => TheType.GetCompactClassAttribute() == CompactClassTypes.IsCompactClass;

        public static bool HandleAsStructure(this Type TheType) => TheType.GetCompactClassAttribute() == CompactClassTypes.IsStructuredClassButNotCompact;
    }
}
