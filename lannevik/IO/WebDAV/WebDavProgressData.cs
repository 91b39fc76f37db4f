/*
 * Carries one progress report as two counters, Done out of Total, both set by the constructor.
 */
using System;

namespace lannevik.IO.WebDAV
{
    //+++++++++++++++++++++
    //+ WebDavProgressData +
    //+++++++++++++++++++++
    public class WebDavProgressData
    {
        public long Done;
        public long Total;
        public WebDavProgressData(Int64 Done, Int64 Total)
        {
            this.Done = Done;
            this.Total = Total;
        }
    }
}
