/*
 * Starts the I/O check test on the control host. It is allowed only in Standby, with no extra
 * status allowances and the default error rejection.
 */
namespace Navi.Commands
{
    public class StartIOCheckTestCommand
        : MarkerOperationCommand
    {
        public StartIOCheckTestCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }

        protected override bool CanOperate(Navi.Utilities.ObservableHostStatus hostStatus) => true;

        protected override void Operate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.StartIOCheckTest();
        }
    }
}
