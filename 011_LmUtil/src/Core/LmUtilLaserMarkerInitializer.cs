/*
 * Supplies the default parts a laser marker uses: empty device info, a command channel, a file
 * operator and status polling. Every method is virtual, so a subclass can swap in other parts, and
 * the device info argument is accepted but not used here.
 */
using VeltaLor;
using LmCore.Session;

namespace LmUtil.Core
{
    internal class LmUtilLaserMarkerInitializer
    {
        public virtual LmUtilDeviceInfo InitializeDeviceInfo()
        {
            return new LmUtilDeviceInfo
            {
                DeviceName = string.Empty,
            };
        }

        public virtual INaviCommands InitializeNaviCommands(LmUtilDeviceInfo deviceInfo)
        {
            return new NaviCommands(new VeltaLor.Commands());
        }

        public virtual FileOperator InitializeFileOperator(LmUtilDeviceInfo deviceInfo, INaviCommands naviCommands)
        {
            return new FileOperatorImpl(naviCommands);
        }

        public virtual HostStatusPolling InitializeHostStatusPolling(INaviCommands naviCommands)
        {
            // Null is passed as the second polling argument.
            return new HostStatusPolling(naviCommands, null);
        }
    }
}
