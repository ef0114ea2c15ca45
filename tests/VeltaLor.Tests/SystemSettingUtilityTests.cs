using Xunit;

namespace VeltaLor.Tests
{
    /// <summary>
    /// The MAC address range the service screen takes from the model and the main lot.
    /// </summary>
    public class SystemSettingUtilityTests
    {
        [Fact]
        public void OrdinaryLotGetsItsSeriesRangeWhileZNAndTLotsGetNone()
        {
            var range = SystemSettingUtility.GetMacAddressRange("123A", "LP-RH301S");

            Assert.NotNull(range);
            Assert.Equal((0x0002u, 0x7FFFu), (range.Min, range.Max));
            Assert.Null(SystemSettingUtility.GetMacAddressRange("123T", "LP-RH301S"));
            Assert.Null(SystemSettingUtility.GetMacAddressRange("123Z", "LP-RH301S"));
        }
    }
}
