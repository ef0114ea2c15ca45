/*
 * Checks that the Lmu parameter set for one model exposes that model's name under LaserType and
 * has exactly the HeadType and LaserType sections, and that a model outside the set throws
 * ArgumentException.
 */
using System;
using System.Linq;
using LmCore.Conversion.Zlm;
using Xunit;

namespace LmCore.Conversion.Tests
{
    public class CompatibleMachineParametersTests
    {
        [Fact]
        public void Parameters_TakeTheModelsHeadAndLaserSections()
        {
            var parameters = LmuMachineParameters.GetInstance().GetParameters("LP-S500W");

            Assert.Equal("LP-S500W", parameters.GetString("LaserType", "Name", null));
            Assert.Equal(new[] { "HeadType", "LaserType" }, parameters.FindSections(".").OrderBy(s => s));
            Assert.Throws<ArgumentException>(() => LmuMachineParameters.GetInstance().GetParameters("LP-430"));
        }
    }
}
