using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// The pass point of an arc lies midway along the arc its direction sweeps.
    /// </summary>
    public class CircularArcFigureTests
    {
        [Fact]
        public void NewArcPassesThroughTheMiddleOfItsSweep()
        {
            // From (-20000, 0) to (20000, 0) with radius 25000 the constructor finds the centre
            // (0, 15000), so the minor arc bottoms out at (0, -10000).
            var arc = new CircularArcFigure();

            Assert.Equal(new[] { 0, 15000 }, new[] { arc.CentralPointX, arc.CentralPointY });
            Assert.Equal(new[] { 0, -10000 }, new[] { arc.PassPointX, arc.PassPointY });
        }
    }
}
