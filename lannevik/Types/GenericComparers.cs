using System.Collections;
using System.Collections.Generic;

namespace lannevik.Types
{
    public static class GenericComparers
    {
        /// <summary>
        /// Orders only by nullness: two non-null values always compare equal here, whatever they
        /// hold.
        /// </summary>
        public static int NullCompare(object Left, object Right)
        {
            if (Left == null)
            {
                if (Right == null)
                {
                    // Both are null, which equals in the 'NullCompare' definition.
                    return 0;
                }
                else
                {
                    // One is null and one isn't, the null one is less than the one
                    // that isn't null
                    return -1;
                }
            }
            else
            {
                if (Right == null)
                {
                    // One is null and the other is not, the one that isn't null is greater than the one
                    // that is null
                    return 1;
                }
                else
                {                    
                    // Both present: this method makes no judgement on content, so callers must
                    // compare further themselves.
                    return 0;
                }
            }
        }

        public static int CompareObject(object Left, object Right)
        {
            if (Left == null)
            {
                if (Right == null)
                {
                    // Both are null, which equals in the 'NullCompare' definition.
                    return 0;
                }
                else
                {
                    // One is null and one isn't, the null one is less than the one
                    // that isn't null
                    return -1;
                }
            }
            else
            {
                if (Right == null)
                {
                    // One is null and the other is not, the one that isn't null is greater than the one
                    // that is null
                    return 1;
                }
                else
                {                    
                    var Comparer = System.Collections.Generic.Comparer<object>.Default;
                    // Nulls are already settled above, so this compare only ever sees two non-null
                    // values.
                    return Comparer.Compare(Left, Right);
                }
            }            
        }
        
        /// <summary>
        /// The sign of the runtime difference decides the result, e.g. 7 - 3 = 4 gives 1. Both
        /// operands need a '-' operator at runtime.
        /// </summary>
        public static int Compare(dynamic Left, dynamic Right)
        {
            dynamic I = (Left - Right);

            // Maps any magnitude to -1, 0 or 1, so callers can rely on exact values.
            if (I < 0) return -1;
            if (I > 0) return 1;
            
            return 0;
        }

        public static int Compare<T>(this T Left, T Right)
        {
            // Uses IComparable<T> or IComparable of T; for reference types null sorts before any
            // value.
            System.Collections.Generic.Comparer<T> DefaultComparer = System.Collections.Generic.Comparer<T>.Default;
            
            return DefaultComparer.Compare(Left, Right);
        }
        
        /// <summary>
        /// Needs a runtime '&lt;' against 0 and unary '-', so it works on numeric types resolved
        /// dynamically.
        /// </summary>
        public static T Abs<T>(this T Value)
        {
            dynamic DynamicValue = Value;

            if (DynamicValue < 0)
            {
                // Negation runs on the dynamic value, then is cast back to T, e.g. -5 becomes 5.
                return (T)(-DynamicValue);
            }

            return Value;
        }
        
    }
}
