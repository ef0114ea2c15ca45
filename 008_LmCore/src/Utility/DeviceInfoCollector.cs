/*
 * Returns the USB device array exactly as InvariableNaviCommands.ListUsbDevices gives it, without
 * filtering or reordering.
 */
using VeltaLor;
using LmCore.Session;

namespace LmCore.Utility
{
    /// <summary>
    /// デバイス情報収集ヘルパ
    /// </summary>
    public static class DeviceInfoCollector
    {
        /// <summary>
        /// USB_DEVICE構造体の配列を返す。
        /// </summary>
        /// <remarks>配列先頭の要素（0）はシステムで記録されているデバイス。</remarks>
        public static USB_DEVICE[] GetUSBDevices()
        {
            return InvariableNaviCommands.ListUsbDevices();
        }
    }
}
