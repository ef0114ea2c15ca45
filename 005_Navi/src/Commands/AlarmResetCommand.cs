/*
 * Asks the control host to reset its alarm. Any error type, any marker state and every status
 * allowance are accepted, so only the shared gate and connection checks can block it.
 */
namespace Navi.Commands
{
    public class AlarmResetCommand : MarkerOperationCommand
    {
        public AlarmResetCommand()
            : base(true)
        {
            ToAcceptAllErrorTypes();
        }

        protected override bool CanOperate(Navi.Utilities.ObservableHostStatus hostStatus) => true;

        protected override void Operate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.AlarmReset();
        }
    }
}
