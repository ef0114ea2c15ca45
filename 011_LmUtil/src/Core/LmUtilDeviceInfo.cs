/*
 * Holds a device name, settable only within the assembly, and derives the model name and serial
 * number from it through LmpdName on every read.
 */
using LmCore.Utility;

namespace LmUtil.Core
{
    public class LmUtilDeviceInfo
    {
        private string _deviceName;

        public string DeviceName
        {
            get { return this._deviceName; }
            internal set { this._deviceName = value; }
        }

        public string ModelName
        {
            get { return LmpdName.ToModelName(this._deviceName); }
        }

        public string SerialNumber
        {
            get { return LmpdName.ToSerialNumber(this._deviceName); }
        }
    }
}
