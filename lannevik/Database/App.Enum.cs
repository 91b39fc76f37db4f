/*
 * Record persistence states and sort directions; a default value is Unchanged or None.
 */
namespace lannevik.Database {
    public enum RecordStatus { Unchanged, Stored, New };
    public enum SortOrder { None, Ascending, Descending };
}
