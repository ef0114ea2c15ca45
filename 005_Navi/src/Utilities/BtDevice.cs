/*
 * Serializable holder with a parameterless constructor and one settable Int64 BtAddr property.
 */
namespace Navi.Utilities
{
    [System.Serializable]
    public class BtDevice
    {
        public BtDevice()
        {
        }

        public System.Int64 BtAddr { get; set; }
    }
}
