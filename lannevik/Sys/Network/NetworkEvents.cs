/*
 * Rewrites the Windows hosts file so that entries tagged for the current Wi-Fi network are active
 * and other tagged entries are commented out. A line is tagged when it contains a word made of
 * "#++" followed by a network name, and the current name comes from Wifi.GetSSID. The file is
 * rewritten only when at least one line changed. AddNetworkEvents subscribes to the system network
 * change events.
 */
namespace lannevik.Sys.Network
{
    using System.Net.NetworkInformation;
    using System;

    public class NetworkEvents
    {
        /// <summary>
        /// Both subscribed handlers have empty bodies.
        /// </summary>
        public void AddNetworkEvents()
        {
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
        }

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
        }

        public void ModifyHosts()
        {
            string ssid, line;
            var modified = false;
            // The hosts file lives under the system folder at drivers\etc\hosts, and rewriting it
            // normally needs administrator rights.
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            path += @"\drivers\etc\hosts";
            var list = new System.Collections.Generic.List<string>();


            ssid = Sys.Network.Wifi.GetSSID();
            // Names are compared in lower case. When not on Wi-Fi an empty name is used, so then
            // only a bare "#++" tag matches.
            if (ssid != null)
                ssid = ssid.ToLower();
            else
                ssid = "";

            using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (var sr = new System.IO.StreamReader(fs))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Contains("#++"))
                    {
                        var x = false;
                        var m = false;

                        foreach (var wd in line.TrimStart().Split(' ', '\t'))
                        {
                            try
                            {
                                if (wd != null && wd != "" && wd.Substring(0, 3) == "#++" && wd.Substring(3).TrimEnd().ToLower() == ssid)
                                {
                                    line = line.TrimStart();
                                    m = true;
                                    if (line[0] == '#')
                                    {
                                        line = line.Substring(1);
                                        x = true;
                                    }
                                }
                            }
                            catch (Exception ex) { }
                        }
                        if (!m && line[0] != '#')
                        {
                            line = "#" + line;
                            x = true;
                        }
                        modified |= x;
                    }
                    list.Add(line);
                }
            }

            // Leaves the file untouched when no line changed.
            if (!modified)
                return;

            // Truncate empties the file, and then every collected line is written back, with
            // untagged lines unchanged.
            using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Truncate, System.IO.FileAccess.Write))
            {
                fs.Position = 0;
                using (var sw = new System.IO.StreamWriter(fs))
                {
                    foreach (var l in list)
                        sw.WriteLine(l);
                }
            }
        }
    }
}
