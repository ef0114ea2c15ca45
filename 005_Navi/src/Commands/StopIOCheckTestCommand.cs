/*
 * Stops the I/O check test on the control host. It is enabled only while the marker reports
 * TerminalTest, with no extra status allowances and the default error rejection.
 */
using LmCore.Session;

namespace Navi.Commands
{
    public class StopIOCheckTestCommand
        : MarkerOperationCommand
    {
        public StopIOCheckTestCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.AllowableMarkingStatus = new[] { MarkingStatus.TerminalTest };
        }

        protected override bool CanOperate(Navi.Utilities.ObservableHostStatus hostStatus) => true;

        protected override void Operate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.StopIOCheckTest();
        }
    }
}
