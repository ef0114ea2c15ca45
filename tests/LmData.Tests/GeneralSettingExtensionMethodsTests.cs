using System.Runtime.Serialization;
using LmCore.MarkingData;
using LmCore.Utility;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// The auto-focus displacement range check behind the test-marking result.
    /// </summary>
    public class GeneralSettingExtensionMethodsTests
    {
        [Fact]
        public void IsValidDisplacementIsTrueInsideTheRangeAndFalseOutside()
        {
            // Built without a machine provider; only the two range bounds are needed.
            var setting = (GeneralSetting)FormatterServices.GetUninitializedObject(typeof(GeneralSetting));
            setting.LowerValidDisplacement = -1000;
            setting.UpperValidDisplacement = 1000;

            Assert.True(setting.IsValidDisplacement(0));
            Assert.True(setting.IsValidDisplacement(1000));
            Assert.False(setting.IsValidDisplacement(1001));
            Assert.False(setting.IsValidDisplacement(-1001));
        }
    }
}
