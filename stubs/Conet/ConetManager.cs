// Stand-in for the maker's Conet library (namespace Conet): the search manager and the resource
// loader that Navi's ConnectivityHelper calls. There is no Conet network search here, so the
// manager finds no device.
using System.Collections.Generic;
using Conet.Commands;
using Conet.Devices;

namespace Conet
{
    /// <summary>
    /// Searches the network for devices with the given Ethernet options.
    /// </summary>
    public class ConetManager
    {
        /// <summary>
        /// Options of the Ethernet search.
        /// </summary>
        public EthernetSearchOptions EtherOptions { get; } = new EthernetSearchOptions();

        /// <summary>
        /// Searches for devices from <see cref="EthernetSearchOptions.LocalIp"/>. Without the
        /// device search protocol no device answers, so the list is empty.
        /// </summary>
        /// <returns>the devices found</returns>
        public IList<Device> GetDevices()
        {
            return new List<Device>();
        }
    }

    /// <summary>
    /// The resources (device definitions) the search works with.
    /// </summary>
    public static class ConetResource
    {
        /// <summary>
        /// The kind of application that loads the resources.
        /// </summary>
        public enum BootAppType
        {
            Host,
        }

        /// <summary>
        /// (Re)loads the resources for an application type. The stand-in has no device
        /// definitions to load.
        /// </summary>
        /// <param name="appType">application type</param>
        /// <param name="path">resource folder, empty for the default</param>
        public static void Load(BootAppType appType, string path)
        {
        }
    }
}
