using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using LmCore.MarkingData;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// Base of the adorners that mark points on a finder image with red crosses.
    /// </summary>
    public class FinderImageMarkingAreaPointAdorner : Adorner
    {
        private static readonly Pen CrossPen = CreateFrozenPen(Brushes.Red, 1d);

        public FinderImageMarkingAreaPointAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        /// <summary>
        /// Draws a cross centred on the point, sized to a fortieth of the image width (at least 4).
        /// </summary>
        protected void DrawCrossOnSelectionPoint(DrawingContext drawingContext, Image image, Point point)
        {
            double half = System.Math.Max(4d, (image?.ActualWidth ?? 0d) / 40d);
            drawingContext.DrawLine(CrossPen, new Point(point.X - half, point.Y), new Point(point.X + half, point.Y));
            drawingContext.DrawLine(CrossPen, new Point(point.X, point.Y - half), new Point(point.X, point.Y + half));
        }

        protected static Pen CreateFrozenPen(Brush brush, double thickness)
        {
            var pen = new Pen(brush, thickness);
            pen.Freeze();
            return pen;
        }
    }

    /// <summary>
    /// Marks the selected point of a corner image with a cross.
    /// </summary>
    public class FinderImageSelectedPointAdorner : FinderImageMarkingAreaPointAdorner
    {
        private readonly Point position;

        public FinderImageSelectedPointAdorner(UIElement adornedElement, Point position) : base(adornedElement)
        {
            this.position = position;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawCrossOnSelectionPoint(drawingContext, AdornedElement as Image, this.position);
        }
    }

    /// <summary>
    /// Outlines the marking area on a finder image: a cross on each corner that is set, and the
    /// edges between neighbouring set corners (top left, top right, bottom right, bottom left).
    /// </summary>
    public class FinderImageMarkingAreaAdorner : FinderImageMarkingAreaPointAdorner
    {
        private static readonly Pen EdgePen = CreateFrozenPen(Brushes.Lime, 1d);

        private readonly FinderMarkingAreaMappingSetting.MarkingAreaCorners corners;

        public FinderImageMarkingAreaAdorner(UIElement adornedElement, FinderMarkingAreaMappingSetting.MarkingAreaCorners corners) : base(adornedElement)
        {
            this.corners = corners;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.corners == null)
            {
                return;
            }

            var image = AdornedElement as Image;
            Point[] points = { this.corners.TopLeft, this.corners.TopRight, this.corners.BottomRight, this.corners.BottomLeft };
            for (int i = 0; i < points.Length; i++)
            {
                Point next = points[(i + 1) % points.Length];
                if (IsSet(points[i]))
                {
                    DrawCrossOnSelectionPoint(drawingContext, image, points[i]);
                    if (IsSet(next))
                    {
                        drawingContext.DrawLine(EdgePen, points[i], next);
                    }
                }
            }
        }

        private static bool IsSet(Point point)
        {
            return point != FinderMarkingAreaMappingSetting.MarkingAreaCorners.INIT_POINT_VALUE;
        }
    }
}
