/*
 * Holds the four corner points of a marking area for each of three surfaces (near, base, far),
 * where (-1, -1) marks a corner that has not been set. MarkingAreaCorners lets callers read or
 * write a corner by an integer index that follows the MarkingAreaCorner enum order 0 to 3. It also
 * copies a set of corners with Clone. The constructor gives each surface its own fresh instance.
 */
using System;
using System.Windows;

namespace LmCore.MarkingData
{
    public class FinderMarkingAreaMappingSetting
    {

        public enum MarkingSurface
        {
            Near,
            Base,
            Far
        }

        public class MarkingAreaCorners
        {
            public static readonly int NUM_OF_CORNERS = 4;
            /// <summary>
            /// Point is a struct, so each corner field gets its own copy of this value, and
            /// changing one corner never affects another.
            /// </summary>
            public static readonly Point INIT_POINT_VALUE = new Point(-1, -1);
            public Point TopLeft;
            public Point TopRight;
            public Point BottomLeft;
            public Point BottomRight;

            public MarkingAreaCorners() {
                TopLeft = INIT_POINT_VALUE;
                TopRight = INIT_POINT_VALUE;
                BottomLeft = INIT_POINT_VALUE;
                BottomRight = INIT_POINT_VALUE;
            }

            public Point GetMarkingAreaCorner(int corner)
            {
                // The int is cast to MarkingAreaCorner, where 0 to 3 select TopLeft, TopRight,
                // BottomLeft and BottomRight in that order. Any other number, such as 4 or -1,
                // reaches default and throws ArgumentException. Loop from 0 to NUM_OF_CORNERS - 1
                // to visit all four corners.
                switch ((MarkingAreaCorner)corner)
                {
                    case MarkingAreaCorner.TopLeft:
                        return TopLeft;
                    case MarkingAreaCorner.TopRight:
                        return TopRight;
                    case MarkingAreaCorner.BottomLeft:
                        return BottomLeft;
                    case MarkingAreaCorner.BottomRight:
                        return BottomRight;
                    default:
                        throw new ArgumentException("GetMarkingAreaCorner");
                }
            }

            public void SetMarkingAreaCorner(int corner, Point value)
            {
                switch ((MarkingAreaCorner)corner)
                {
                    case MarkingAreaCorner.TopLeft:
                        TopLeft = value;
                        break;
                    case MarkingAreaCorner.TopRight:
                        TopRight = value;
                        break;
                    case MarkingAreaCorner.BottomLeft:
                        BottomLeft = value;
                        break;
                    case MarkingAreaCorner.BottomRight:
                        BottomRight = value;
                        break;
                    default:
                        throw new ArgumentException("SetMarkingAreaCorner");
                } 
            }

            /// <summary>
            /// Both coordinates must be non-negative. For example, (0, 5) counts as set, while (-1,
            /// -1) and (3, -0.5) do not.
            /// </summary>
            public static bool IsCornerPointSet(Point point) {
                return (point.X >= 0) && (point.Y >= 0);
            }

            public MarkingAreaCorners Clone()
            {
                // Copying the four struct fields into a fresh instance gives a clone that shares
                // nothing with this one.
                MarkingAreaCorners val = new MarkingAreaCorners();
                val.TopLeft = TopLeft;
                val.TopRight = TopRight;
                val.BottomLeft = BottomLeft;
                val.BottomRight = BottomRight;
                return val;
            }
        }

        public enum MarkingAreaCorner
        {
            TopLeft = 0,
            TopRight,
            BottomLeft,
            BottomRight,
        }

        public FinderMarkingAreaMappingSetting() 
        {
            NearMarkingAreaMapping = new MarkingAreaCorners();
            BaseMarkingAreaMapping = new MarkingAreaCorners();
            FarMarkingAreaMapping = new MarkingAreaCorners();
        }

        public MarkingAreaCorners NearMarkingAreaMapping { get; set; }

        public MarkingAreaCorners BaseMarkingAreaMapping { get; set; }

        public MarkingAreaCorners FarMarkingAreaMapping { get; set; }

    }
}
