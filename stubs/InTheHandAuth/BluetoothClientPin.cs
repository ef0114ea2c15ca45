// Stand-in for the 32feet.NET BluetoothClient.SetPin member, which InTheHand.Net.Bluetooth 4.x no
// longer has: the PIN is handed to the package's own pairing call instead.
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net.Sockets
{
    /// <summary>
    /// The PIN setting that older BluetoothClient versions held.
    /// </summary>
    public static class BluetoothClientPin
    {
        /// <summary>
        /// Pairs with the device using the PIN, so the following Connect is authenticated.
        /// </summary>
        public static void SetPin(this BluetoothClient client, BluetoothAddress device, string pin)
        {
            BluetoothSecurity.PairRequest(device, pin);
        }
    }
}
