using System.Linq.Expressions;


using lannevik.Types;
using lannevik.Universal;
using lannevik.Database;



namespace lannevik.Database {
    /// <summary>
    /// Comparison operators available for query filters.
    /// </summary>
    public enum QueryCompareType { Equal, Like, Unlike, LessThen, LessThanOrEqual, GreaterThan, GreaterThanOrEqual, Unequal, StartsWith, EndsWith }

}
