// Stand-in for the 32feet.NET Windows pairing callback types (BluetoothWin32Authentication and its
// event arguments), which InTheHand.Net.Bluetooth 4.x no longer has. Only the members VeltaLor's
// Hardware calls are here. No Windows Bluetooth stack is present, so no pairing request ever
// arrives and the handler is never called.
using System;

namespace InTheHand.Net.Bluetooth
{
    /// <summary>
    /// Registers a handler for pairing requests until disposed.
    /// </summary>
    public class BluetoothWin32Authentication : IDisposable
    {
        private EventHandler<BluetoothWin32AuthenticationEventArgs> handler;

        public BluetoothWin32Authentication(EventHandler<BluetoothWin32AuthenticationEventArgs> handler)
        {
            this.handler = handler;
        }

        public void Dispose()
        {
            handler = null;
        }
    }

    /// <summary>
    /// How the remote device asks to pair (the package holds this type only internally).
    /// </summary>
    public enum BluetoothAuthenticationMethod
    {
        Legacy,
        NumericComparison,
        Passkey,
    }

    /// <summary>
    /// One pairing request: what the remote device asks for, and the handler's answer.
    /// </summary>
    public class BluetoothWin32AuthenticationEventArgs : EventArgs
    {
        public BluetoothAuthenticationMethod AuthenticationMethod { get; set; }
        public bool JustWorksNumericComparison { get; set; }
        public uint? NumberOrPasskey { get; set; }
        public uint? ResponseNumberOrPasskey { get; set; }
        public bool Confirm { get; set; }
        public string Pin { get; set; }
    }
}
