using lannevik.Types;
using System.Collections.Generic;

namespace lannevik.Media.Banner
{
    /// <summary>
    /// A list of banners, a timestamp added.
    /// Is used when sending banner lists over wire.
    /// </summary>
    public class BannerList
    {
        /// <summary>
        /// Timestamp to check wether the list is actual.
        /// </summary>
        public TimeStamp Timestamp = new TimeStamp(2000, 1, 1, 1, 1, 1);

        /// <summary>
        /// The list itslef.
        /// </summary>
        public List<BannerData> Banners = new List<BannerData>();
    }
}
