/*
 * Merges two runs that are already in order into one new ordered list and supplies the comparison
 * functions used to order values and ListView rows. MergeSort.Merge takes a comparer as a Func
 * over object, so the static Comparer methods are passed in through a matching wrapper or lambda.
 * One overload carries a parallel list of objects along with the keys. Comparer<T> wraps a
 * Comparison<T> and applies it to one ListView column, chosen by compare_index. It reads the value
 * either from each cell's Tag or by parsing the cell's trimmed text into a T.
 */
using System;
using System.Collections.Generic;
using System.Collections; 
using System.Windows.Forms;
using lannevik.Transform;
using lannevik.Types;

namespace lannevik.Generic.Sort
   { 
    /// <summary>
    /// Holds the merge step only. Callers must pass two runs already ordered by the same comparer,
    /// because neither method sorts its inputs.
    /// </summary>
    public class MergeSort
        { 
        
        public static List<T> Merge<T>(List<T> Left, List<T> Right, Func<object, object, int> Comparer)
        { 

        int I, J;

        List<T> MergedList = new List<T>();

        I = 0;
        J = Left.Count;
        int K = 0;
        int RightCount = Right.Count;

        // Needed because the do-while runs its body once before testing. With both lists empty,
        // the final else would read Right[0] and throw.
        if (J == 0 && RightCount == 0)
            return MergedList;

            do
            { 
                if (I < J && K < RightCount)
                    { 

                    // Using <= rather than < is what keeps ties in their original order.
                    if ( Comparer ( Left [ I ], Right [ K ] ) <= 0 )
                    { 
                    MergedList.Add(Left[ I ]);
                    I ++ ;
                    }
                    else
                    { 
                    MergedList.Add(Right [ K ]);
                    K ++;
                    }

                    }

                else 

                    if (I < J)
                    { 
                    // Only one side still has items here, so this drains the left side, and
                    // otherwise the right.
                    MergedList.Add(Left[ I ]);
                    I ++;
                    }
                    else 
                    { 
                    MergedList.Add(Right [ K ]);
                    K ++;
                    }

            }while (I < J || K < RightCount );

        return MergedList;

        }

        /// <summary>
        /// Same merge as above, but only the keys decide the order. Each object moves with the key
        /// at the same index, so LeftObjects and RightObjects must be at least as long as their key
        /// lists. Returned key i and MergedObjects[i] stay a pair, and the object lists are never
        /// compared.
        /// </summary>
        public static List<K> Merge<K, O>(List<K> LeftKeys, List<K> RightKeys, List<O> LeftObjects, List<O> RightObjects, Func<object, object, int> Comparer, out List<O> MergedObjects)
        { 

        int I, J;

        List<O> objects = new List<O>();
        List<K> Keys = new List<K>();

        I = 0;
        J = LeftKeys.Count;
        int RightIndex = 0;
        int RightCount = RightKeys.Count;

        // The out parameter must be assigned on this early path too, here with an empty list.
        if (J == 0 && RightCount == 0)
            { 
            MergedObjects = objects;
            return Keys;
            }

            do
            { 
                if (I < J && RightIndex < RightCount)
                    { 

                    if ( Comparer ( LeftKeys [ I ], RightKeys [ RightIndex ] ) <= 0 )
                    { 
                    Keys.Add(LeftKeys[ I ]);
                    objects.Add(LeftObjects [ I ]);
                    I ++ ;
                    }
                    else
                    { 
                    Keys.Add(RightKeys [ RightIndex ]);
                    objects.Add(RightObjects [ RightIndex ]);
                    RightIndex ++;
                    }

                    }

                else 

                    if (I < J)
                    { 
                    Keys.Add(LeftKeys[ I ]);
                    objects.Add(LeftObjects [ I ]);
                    I ++;
                    }
                    else 
                    { 
                    Keys.Add(RightKeys [ RightIndex ]);
                    objects.Add(RightObjects [ RightIndex ]);
                    RightIndex ++;
                    }

            }while (I < J || RightIndex < RightCount );

        
        
        
        
        MergedObjects = objects;

        return Keys;

        }

        }


    /// <summary>
    /// Ready-made comparison functions that return a negative, zero or positive int. The Descending
    /// variants reverse the order by swapping the arguments or negating the result.
    /// </summary>
    public static class Comparer
        {

        // operates on a value type.. such as a bool..
        public static int BoolAscending(dynamic Left, dynamic Right)
        {
            // Both arguments are cast to bool, and bool.CompareTo orders false before true. The
            // casts fail for an argument that isn't a bool.
            return ( (bool)Left ).CompareTo( (bool)Right );
        }

        public static int DateAscending(dynamic Left, dynamic Right)
        {
            // CompareTo is bound at run time on Left's actual type, so this works for any type
            // whose CompareTo accepts Right.
            return Left.CompareTo(Right);
        }

        public static int DateDescending(Date Left, Date Right)
        {
            return Right.CompareTo(Left);
        }

        public static int TimeAscending(Time Left, Time Right)
        {
            return Left.CompareTo(Right);
        }


        public static int TimeDescending(Time Left, Time Right)
        {
            return Right.CompareTo(Left);
        }


        public static int DateTimeAscending(DateTime Left, DateTime Right)
        {
            return Left.CompareTo(Right);
        }

        public static int DateTimeDescending(DateTime Left, DateTime Right)
        {
            return Right.CompareTo(Left);
        }

        public static int StringAscending(string Left, string Right)
        {

            // A null string is treated as empty, so null and "" compare equal and both sort first.
            if (Left == null)
                Left = "";

            if (Right == null)
                Right = "";

            return Left.CompareTo(Right);
        }

        public static int StringAscendingCaseInsensitive ( string Left, string Right )
            { 
            // Both sides are lowercased before comparing, so "Apple" and "apple" compare equal.
            return Left.ToLower ().CompareTo ( Right.ToLower ());
            }

        public static int StringDescending(string Left, string Right)
        {


            return -Left.CompareTo(Right);
        }


        /// <summary>
        /// The subtraction gives the sign directly. For example, 3 and 7 give -4, so Left comes
        /// first.
        /// </summary>
        public static int IntAscending        ( int Left, int Right ){ return Left - Right; }
        public static int IntDescending        ( int Left, int Right){ return Right - Left; }

        /// <summary>
        /// Both arguments are converted to long at run time, so the comparison is done by the
        /// long overload below.
        /// </summary>
        public static int LongAscending ( dynamic Left, dynamic Right )
        { 

        return LongAscending ( (long)Left, (long)Right );

            }

        public static int LongAscending  ( long Left, long Right ){ return Left.CompareTo ( Right ); }       // max is 9,223,372,036,854,775,807 
        public static int LongDescending ( long Left, long Right ){ return -Left.CompareTo (Right ); }


        public static int FloatAscending       ( float Left, float Right){ return Left.CompareTo ( Right ) ;   }

        public static int DecimalAscending     ( decimal Left, decimal Right  ) { return Left.CompareTo ( Right ) ;   }
        public static int DecimalDescending    ( decimal Left, decimal Right  ) { return -Left.CompareTo ( Right   ); }
                                     

        /// <summary>
        /// Overload of DateTimeAscending for Date arguments. The argument types decide at compile
        /// time which overload runs.
        /// </summary>
        public static int DateTimeAscending    ( Date Left, Date Right ){ return Left.CompareTo ( Right ) ; }

        }



    /// <summary>
    /// Adapts a Comparison&lt;T&gt; to compare two ListView rows on one column. The value comes
    /// either from the cells' Tag or from parsing their text as T.
    /// </summary>
    public class Comparer<T>
        {
        private Comparison<T> comparer_callback;

        Type value_type;

        /// <summary>
        /// Sub-item index that both row comparers read. Set it before sorting; its default of 0 is
        /// the first column.
        /// </summary>
        public int compare_index;



        public Comparer(Comparison<T> Comparer)
        { 
        value_type = typeof ( T  );

        comparer_callback = Comparer;
        }

        /// <summary>
        /// Expects each cell's Tag to already hold a T. The cast fails for anything else, and that
        /// failure is not caught here.
        /// </summary>
        public int ListViewItemTagComparer(ListViewItem Left, ListViewItem Right)
        {
            T LeftValue = (T)Left.SubItems[compare_index].Tag;
            T RightValue = (T)Right.SubItems[compare_index].Tag;

            return comparer_callback(LeftValue, RightValue );
        }

        public int ListViewItemTextComparer(ListViewItem Left, ListViewItem Right)
        { 
            T Leftvalue, Rightvalue;

            Type type = typeof(T);

            try
            {
                // Value types and strings are parsed by TransformString.ToTypeof. Any other T must
                // have a public constructor taking the trimmed text, which Activator calls.
                if (type.IsValueType || type == typeof(string))
                { //then convert 

                    Leftvalue = TransformString.ToTypeof<T>(Left.SubItems[compare_index].Text.Trim());
                    Rightvalue = TransformString.ToTypeof<T>(Right.SubItems[compare_index].Text.Trim());
                    
                }
                else
                    { 
                    Leftvalue = (T)Activator.CreateInstance(value_type, Left.SubItems[compare_index].Text.Trim());
                    Rightvalue = (T)Activator.CreateInstance(value_type, Right.SubItems[compare_index].Text.Trim());
                    }
            }
            catch (Exception)
            { 
                // Cells that do not convert sort before cells that do, and equal to each other.
                bool LeftConverts = Converts(Left);
                // The exception does not say which cell failed, so Converts retries each one
                // alone. Example: Left "n/a" fails and Right "12" converts, giving false against
                // true and a result of -1, so Left comes first.
                bool RightConverts = Converts(Right);
                return LeftConverts == RightConverts ? 0 : (LeftConverts ? 1 : -1);
            }


            return comparer_callback(Leftvalue, Rightvalue);
        }

        /// <summary>
        /// Repeats the conversion path of ListViewItemTextComparer on a single row and discards the
        /// value; only whether it threw matters.
        /// </summary>
        private bool Converts(ListViewItem Item)
        {
            try
            {
                if (value_type.IsValueType || value_type == typeof(string))
                    TransformString.ToTypeof<T>(Item.SubItems[compare_index].Text.Trim());
                else
                    Activator.CreateInstance(value_type, Item.SubItems[compare_index].Text.Trim());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        }
    }
