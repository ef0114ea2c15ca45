/*
 * Stops the guide pointer on the control host while it is pointing and the marking data manager
 * allows the GuidePointer operation. Kado mode is the only extra status allowed, and the default
 * error rejection applies.
 */
using static LmCore.CommonFeatures;
using LmCore.MarkingData;

namespace Navi.Commands
{
    public class StopGuidePointerCommand
        : MarkerOperationCommand
    {
        public StopGuidePointerCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.Kado;
        }

        protected override bool CanOperate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            if (!hostStatus.IsGuidePointing)
                return false;

            return MarkingDataManager.CanOperate(ExecutableOperationId.GuidePointer);
        }

        protected override void Operate(Navi.Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.StopGuidePointer();
        }
    }
}
