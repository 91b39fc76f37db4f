/*
 * A record base whose store-taking constructor draws its LUID from that store's system counter.
 */
namespace lannevik.Database
{
    public partial class SeOS
    {
        public class LUIDRecord : LUIDRecordBase
        {
            public LUIDRecord()
            {
            }

            public LUIDRecord(SeOS SeOS)
            {
                LUID = SeOS.system_luid.NextId();
            }
        }
    }
}
