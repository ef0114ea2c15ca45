using System.Reflection;
using System.Windows;
using LmCore.Utility;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Crossings between a rectangle's edges and a cubic Bezier curve.
    /// </summary>
    public class CubicEquationTests
    {
        private static readonly Rect Area = new Rect(0, 0, 10, 10);

        private static Bezier Curve(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3) =>
            new Bezier { P0 = new Point(x0, y0), P1 = new Point(x1, y1), P2 = new Point(x2, y2), P3 = new Point(x3, y3) };

        private static bool CrossPoint(Rect rect, Bezier bez) =>
            (bool)typeof(CubicEquation).GetMethod("CrossPoint", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { rect, bez });

        [Fact]
        public void CrossPointCountsOnlyTheEdgesThemselves()
        {
            Assert.True(CrossPoint(Area, Curve(5, -5, 5.5, 2, 6, 8, 7, 15)));
            // Right of the rectangle, crossing only the lines through its top and bottom edges.
            Assert.False(CrossPoint(Area, Curve(20, -5, 20.5, 2, 21, 8, 22, 15)));
        }

        [Fact]
        public void ContainsBezierSeesAnArchLeavingThroughTheTop()
        {
            // Ends and control points at equal heights leave no t³ term against a horizontal edge.
            var arch = Curve(2, 5, 2, -10, 8, -10, 8, 5);

            Assert.False((bool)typeof(RectangleExtention).GetMethod("ContainsBezier", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { Area, arch }));
        }

        [Theory]
        [InlineData(1, -0.125)]
        [InlineData(-1, 0.125)]
        public void CalculateFindsTheRealRootWhateverTheSignOfTheLeadingTerm(double cube, double constant)
        {
            var args = new object[] { new[] { cube, 0, 0, constant }, null, null };
            typeof(CubicEquation).GetMethod("Calculate", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);

            Assert.Equal(0.5, ((double[])args[1])[0], 9);
        }
    }
}
