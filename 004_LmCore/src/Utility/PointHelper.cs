/*
 * Rounds both coordinates of a WPF Point with the given midpoint mode, e.g. (1.5, 2.5) with
 * AwayFromZero gives (2, 3).
 */
using System;
using System.Windows.Media.Media3D;
using System.Windows;

namespace LmCore.Utility
{
    internal static class PointHelper
    {
        #region Point用

        public static Point Round(this Point p, MidpointRounding mode)
        {
            return new Point(Math.Round(p.X, mode), Math.Round(p.Y, mode));
        }

        #endregion

    }
}
