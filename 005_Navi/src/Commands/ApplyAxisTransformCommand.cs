/*
 * Sends an axis transform setting to the control host. It runs only in Standby or InterlockOpen,
 * under any error type, and only while CommonFeatures.CanEditByAdmin is true.
 */
using LmCore.MarkingData;

namespace Navi.Commands
{
    internal class ApplyAxisTransformCommand
        : GenericMarkerOperationCommand<AxisTransformSetting?>
    {
        public ApplyAxisTransformCommand()
            : base(true)
        {
            // With None, each of the data-load, remote, backup/restore and Kado states blocks this
            // command in the base CanExecute.
            this.AllowableStatus = AllowableStatusType.None;
            this.AllowableMarkingStatus = new LmCore.Session.MarkingStatus[]
            {
                LmCore.Session.MarkingStatus.Standby,
                LmCore.Session.MarkingStatus.InterlockOpen,
            };

            this.ToAcceptAllErrorTypes();
        }

        protected override bool CanOperate(AxisTransformSetting? parameter, Navi.Utilities.ObservableHostStatus hostStatus)
            => LmCore.CommonFeatures.CanEditByAdmin;

        protected override void Operate(AxisTransformSetting? parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            // A null parameter fails this pattern test, so nothing is sent.
            if (parameter is AxisTransformSetting x)
            {
                hostStatus.ControlHost?.ApplyAxisTransformValues(x);
            }
        }
    }
}
