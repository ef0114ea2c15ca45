/*
 * Represents a USB connection choice. Open uses the device name given at construction, and two
 * instances count as the same only when their names compare ordinally equal. Peeking is reported
 * as unavailable.
 */
namespace LmCore.Session
{
    public class UsbConnectionMethod : ConnectionMethod
    {
        #region Private Declare

        private readonly string _deviceName = null;

        #endregion Private Declare

        #region Constructer

        public UsbConnectionMethod(string deviceName)
            : base(LmData.Properties.Constants.Default.ConnectionStringUsb)
        {
            _deviceName = deviceName;
        }

        #endregion Constructer

        #region Public Method

        internal override bool Open(INaviCommands commands)
        {
            return commands.OpenUsbByName(_deviceName);
        }

        #endregion Public Method

        #region Protected Method

        protected override bool IsSame(ConnectionMethod m)
        {
            UsbConnectionMethod usb = m as UsbConnectionMethod;
            if (null != usb)
            {
                // A null name on either side is passed to StringHelper.CompareOrdinal as is; a
                // non-USB ConnectionMethod yields false below.
                return LmCore.Utility.StringHelper.CompareOrdinal(_deviceName, usb._deviceName);
            }
            return false;
        }

        protected override bool CanPeek()
        {
            return false;
        }

        #endregion Protected Method

        #region Public Override Method

        public override string ToString()
        {
            return LmData.Properties.Resources.RES_ConnectionTypeNameUsb;
        }

        #endregion Public Override Method
    }
}
