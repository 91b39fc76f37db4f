/*
 * Describes one filter condition for a database query: the column to test, the value to compare
 * against, and the comparison, which defaults to Equal.
 */
#pragma warning disable 1591

namespace lannevik.Database {
    public class QueryItem {
        public string               ColumnName;
        public object               Value;
        public QueryCompareType     CompareType;

        public QueryItem(string ColumnName, object Value, QueryCompareType QueryCompareType = QueryCompareType.Equal) {
            this.ColumnName         = ColumnName;
            this.Value              = Value;
            this.CompareType        = QueryCompareType;
        }        
    }
}
