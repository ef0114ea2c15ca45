/*
 * Converts one segment of a four-point spline into a cubic Bezier with integer control points. It
 * fits the single cubic polynomial that passes through p0, p1, p2 and p3 at parameters -1, 0, 1
 * and 2, then returns the piece between two neighbouring points chosen by interval.
 */
namespace LmCore.MarkingData
{

    public static class TVSplineExtension
    {
        public static TVBezier ConvertToBezier(this TVSpline spline, int interval)
        {
            TVBezier ret = new TVBezier();

            TVPoint p0 = spline.p0;
            TVPoint p1 = spline.p1;
            TVPoint p2 = spline.p2;
            TVPoint p3 = spline.p3;

            // Coefficients of p(t) = p1 + c·t + b·t² + a·t³: this pair is a, the next b, the last
            // c.
            double x3x2x1x0 = (-p0.x + 3 * p1.x - 3 * p2.x + p3.x) / 6.0;
            double y3y2y1y0 = (-p0.y + 3 * p1.y - 3 * p2.y + p3.y) / 6.0;

            double x2x1x0 = (p0.x - 2 * p1.x + p2.x) / 2.0;
            double y2y1y0 = (p0.y - 2 * p1.y + p2.y) / 2.0;

            double x1x0 = (-2 * p0.x - 3 * p1.x + 6 * p2.x - p3.x) / 6.0;
            double y1y0 = (-2 * p0.y - 3 * p1.y + 6 * p2.y - p3.y) / 6.0;

            if (0 == interval)
            {
                ret.p0 = p0;

                // P1 = P0 + p'(t0)/3, with p'(-1) = c - 2b + 3a.
                ret.p1.x = (int)System.Math.Round((3.0 * x3x2x1x0 - 2.0 * x2x1x0 + x1x0) / 3.0) + ret.p0.x;
                ret.p1.y = (int)System.Math.Round((3.0 * y3y2y1y0 - 2.0 * y2y1y0 + y1y0) / 3.0) + ret.p0.y;
                // P2 = 2·P1 - P0 + p''(t0)/6, which matches the curvature at the start; it builds
                // on the rounded P1, so rounding carries forward.
                ret.p2.x = (int)System.Math.Round((-3.0 * x3x2x1x0 + x2x1x0) / 3.0) - ret.p0.x + 2 * ret.p1.x;
                ret.p2.y = (int)System.Math.Round((-3.0 * y3y2y1y0 + y2y1y0) / 3.0) - ret.p0.y + 2 * ret.p1.y;

                ret.p3 = p1;
            }
            else if (1 == interval)
            {
                ret.p0 = p1;

                // Example for x 0, 3, 6, 9: a = b = 0 and c = 3, so P1 = 3 + 1 = 4 and P2 = 0 - 3
                // + 8 = 5, giving 3, 4, 5, 6.
                ret.p1.x = (int)System.Math.Round(x1x0 / 3.0) + ret.p0.x;
                ret.p1.y = (int)System.Math.Round(y1y0 / 3.0) + ret.p0.y;
                ret.p2.x = (int)System.Math.Round((x2x1x0) / 3.0) - ret.p0.x + 2 * ret.p1.x;
                ret.p2.y = (int)System.Math.Round((y2y1y0) / 3.0) - ret.p0.y + 2 * ret.p1.y;

                ret.p3 = p2;
            }
            else if (2 == interval)
            {
                ret.p0 = p2;

                // Same rules at t0 = 1: p'(1) = c + 2b + 3a and p''(1)/6 = (b + 3a)/3.
                ret.p1.x = (int)System.Math.Round((3.0 * x3x2x1x0 + 2.0 * x2x1x0 + x1x0) / 3.0) + ret.p0.x;
                ret.p1.y = (int)System.Math.Round((3.0 * y3y2y1y0 + 2.0 * y2y1y0 + y1y0) / 3.0) + ret.p0.y;
                ret.p2.x = (int)System.Math.Round((3.0 * x3x2x1x0 + x2x1x0) / 3.0) - ret.p0.x + 2 * ret.p1.x;
                ret.p2.y = (int)System.Math.Round((3.0 * y3y2y1y0 + y2y1y0) / 3.0) - ret.p0.y + 2 * ret.p1.y;

                ret.p3 = p3;
            }

            // For any interval other than 0, 1 or 2, the new TVBezier comes back with none of its
            // points assigned here.
            return ret;
        }
    }
}
