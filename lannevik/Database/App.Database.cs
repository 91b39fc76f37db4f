/*
 * Declares the ten distinct comparison operators a query condition can use; every later member
 * reuses one of their values.
 */
using System.Linq.Expressions;


using lannevik.Types;
using lannevik.Universal;
using lannevik.Database;



namespace lannevik.Database {
    public enum QueryCompareType { Equal, Like, Unlike, LessThen, LessThanOrEqual, GreaterThan, GreaterThanOrEqual, Unequal, StartsWith, EndsWith,
        // Other spellings of the same ten operators (SeOS, PureDoMOS, Mongo2x/DataTie).
        Less = LessThen, LessEqual = LessThanOrEqual, Bigger = GreaterThan, BiggerEqual = GreaterThanOrEqual,
        Contains = Like, NotContains = Unlike, Start = StartsWith, End = EndsWith,
        LessOrEqual = LessThanOrEqual, Greater = GreaterThan, GreaterOrEqual = GreaterThanOrEqual, NotEqual = Unequal,
        /// <summary>
        /// Upper-case forms; LE maps to LessThen and LEQ to LessThanOrEqual, so aliases compare
        /// equal to their target.
        /// </summary>
        EQUAL = Equal, LIKE = Like, LE = LessThen, LEQ = LessThanOrEqual, GR = GreaterThan, GREQ = GreaterThanOrEqual }

}
