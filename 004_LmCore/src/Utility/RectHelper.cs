/*
 * Helpers that count a rectangle as valid only when X, Y, Width and Height are all finite and
 * non-negative.
 */
using System;
using System.Windows;

namespace LmCore.Utility
{
    public static class RectHelper
    {
        public static Rect Create(double x, double y, double width, double height)
        {
            if (!IsValid(x) || !IsValid(y) || !IsValid(width) || !IsValid(height))
            {
                // Invalid input returns Rect.Empty instead of constructing, e.g. Create(-1, 0, 10,
                // 10) returns Rect.Empty because x is negative. This also avoids the exception
                // Rect's constructor throws for a negative size.
                return Rect.Empty;
            }

            return new Rect(x, y, width, height);
        }

        public static bool IsValid(this Rect rect)
        {
            return     IsValid(rect.X)
                    && IsValid(rect.Y)
                    && IsValid(rect.Width)
                    && IsValid(rect.Height);
        }

        public static bool IsCollapsed(this Rect rect)
        {
            // A zero or negative width or height counts as collapsed, so a rectangle 0 wide is
            // collapsed.
            return (0 >= Math.Sign(rect.Width) || 0 >= Math.Sign(rect.Height));
        }

        private static bool IsValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && 0 <= Math.Sign(value);
        }
    }
}
