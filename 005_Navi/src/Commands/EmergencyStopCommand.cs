/*
 * Sends an emergency stop to the control host under any error type and in any marker state. Its
 * gate check replaces the base one, so the command stays enabled even while another operation
 * executes or awaits a status change. It is withheld only during abort.
 */
namespace Navi.Commands
{
    public class EmergencyStopCommand
        : MarkerOperationCommand
    {
        public EmergencyStopCommand()
            : base(true)
        {
            this.ToAcceptAllErrorTypes();
        }

        protected override bool CanOperate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            return true;
        }

        protected override bool HostStatusCheck(MarkerOperationSharedGate gate, Utilities.ObservableHostStatus hostStatus)
        {
            // 非常停止中はOFF
            if (hostStatus.IsAbortStatus)
                return false;

            return true;
        }

        protected override void Operate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            if (hostStatus.IsAbortStatus)
                return;

            hostStatus.ControlHost?.EmergencyStop();
        }
    }
}
