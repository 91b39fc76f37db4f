/*
 * Holds one query condition: a column name, the value to compare and how to compare them, all set
 * by the constructor.
 */
namespace lannevik.Database
{
    public class QueryItem
    {
        public string ColumnName;
        public object Value;
        public QueryCompareType CompareType;

        public QueryItem(string ColumnName, object Value, QueryCompareType QueryCompareType)
        {
            this.ColumnName = ColumnName;
            this.Value = Value;
            this.CompareType = QueryCompareType;
        }
    }
}
