/*
 * Reads Wi-Fi connection profile names through the Windows Runtime NetworkInformation API.
 */
using Windows.Networking.Connectivity;
using System.Collections.Generic;

namespace lannevik.Sys.Network
{
    public class Wifi
    {
        /// <summary>
        /// Returns the name of the internet connection profile when it is a WLAN profile, and null
        /// when there is no such profile or it is not Wi-Fi.
        /// </summary>
        public static string GetSSID()
        {
            ConnectionProfile cpro = NetworkInformation.GetInternetConnectionProfile();
            if (cpro != null && cpro.IsWlanConnectionProfile)
                return cpro.ProfileName;

            return null;
        }

        /// <summary>
        /// Collects the names of every WLAN profile the system reports, in the order the system
        /// returns them.
        /// </summary>
        public static List<string> GetWifiList()
        {
            IReadOnlyList<ConnectionProfile> wifiList =  NetworkInformation.GetConnectionProfiles();
            List<string> wifilst = new List<string>();


            for (int i = 0; i < wifiList.Count; i++)
            {
                if ( wifiList[i].IsWlanConnectionProfile)
                    wifilst.Add(wifiList[i].ProfileName);
            }

            return wifilst;
        }

    }
}
