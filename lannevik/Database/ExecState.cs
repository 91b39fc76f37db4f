/*
 * Status codes that SeOS methods return for expected outcomes instead of throwing, plus a Success
 * property that always yields Ok.
 */
namespace lannevik.Database
{
    public partial class SeOS
    {
        #region ExecState

        /// <summary>
        /// NotFound and FoundMultiple are what the single-record lookups return when a query
        /// matches zero records or several.
        /// </summary>
        public enum ExecState
        {
            Ok = 0x0000,                //  0
            Failure = 0x2800,             //  10240
            CollectionAlreadyExists = 0x000A,           // 10
            IndexAlreadyExists = 0x000B,             // 11
            UnknownCollection = 0x0014,             // 20
            UnknownFieldname = 0x0015,               // 21
            NotFound = 0x2864,            //  10340
            FoundMultiple = 0x2865            // 10341
        }

        /// <summary>
        /// The state a call returns when it succeeded.
        /// </summary>
        public ExecState Success
        {
            get { return ExecState.Ok; }
        }

        #endregion ExecState
    }
}
