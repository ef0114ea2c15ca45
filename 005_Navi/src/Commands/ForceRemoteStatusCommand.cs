/*
 * Flips remote suppression on the control host by sending the value that reverses the current
 * IsRemoteSuppressed state. Any error type and any marker state are allowed.
 */
namespace Navi.Commands
{
    public class ForceRemoteStatusCommand
        : MarkerOperationCommand
    {
        public ForceRemoteStatusCommand()
            : base(true)
        {
            this.ToAcceptAllErrorTypes();
        }

        protected override bool CanOperate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            return true;
        }

        protected override void Operate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            // RemoteSurplessの引数は、0:リモートにする、1:リモート解除
            uint mode = hostStatus.IsRemoteSuppressed ? 0u : 1u;
            hostStatus.ControlHost?.RemoteSurpless(mode);
        }
    }
}
