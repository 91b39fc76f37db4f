// Stand-in for the UWP API Windows.Networking.Connectivity (NetworkInformation, ConnectionProfile),
// which does not exist outside Windows 10. Only the members lannevik's Wifi class calls. A profile
// here is one network interface of this machine that is up (the loopback left out): its
// ProfileName is the interface name (Linux has no profile names of its own), and it counts as
// wireless when the system says so (Linux: /sys/class/net/NAME/wireless exists).
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;

namespace Windows.Networking.Connectivity
{
    public class ConnectionProfile
    {
        internal NetworkInterface Interface;

        public string ProfileName { get { return Interface.Name; } }

        public bool IsWlanConnectionProfile
        {
            get
            {
                return Interface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                    || Directory.Exists("/sys/class/net/" + Interface.Name + "/wireless");
            }
        }
    }

    public static class NetworkInformation
    {
        public static IReadOnlyList<ConnectionProfile> GetConnectionProfiles()
        {
            List<ConnectionProfile> list = new List<ConnectionProfile>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    list.Add(new ConnectionProfile() { Interface = nic });
            }
            return list;
        }

        /// <summary>
        /// The profile whose interface has a default gateway, null when none has.
        /// </summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            foreach (ConnectionProfile profile in GetConnectionProfiles())
            {
                if (profile.Interface.GetIPProperties().GatewayAddresses.Count > 0)
                    return profile;
            }
            return null;
        }
    }
}
