/*
 * Save makes each record write flush the container; Caching leaves flushing to later calls.
 */
namespace lannevik.Database
{
    public partial class SeOS
    {
        public enum StorageModes
        {
            Save = 1,
            Caching = 2
        }
    }
}
