/*
 * Two commands start a guide view on the control host, and both run in Standby only. The first
 * requires an open current file. It resolves flying mode, direction and delay distance from the
 * root's common flying setting and the target file's own setting, may switch the guide to run
 * forever, and passes a pitch-mark length only in one-draw modes. The second forwards a
 * point-irradiation parameter unchanged.
 */
using static LmCore.CommonFeatures;
using LmCore.MarkingData;
using System;

namespace Navi.Commands
{
    public class StartGuideViewCommand
        : GenericMarkerOperationCommand<Tuple<GuideViewCommandParameter, int>>
    {
        public StartGuideViewCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }

        protected override bool CanOperate(Tuple<GuideViewCommandParameter, int> parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            // The parameter's own file may differ from this current file; isCurrentFile below
            // tells the host whether they match.
            if (MarkingDataManager.GetCurrentFile() is null)
                return false;

            return MarkingDataManager.CanOperate(ExecutableOperationId.GuideView);
        }

        protected override void Operate(Tuple<GuideViewCommandParameter, int> parameter, Navi.Utilities.ObservableHostStatus hostStatus)
        {
            var guideViewParameter = parameter.Item1;

            // These defaults, NotSet and 0, are sent when the root has no common flying setting.
            var mode = FlyingModeOptions.NotSet;
            var dir = FlyingDirectionOptions.NotSet;
            var delayDistance = 0;

            var myRoot = MarkingDataManager.MyRoot;
            var commonFlyingSetting = myRoot?.FlyingSetting;
            var flyingSetting = guideViewParameter.ParentFile?.FlyingSetting;
            if (commonFlyingSetting is not null)
            {
                // Each value comes from OverridingFlyingSetting, given the common setting and the
                // file's setting, which may be null.
                mode = OverridingFlyingSetting.GetMode(commonFlyingSetting, flyingSetting);
                dir = OverridingFlyingSetting.GetDirection(commonFlyingSetting, flyingSetting);
                delayDistance = OverridingFlyingSetting.GetDelayDistance(commonFlyingSetting, flyingSetting);
            }

            if (guideViewParameter.IsGuideConfigRunForever)
            {
                hostStatus.ControlHost?.SetGuideConfigRunForever(1);
            }

            var pitchMarkMaxLengthToDraw = 0;
            // Item2 is used only for OneDarw and GuideOneDarw; every other mode sends 0.
            if (GuideViewMode.OneDarw == guideViewParameter.GuideViewMode
                || GuideViewMode.GuideOneDarw == guideViewParameter.GuideViewMode)
            {
                pitchMarkMaxLengthToDraw = parameter.Item2;
            }

            // True when the parameter's parent file equals the manager's current file.
            bool isCurrentFile = (guideViewParameter.ParentFile == MarkingDataManager.GetCurrentFile());

            hostStatus.ControlHost?.GuideView(guideViewParameter, isCurrentFile, mode, dir, delayDistance, pitchMarkMaxLengthToDraw);
        }
    }

    /// <summary>
    /// Forwards the parameter unchanged; unlike the command above, it needs no current file, only
    /// permission for the GuideView operation.
    /// </summary>
    public class StartGuideViewForPointIrradiationCommand
        : GenericMarkerOperationCommand<GuideViewCommandParameter>
    {
        public StartGuideViewForPointIrradiationCommand()
            : base(true)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }

        protected override bool CanOperate(GuideViewCommandParameter parameter, Utilities.ObservableHostStatus hostStatus)
        {
            return MarkingDataManager.CanOperate(ExecutableOperationId.GuideView);
        }

        protected override void Operate(GuideViewCommandParameter parameter, Utilities.ObservableHostStatus hostStatus)
        {
            hostStatus.ControlHost?.GuideViewForPointIrradiation(parameter);
        }
    }

}
