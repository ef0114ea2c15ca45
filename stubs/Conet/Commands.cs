// Stand-in for the maker's Conet library (namespace Conet.Commands): the options of the Ethernet
// device search that Navi's ConnectivityHelper sets.
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Conet.Commands
{
    /// <summary>
    /// Options of the Ethernet device search.
    /// </summary>
    public class EthernetSearchOptions
    {
        /// <summary>
        /// Whether the search asks for the WD (status) data of each device.
        /// </summary>
        public bool UseConfigWDSearch { get; set; }

        /// <summary>
        /// The local address the search is sent from.
        /// </summary>
        public string LocalIp { get; set; }

        /// <summary>
        /// The IPv4 addresses of the local network interfaces that are up, loopback excluded.
        /// </summary>
        /// <returns>the addresses as text</returns>
        public static string[] GetVaildIp()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString())
                .ToArray();
        }
    }
}
