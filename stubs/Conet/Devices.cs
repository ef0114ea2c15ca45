// Stand-in for the maker's Conet library (namespace Conet.Devices): the device record a search
// returns and its parts, with the members Navi's ConnectivityHelper and ConnectivityDeviceFactory
// use.
using Conet.Devices.Commands;

namespace Conet.Devices
{
    /// <summary>
    /// A device found by a search.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Creates a device record.
        /// </summary>
        public Device(DeviceId id, GroupId groupId, string name, ConnectionInfo connectionInfo, string version,
            string password, DeviceStatus status, LeafStatus leaf, string comment)
        {
            this.Name = name;
            this.ConnectionInfo = connectionInfo;
            this.Product = id == null ? null : new Product(id.ModelId);
        }

        public string Name { get; }

        public ConnectionInfo ConnectionInfo { get; }

        /// <summary>
        /// The product (model) of the device.
        /// </summary>
        public Product Product { get; }

        /// <summary>
        /// The raw WD (status) data the device answered to the search.
        /// </summary>
        public byte[] WdRawData { get; set; } = new byte[0];

        /// <summary>
        /// Re-reads the device's mirrored data. The stand-in keeps no link to a device, so the
        /// record stays as it is.
        /// </summary>
        public void MockReflesh()
        {
        }
    }

    /// <summary>
    /// Model ID and text ID of a device.
    /// </summary>
    public class DeviceId
    {
        public DeviceId(ushort modelId, string id)
        {
            this.ModelId = modelId;
        }

        public ushort ModelId { get; }
    }

    /// <summary>
    /// The group a device belongs to.
    /// </summary>
    public class GroupId
    {
    }

    /// <summary>
    /// The product (model) of a device.
    /// </summary>
    public class Product
    {
        public Product(int productId)
        {
            this.ProductId = productId;
        }

        public int ProductId { get; }
    }

    /// <summary>
    /// How a device is reached.
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// Kind of connection.
        /// </summary>
        public enum Types
        {
            Usb,
            Eth,
        }

        public Types Type { get; set; }

        /// <summary>
        /// The Ethernet address, for <see cref="Types.Eth"/>.
        /// </summary>
        public EthernetInfo Ethernet { get; set; } = new EthernetInfo();

        /// <summary>
        /// Ethernet part of a connection.
        /// </summary>
        public class EthernetInfo
        {
            public string IpAddress { get; set; }
        }
    }
}
