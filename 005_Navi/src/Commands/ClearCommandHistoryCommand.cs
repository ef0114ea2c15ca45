/*
 * Clears the control host's communication log. It is allowed only in Standby, with no data-load,
 * remote, backup/restore or Kado state, and under the default error rejection.
 */
namespace Navi.Commands
{
    public class ClearCommandHistoryCommand
        : MarkerOperationCommand
    {
        public ClearCommandHistoryCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }

        protected override bool CanOperate(Navi.Utilities.ObservableHostStatus hostStatus) => true;

        protected override void Operate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.ClearCommunicationLog();
        }
    }
}
