/*
 * Reflection predicates that sort a Type into value structs, primitives, concrete classes of this
 * library, open class hierarchies, and types that provide a culture-invariant parse method.
 */
using System;

namespace lannevik.Types {
    public static class IsTypeOf {

        /// <summary>
        /// Determines if the type is a user-defined struct (neither enum nor primitive)
        /// </summary>
        public static bool IsStruct(this Type TheType) {

            return ( TheType.IsValueType && !TheType.IsEnum && !TheType.IsPrimitive );
        }

        /// <summary>
        /// Only the CLR primitives count here, so decimal, string and enums all give false.
        /// </summary>
        public static bool IsOrdinaryType(this Type TheType) {
            return ( TheType.IsPrimitive );
        }

        /// <summary>
        /// Accepts concrete, non-array classes whose namespace begins with RootNamespace.
        /// </summary>
        public static bool IsUserClass(this Type TheType, string RootNamespace = "lannevik.") {

            return ( !TheType.IsValueType && !TheType.IsPrimitive && TheType.IsClass && !TheType.IsAbstract && !TheType.IsInterface && !TheType.IsArray && TheType.Namespace.StartsWith(RootNamespace) );
        }

        /// <summary>
        /// Sealed classes such as string are rejected, and so are generic or abstract ones.
        /// </summary>
        public static bool IsClassStructure(this Type TheType) {
            if (TheType.IsValueType || TheType.IsPrimitive || !TheType.IsClass || TheType.IsGenericType || TheType.IsSealed || TheType.IsAbstract) {
                return false;
            }

            return true;
        }

        public static bool IsCultureInvariant(this Type TheType) {
            // Shares the per-type cache, so repeated checks use reflection only once.
            return null != CultureInvariantInterfaceExtension.GetParseCultureInvariant( TheType);
        }


    }
}
