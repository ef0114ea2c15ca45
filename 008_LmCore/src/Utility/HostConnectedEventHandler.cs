/*
 * Delegate signature for host-connected events carrying HostConnectedEventArgs.
 */
namespace LmCore.Utility
{
    public delegate void HostConnectedEventHandler(object sender, HostConnectedEventArgs e);
}
