namespace lannevik.Generics
{
    /// <summary>
    /// basic standard comparers
    /// </summary>
    public static class BasicComparers
    {
        /// <summary>
        /// Compare bool values (that are each boxed as a "bool" .. beware of null values
        /// </summary>
        /// <param name="Left"></param>
        /// <param name="Right"></param>
        /// <returns></returns>
        public static int BoolAscending(object Left, object Right)
        {
            // false sorts before true. Both arguments must hold a bool.
            return ((bool)(dynamic)Left).CompareTo((bool)(dynamic)Right);
        }
        /// <summary>
        /// Compare types of lannevik.Types.Date that are packed into an object boxing
        /// </summary>
        /// <param name="Left"></param>
        /// <param name="Right"></param>
        /// <returns></returns>
        public static int DateAscending(object Left, object Right)
        {
            // CompareTo is bound at runtime, so both arguments must be non-null and Left's type
            // must accept Right.
            return ((dynamic)Left).CompareTo((dynamic)Right);
        }
        /// <summary>
        /// Compare lannevik.types.date, for direct use (would need a boxing container to use CompareTo())
        /// </summary>
        /// <param name="Left"></param>
        /// <param name="Right"></param>
        /// <returns></returns>
        public static int DateDescending(this lannevik.Types.Date Left, lannevik.Types.Date Right)
        {
            // Order is reversed by swapping the arguments.
            return Right.CompareTo(Left);
        }
        /// <summary>
        /// Compare lannevik.Types.Time values
        /// </summary>
        /// <param name="Left"></param>
        /// <param name="Right"></param>
        /// <returns></returns>
        public static int TimeAscending(this lannevik.Types.Time Left, lannevik.Types.Time Right)
        {
            return Left.CompareTo(Right);
        }
        public static int TimeDescending(this lannevik.Types.Time Left, lannevik.Types.Time Right)
        {
            return Right.CompareTo(Left);
        }
        public static int DateTimeAscending(System.DateTime Left, System.DateTime Right)
        {
            return Left.CompareTo(Right);
        }
        public static int DateTimeDescending(System.DateTime Left, System.DateTime Right)
        {
            return Right.CompareTo(Left);
        }
        public static int StringAscending(string Left, string Right)
        {
            // null compares equal to "" and sorts before non-empty text. string.CompareTo uses the
            // current culture.
            if (Left == null)
                Left = "";
            if (Right == null)
                Right = "";
            return Left.CompareTo(Right);
        }

        public static int StringAscendingCaseInsensitive(string Left, string Right)
        {
            // ToLower uses the current culture. Both arguments must be non-null.
            return Left.ToLower().CompareTo(Right.ToLower());
        }

        public static int StringDescending(string Left, string Right)
        {
            return -Left.CompareTo(Right);
        }

        public static int IntAscending(int Left, int Right)
        {
            // Returns the difference, not just -1, 0 or 1: (3, 7) gives -4.
            return (Left - Right);
        }

        public static int IntDescending(int Left, int Right)
        {
            return (Right - Left);
        }
        public static int LongAscending(object Left, object Right)
        {
            // Both arguments are converted to long, so the long overload below compares them.
            return BasicComparers.LongAscending((long)(dynamic)Left, (long)(dynamic)Right);
        }
        public static int LongAscending(long Left, long Right)
        {
            return Left.CompareTo(Right);
        }
        public static int LongDescending(long Left, long Right)
        {
            return -Left.CompareTo(Right);
        }
        public static int FloatAscending(float Left, float Right)
        {
            // float.CompareTo orders NaN below every number and equal to NaN.
            return Left.CompareTo(Right);
        }
        public static int DecimalAscending(decimal Left, decimal Right)
        {
            return Left.CompareTo(Right);
        }

        public static int DecimalDescending(decimal Left, decimal Right)
        {
            return -Left.CompareTo(Right);
        }
        /// <summary>
        /// Takes Date despite its name; the overload is chosen by argument type.
        /// </summary>
        public static int DateTimeAscending(lannevik.Types.Date Left, lannevik.Types.Date Right)
        {
            return Left.CompareTo(Right);
        }
    }
}
