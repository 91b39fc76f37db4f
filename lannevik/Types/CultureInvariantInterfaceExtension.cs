/*
 * Finds a public method named ToCultureInvariant or ParseCultureInvariant on a given type through
 * reflection and calls it with no target object, so the found method must be static and take the
 * value as its only argument. Each lookup result is kept per type in one of two static
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace lannevik.Types {
    public static class CultureInvariantInterfaceExtension {
        /// <summary>
        /// The cache also keeps a null result, so a type without the method is not searched again.
        /// </summary>
        private static Dictionary<Type, MethodInfo> to_method_cache = new Dictionary<Type, MethodInfo>();
        public static MethodInfo GetToCultureInvariant(Type Type) {
            if (to_method_cache.ContainsKey(Type)) {
                return to_method_cache[Type];
            }
            MethodInfo mi = Type.GetMethod("ToCultureInvariant");
            to_method_cache.Add(Type, mi);
            return mi;

    }

        public static string ToCultureInvariant(this object Value, Type Type) {
            // Whatever the call returns is cast with as, so a result that is not a string comes
            // back as null.
            return GetToCultureInvariant( Type).Invoke(null, new object[] { Value }) as string;

        }
        private static Dictionary<Type, MethodInfo> parse_method_cache = new Dictionary<Type, MethodInfo>();
        public static MethodInfo GetParseCultureInvariant(Type Type)
        {
            if (parse_method_cache.ContainsKey( Type ) ) {
                return parse_method_cache[ Type ];
            }
            MethodInfo mi = Type.GetMethod( "ParseCultureInvariant" );
            parse_method_cache.Add( Type, mi );
            return mi;

        }


        /// <summary>
        /// Returns the parsed value boxed as object.
        /// </summary>
        public static object ParseCultureInvariant(this string Value, Type Type) {
            return  GetParseCultureInvariant(  Type ).Invoke( null, new object[] { Value } );

        }
        /// <summary>
        /// Type and T are not tied together, so a mismatch shows up only when the cast fails at run
        /// time.
        /// </summary>
        public static T ParseCultureInvariant<T>(this string Value, Type Type) {
            return (T)GetParseCultureInvariant( Type).Invoke( null, new object[] { Value } );

        }
    }
}
