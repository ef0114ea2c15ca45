/*
 * Checks values that come from the embedded resources and constants: an enum display name, the
 * ShiftableRange attribute on MarkingFile.ID with its bounds and formatted message, and model-name
 * lookup in the machine parameter provider.
 */
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Strings, limits and machine definitions read from the resources embedded in LmData.
    /// </summary>
    public class ResourcesTests
    {
        [Fact]
        public void EnumDisplayNameIsReadFromTheEmbeddedResources()
        {
            Assert.Equal("Date unit year", DateParts.Year.GetDisplayName());
        }

        [Fact]
        public void MarkingFileIdRangeComesFromConstantsAndItsMessageFromResources()
        {
            var range = typeof(MarkingFile).GetProperty(nameof(MarkingFile.ID))
                .GetCustomAttributes(typeof(ShiftableRangeAttribute), false)
                .Cast<ShiftableRangeAttribute>()
                .Single();

            Assert.True(range.IsValid(0));
            Assert.True(range.IsValid(9998));
            // 0 and 9998 are the inclusive bounds; 9999 is one past the top.
            Assert.False(range.IsValid(9999));
            Assert.Equal("ID must be between 0 and 9998.", range.FormatErrorMessage("ID"));
        }

        [Fact]
        public void SupportedMachineIsFoundByTheLongestMatchingModelName()
        {
            var provider = MachineParameterProvider.GetInstance();

            // A name with a suffix still resolves: LP-GS051X falls back to the LP-GS051 entry,
            // while a name that matches no model gives null.
            Assert.True(provider.FindByModelName("LP-GS051-RL").IsCustomModel);
            Assert.Equal("LP-GS051", provider.FindByModelName("LP-GS051X").ModelName);
            Assert.Null(provider.FindByModelName("XX-0"));
        }
    }
}
