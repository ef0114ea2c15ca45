using System;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// HostStatus extension methods.
    /// </summary>
    public static class HostStatusExtensionMethods
    {
        /// <summary>
        /// Is used by the navigation client to control the device.
        /// </summary>
        /// <param name="status">the source <see cref="HostStatus"/>.</param>
        /// <param name="allowIdle">Whether to allow "Idle".</param>
        /// <returns>true if it is controllable, false otherwise.</returns>
        /// <exception cref="ArgumentNullException">status is null.</exception>
        public static bool CanControlByNavi(this HostStatus status, bool allowIdle = false)
        {
            // Checks run in order: remote control, IsKadoStatus, then Idle unless allowIdle. Any
            // match denies control.
            if (status == null) throw new ArgumentNullException(nameof(status));

            if (status.RemoteStatus == RemoteStatus.RemoteControl)
                return false;

            if (status.IsKadoStatus)
                return false;

            if (!allowIdle && status.MarkingStatus == MarkingStatus.Idle)
                return false;

            return true;
        }

        public static MarkerUnitInfo.LaserPumpType GetLaserPumpType(this HostStatus status)
            => status?.LaserPumpStatus?.LaserPumpType ?? MarkerUnitInfo.LaserPumpType.None;

        public static bool GetMaintenanceOut(this HostStatus hostStatus, IFunctionLimitChecker funcLimChecker)
        {
            // An unsupported feature gives false before the terminal is read. A null status reads
            // as 0, and only exactly 1 counts as on.
            if (funcLimChecker.IsNotSupported(MarkingData.FunctionLimitKeys.MaintenanceOut)) return false;

            uint binaryBits = hostStatus?.TerminalOutput?.Get(MarkerUnitInfo.TerminalKey.MaintenanceOut) ?? 0;

            return 1u == binaryBits;
        }
        /// <summary>
        /// A null status or a null connection status counts as offline.
        /// </summary>
        public static bool IsConnectionAlive(this HostStatus status)
            => ConnectionStatus.Online == (status?.ConnectionStatus ?? ConnectionStatus.Offline);
    }
}
