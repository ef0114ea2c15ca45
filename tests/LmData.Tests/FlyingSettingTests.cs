using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// The override flags of an individual flying setting decide which values win over the common ones.
    /// </summary>
    public class FlyingSettingTests
    {
        [Fact]
        public void ResolversFollowTheStoredOverrideFlags()
        {
            var common = new CommonFlyingSetting(null) { Mode = FlyingModeOptions.STILL };
            var individual = new FlyingSetting(null) { Mode = FlyingModeOptions.FLYING, LineSpeed = common.LineSpeed + 1 };
            individual.OverrideFlags = FlyingOverrideFlagOptions.Mode;

            Assert.Equal(FlyingModeOptions.FLYING, OverridingFlyingSetting.GetMode(common, individual));
            Assert.Equal(common.LineSpeed, OverridingFlyingSetting.GetLineSpeed(common, individual));
        }
    }
}
