/*
 * Creates a compatibility setting through its non-public constructor, writes it without its stored
 * power-drop level field using OlderStream, reads it back, and checks the level equals the default
 * from the constants.
 */
using System.Reflection;
using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Loading a compatibility setting saved before the power-drop detection level was stored.
    /// </summary>
    public class CompatibilitySettingTests
    {
        [Fact]
        public void LoadWithoutStoredPowerDropLevelGivesTheDefaultLevel()
        {
            var source = (CompatibilitySetting)typeof(CompatibilitySetting).GetConstructor(
                BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MarkingDataBase), typeof(bool) }, null)
                .Invoke(new object[] { null, false });

            // The name must match the private field exactly; otherwise nothing is left out and the
            // test proves nothing.
            var loaded = OlderStream.RoundTrip(source, "powerDropDetectLevel");

            Assert.Equal(LmData.Properties.Constants.Default.DefaultPowerDropDetectLevel, loaded.PowerDropDetectionLevel);
        }
    }
}
