// Stand-in for the maker's Conet library (namespace Conet.Devices.Commands): the status parts of a
// device record that Navi's ConnectivityDeviceFactory creates empty.
namespace Conet.Devices.Commands
{
    /// <summary>
    /// Status a device reports.
    /// </summary>
    public class DeviceStatus
    {
    }

    /// <summary>
    /// Status of a device as a leaf of its group.
    /// </summary>
    public class LeafStatus
    {
    }
}
