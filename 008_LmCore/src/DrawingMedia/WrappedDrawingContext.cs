/*
 * Wraps a WPF DrawingContext behind IDrawingContext so that callers can dispose it in a using
 * block. The Push and Pop calls are forwarded unchanged. The basic draw calls return early when
 * there is nothing to paint. Arc, cross and text are built here from plain WPF primitives before
 * they are drawn.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace LmCore.DrawingMedia
{
    // WrappedDrawingContext クラスは、Dispose メソッドが混入したDrawingContext。
    // たとえ描画途中で例外が発生しても、すみやかにWpf側が確保しているリソースを開放するために使用する。
    internal class WrappedDrawingContext : IDrawingContext
    {
        private const double pixelsPerDip = 1.0; // 1 WPF単位の画素数
        private static readonly string FONT_NAME = "ＭＳ ゴシック";
        private readonly DrawingContext _drawContext;

        //コンストラクタ
        internal WrappedDrawingContext(DrawingContext drawContext)
        {
            // The wrapper does not own a new context; it forwards every call to the one it was
            // given.
            _drawContext = drawContext;
        }

        // インターフェース「IDisposable」実装; 何かあった場合でも DrawingContext の開放

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); //不要なガーベジ コレクション防止指定
        }

        /// <summary>
        /// Disposing a DrawingContext closes it and commits its content. Any exception from that is
        /// caught here, so disposal at the end of a using block never throws. The bool parameter is
        /// ignored.
        /// </summary>
        private void Dispose(bool _)
        {
            try
            {
                (_drawContext as IDisposable)?.Dispose();
            }
            catch
            {
            }
        }

        #region メソッド「IDrawingContext」実装

        // メソッド「PushPopDrawer」実装

        void IDrawingContext.PushClip(Geometry clipGeometry)
        {
            // Calls are forwarded without checks, so callers must balance each Push with a Pop.
            _drawContext.PushClip(clipGeometry);
        }

        void IDrawingContext.PushTransform(Transform transform)
        {
            _drawContext.PushTransform(transform);
        }

        void IDrawingContext.Pop()
        {
            _drawContext.Pop();
        }

        // メソッド「DrawPrimitives」実装

        void IDrawingContext.DrawLine(Pen pen, Point point0, Point point1)
        {
            if (pen == null)
            {
                return; // pen が null である場合は計算を省略
            }
            _drawContext.DrawLine(pen, point0, point1);
        }

        void IDrawingContext.DrawRectangle(
            Brush brush, Pen pen, Rect rectangle)
        {
            // Rect.IsEmpty is true only for Rect.Empty. A zero-width or zero-height rectangle is
            // still forwarded.
            if ((brush == null && pen == null) || rectangle.IsEmpty)
            {
                return; // brush と pen が null もしくは矩形が空である場合は計算を省略
            }
            _drawContext.DrawRectangle(brush, pen, rectangle);
        }

        void IDrawingContext.DrawEllipse(
            Brush brush, Pen pen, Point center, double radiusX, double radiusY)
        {
            if (brush == null && pen == null)
            {
                return; // brush と pen が null である場合は計算を省略
            }
            _drawContext.DrawEllipse(brush, pen, center, radiusX, radiusY);
        }

        void IDrawingContext.DrawGeometry(Brush brush, Pen pen, Geometry geometry)
        {
            if (brush == null && pen == null)
            {
                return; // brush と pen が null である場合は計算を省略
            }
            // Only brush and pen are checked; the geometry is passed through as given.
            _drawContext.DrawGeometry(brush, pen, geometry);
        }

        void IDrawingContext.DrawImage(ImageSource imageSource, Rect rectangle)
        {
            if ((imageSource == null) || rectangle.IsEmpty)
            {
                return; // imageSource が null もしくは矩形が空である場合は計算を省略
            }
            _drawContext.DrawImage(imageSource, rectangle);
        }

        // メソッド「DerivedPrimitives」実装

        void IDrawingContext.DrawArc(
            Pen pen, Point st, Point end, Size size, bool isOver, bool isCW)
        {
            if (pen == null)
            {
                return; // pen が null である場合は計算を省略
            }
            var sweepDirection = isCW ?
                SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            // The rotation angle is fixed at 0. isOver selects the large arc, and isCW selects the
            // sweep direction.
            var arcSegment = new ArcSegment(
                end, size, 0.0, isOver, sweepDirection, true /*isStroked*/);
            arcSegment.Freeze();
            // The figure is open and unfilled, so the arc is only stroked with the pen.
            var pathFigure = new PathFigure(
                st, new[] { arcSegment }, false /* isFilled */);
            pathFigure.Freeze();
            var geometry = new PathGeometry(new[] { pathFigure });
            geometry.Freeze();
            _drawContext.DrawGeometry(null /* brush */, pen, geometry);
        }

        void IDrawingContext.DrawCross(Pen pen, Point center, double length)
        {
            if (pen == null)
            {
                return; // pen が null である場合は計算を省略
            }
            // length is the arm length on each side of the center. Example: center (10, 10) and
            // length 5 give lines from x 5 to 15 and from y 5 to 15.
            var point0 = new Point(center.X - length, center.Y);
            var point1 = new Point(center.X + length, center.Y);
            var point2 = new Point(center.X, center.Y - length);
            var point3 = new Point(center.X, center.Y + length);
            _drawContext.DrawLine(pen, point0, point1);
            _drawContext.DrawLine(pen, point2, point3);
        }

        void IDrawingContext.DrawText(
            Pen pen, string text, double fontSize,
            Point position, TextAlignment? alignment)
        {
            if (pen == null)
            {
                return; // pen が null である場合は計算を省略
            }
            // ペン色 ≠ フォント色だが、それは上位クラスでうまく処理することにして、ここではペン色でフォントを描く
            var brush = pen.Brush;
            // (1／1)WPF単位は1/96inchなので、PixelsPerDip を一定にするとdpiによっては拡大縮小処理が入る点に注意
            var typeface = new Typeface(FONT_NAME);
            // The fixed pixelsPerDip value is passed here, and fontSize is given in WPF units.
            var formattedText = new FormattedText(
                text, System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, typeface, fontSize, brush,
                pixelsPerDip);
            if (alignment.HasValue)
            {
                formattedText.TextAlignment = alignment.Value;
            }
            // The text is turned into geometry at position, then filled with the pen's brush and
            // also outlined with the pen. The pen's thickness therefore adds to the stroke weight
            // of the glyphs.
            var geometry = formattedText.BuildGeometry(position);
            geometry.Freeze();
            _drawContext.DrawGeometry(brush, pen, geometry);
        }

        #endregion
    }
}
