namespace lannevik.Database
{
    /// <summary>
    /// Base class for all loadable / updatable database records
    /// </summary>
    public abstract class LUIDRecordBase
    {
        /// <summary>
        /// Plain public field: nothing here checks its value or uniqueness.
        /// </summary>
        public long LUID;   // the record unique ID representing the unique ID
    }
}
