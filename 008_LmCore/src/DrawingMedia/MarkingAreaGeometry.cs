/*
 * Draws the layers of a marking-area view into a RenderTargetBitmap through a DrawingVisual: axes
 * with labels, grid and work reference line; a camera image rotated by head direction; and the
 * area rectangle. Each public Render method follows the same path. It converts the area rectangle
 * and the display region to pixel ranges with the base class's CalcDrawScope. It clips drawing to
 * the display region's pixels and draws between matching Push and Pop calls inside a using block.
 * It then renders the visual into the bitmap. All positions use the base class's Offset as the
 * work origin in pixels.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    // MarkingAreaGeometry クラスは、マーキングエリアの表示を行います。
    // 　クラスのなかでは「`WcsUm`」は作業座標系（`Work Coordinate System`）の μm 単位の値を表します。
    public class MarkingAreaGeometry : GeometryMaker
    {
        /// <summary>
        /// Besides sizing the label text, this value shifts the -X label left and the +Y label up
        /// by one label size.
        /// </summary>
        private const int AXIS_LABEL_FONT_SIZE = 20; // ピクセル

        //---------------------------------------------------
        // コンストラクタ
        //---------------------------------------------------

        public MarkingAreaGeometry(double scale, Point offset)
            : base(scale, offset)
        {
        }

        //---------------------------------------------------
        // パブリック メソッド
        //---------------------------------------------------

        // メソッド「RenderAxis」
        public void RenderAxis(
            RenderTargetBitmap renderTarget,
            DrawingVisual drawVisual,
            MarkingAreaDrawingInfo info)
        {
            ThrowIf.Null(renderTarget, nameof(renderTarget));
            ThrowIf.Null(drawVisual, nameof(drawVisual));
            ThrowIf.Null(info, nameof(info));

            var markingAreaRect = info.MarkingAreaRect;
            var dispRegion = info.WcsDispRegion;
            // Rect.IsEmpty is true only for Rect.Empty, so a zero-sized rectangle still passes
            // this check. On return the bitmap is not re-rendered and keeps its earlier content.
            if ((markingAreaRect.IsEmpty) || (dispRegion.IsEmpty))
            {
                return; // 操作データ不足
            }

            // 図形指定領域と表示領域の画素範囲を求め、表示領域でクリップする
            int left, right, top, bottom, width, height;
            // These pixel edges set the length of the axis lines, grid lines and reference line.
            CalcDrawScope(
                markingAreaRect, out width, out height,
                out left, out right, out top, out bottom);

            int drawLeft, drawRight, drawTop, drawBottom, drawWidth, drawHeight;
            // The display region's pixels are used only to build the clip rectangle below.
            CalcDrawScope(
                dispRegion, out drawWidth, out drawHeight,
                out drawLeft, out drawRight, out drawTop, out drawBottom);

            var rectDrawRect = new Rect(
                drawLeft, drawTop, drawWidth, drawHeight);
            var drawClip = new RectangleGeometry(rectDrawRect);
            // Freezing makes the clip geometry immutable before it is pushed.
            drawClip.Freeze();

            // The using block disposes the context even if a draw call throws. The visual's
            // content must be closed before renderTarget.Render below sees it.
            using (var drawContext = DrawingVisualExtensionMethods.Open(drawVisual))
            {
                // Every Push must be matched by a Pop before the context is disposed. Here the
                // single clip is popped after the last draw.
                drawContext.PushClip(drawClip);

                // [Draw プリミティブ]
                DrawXYAxis(
                    drawContext, top, bottom, left, right);
                // The labels sit on the axes, which cross at Offset. Example with Offset (400,
                // 300), left 100 and top 50: "-X" is placed at (80, 300) and "+Y" at (400, 30), 20
                // pixels outside the area edges.
                DrawAxisText(drawContext, "+X", new Point(right, Offset.Y));
                DrawAxisText(drawContext, "-X", new Point(left - AXIS_LABEL_FONT_SIZE, Offset.Y));
                DrawAxisText(drawContext, "+Y", new Point(Offset.X, top - AXIS_LABEL_FONT_SIZE));
                DrawAxisText(drawContext, "-Y", new Point(Offset.X, bottom));
                // A grid is drawn only when an interval is set. DrawGrid also skips an interval of
                // 0.
                if (info.GridInterval != null)
                {
                    DrawGrid(
                        drawContext, info.GridInterval.Value, markingAreaRect, dispRegion,
                        top, bottom, left, right);
                }
                // The reference line is drawn after the grid, so it appears on top of it.
                DrawWorkReferenceLine(drawContext, info, top, bottom, left, right);

                drawContext.Pop();
            }

            // 表示更新要求
            renderTarget.Render(drawVisual);
        }

        // メソッド「RenderCameraImage」
        public void RenderCameraImage(
            RenderTargetBitmap renderTarget,
            DrawingVisual drawVisual,
            MarkingAreaDrawingInfo info)
        {
            ThrowIf.Null(renderTarget, nameof(renderTarget));
            ThrowIf.Null(drawVisual, nameof(drawVisual));
            ThrowIf.Null(info, nameof(info));

            // 「図形指定領域」
            var rect = info.MarkingAreaFixedRect;
            var disp = info.WcsDispRegion;
            var source = info.CameraImage;

            if (rect.IsEmpty || disp.IsEmpty || source == null)
            {
                return; // 操作データ不足
            }

            int left, right, top, bottom, width, height;
            CalcDrawScope(
                rect, out width, out height,
                out left, out right, out top, out bottom);
            var rootRectImagingArea = new Rect(left, top, width, height);

            int drawLeft, drawRight, drawTop, drawBottom, drawWidth, drawHeight;
            CalcDrawScope(
                disp, out drawWidth, out drawHeight,
                out drawLeft, out drawRight, out drawTop, out drawBottom);
            var rectDrawRect = new Rect(drawLeft, drawTop, drawWidth, drawHeight);
            var drawClip = new RectangleGeometry(rectDrawRect);
            drawClip.Freeze();

            // The rotation pivots on Offset, the pixel position of the work origin.
            var transform = CreateRotateTransform(info.HeadDirection);

            using (var drawContext = DrawingVisualExtensionMethods.Open(drawVisual))
            {
                drawContext.PushClip(drawClip);
                // The clip is pushed before the transform, so the clip stays in unrotated display
                // pixels and only the image is rotated.
                drawContext.PushTransform(transform);

                // [Draw プリミティブ]
                drawContext.DrawImage(source, rootRectImagingArea);

                // Two Pops undo the transform and then the clip, in reverse push order.
                drawContext.Pop();
                drawContext.Pop();
            }

            // 表示更新要求
            renderTarget.Render(drawVisual);
        }

        // メソッド「RenderBounds」
        public void RenderBounds(
            RenderTargetBitmap renderTarget,
            DrawingVisual drawVisual,
            MarkingAreaDrawingInfo info)
        {
            ThrowIf.Null(renderTarget, nameof(renderTarget));
            ThrowIf.Null(drawVisual, nameof(drawVisual));
            ThrowIf.Null(info, nameof(info));

            // 「図形指定領域」
            var markingAreaRect = info.MarkingAreaRect;
            var dispRegion = info.WcsDispRegion;
            if ((markingAreaRect.IsEmpty) || (dispRegion.IsEmpty))
            {
                return; // 操作データ不足
            }

            // 図形指定領域と表示領域の画素範囲を求め、表示領域でクリップする
            int left, right, top, bottom, width, height;
            // Unlike RenderAxis, the area's pixel rectangle is drawn directly as a filled,
            // outlined rectangle.
            CalcDrawScope(
                markingAreaRect, out width, out height,
                out left, out right, out top, out bottom);
            var rootRectImagingArea = new Rect(left, top, width, height);

            int drawLeft, drawRight, drawTop, drawBottom, drawWidth, drawHeight;
            CalcDrawScope(
               dispRegion, out drawWidth, out drawHeight,
               out drawLeft, out drawRight, out drawTop, out drawBottom);
            var rectDrawRect = new Rect(drawLeft, drawTop, drawWidth, drawHeight);
            var drawClip = new RectangleGeometry(rectDrawRect);
            drawClip.Freeze();

            // Either the brush or the pen may be null. DrawRectangle on WrappedDrawingContext
            // draws nothing only when both are null.
            var backgroundBrush = GeometryMakerColoring.MarkingAreaBackgroundBrush;
            var areaBorderPen = GeometryMakerColoring.AreaBorderPen;

            using (var drawContext = DrawingVisualExtensionMethods.Open(drawVisual))
            {
                drawContext.PushClip(drawClip);

                // [Draw プリミティブ]
                drawContext.DrawRectangle(backgroundBrush, areaBorderPen, rootRectImagingArea);

                drawContext.Pop();
            }

            // 表示更新要求
            renderTarget.Render(drawVisual);
        }

        //---------------------------------------------------
        // プライベート メソッド
        //---------------------------------------------------

        // メソッド「DrawXYAxis」
        private void DrawXYAxis(
            IDrawingContext drawContext,
            int dcsTop, int dcsBottom,
            int dcsLeft, int dcsRight)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            var axesPen = GeometryMakerColoring.AxisLinePen;
            if (axesPen == null)
            {
                return; // pen が null である場合は計算を省略
            }
            // Two open, unfilled figures are added: a horizontal line at Offset.Y spanning left to
            // right, and a vertical line at Offset.X spanning top to bottom.
            var axisGeometry = new StreamGeometry();
            using (var context = axisGeometry.Open())
            {
                // X
                context.BeginFigure(new Point(dcsLeft, Offset.Y), false, false);
                context.LineTo(new Point(dcsRight, Offset.Y), true /*isStroked*/, false);

                // Y
                context.BeginFigure(new Point(Offset.X, dcsTop), false, false);
                context.LineTo(new Point(Offset.X, dcsBottom), true /*isStroked*/, false);
            }
            axisGeometry.Freeze(); // 凍結
            // Geometry.IsEmpty() guards the draw call so an empty path is not submitted.
            if (!axisGeometry.IsEmpty())
            {
                drawContext.DrawGeometry(null, axesPen, axisGeometry);
            }
        }

        // プライベート メソッド「DrawAxisText」
        private void DrawAxisText(
            IDrawingContext drawContext,
            string text, Point position)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            var textPen = GeometryMakerColoring.AxisLabelPen;
            if (textPen == null)
            {
                return; // pen が null である場合は計算を省略
            }

            drawContext.DrawText(
                textPen, text, AXIS_LABEL_FONT_SIZE, position, null);
        }

        // プライベート メソッド「DrawGrid」
        private void DrawGrid(
            IDrawingContext drawContext,
            int gridInterval, Rect markingArea, Rect dispRegion,
            int dcsTop, int dcsBottom, int dcsLeft, int dcsRight)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            var gridPen = GeometryMakerColoring.GridLinePen;
            // With no pen or a zero interval, no grid is drawn at all.
            if ((gridPen == null) || (gridInterval == 0))
            {
                return; // pen が null もしくは間隔が 0 である場合は計算を省略
            }

            var gridGeometry = new StreamGeometry();
            using (var context = gridGeometry.Open())
            {
                // X 方向の線分（X 座標一定、grid[WcsUm]間隔）
                {
                    // 目盛り値を求める
                    var grids = RulerGeometry.CalcTickMarksValues(
                        markingArea, dispRegion, gridInterval, true);
                    foreach (var grid in grids)
                    {
                        // Tick value 0 gets no grid line. The axis line drawn by DrawXYAxis
                        // already marks that position.
                        if (grid == 0)
                            continue; // 0番目禁則

                        var drawPos = RulerGeometry.CalcTickMarkDrawPosition(
                            grid, true, Offset, PxPerUm);

                        // Each vertical grid line spans the marking area's pixel height, from
                        // dcsTop to dcsBottom.
                        context.BeginFigure(
                            new Point(drawPos, dcsTop), false, false);
                        context.LineTo(
                            new Point(drawPos, dcsBottom), true /*isStroked*/, false);
                    }
                }
                // Y 方向の線分（Y 座標一定、grid[WcsUm]間隔）
                {
                    // 目盛り値を求める
                    var grids = RulerGeometry.CalcTickMarksValues(
                        markingArea, dispRegion, gridInterval, false);

                    foreach (var grid in grids)
                    {
                        if (grid == 0)
                            continue; // 0番目禁則

                        var drawPos = RulerGeometry.CalcTickMarkDrawPosition(
                            grid, false, Offset, PxPerUm);

                        // Each horizontal grid line spans the marking area's pixel width, from
                        // dcsLeft to dcsRight.
                        context.BeginFigure(
                            new Point(dcsLeft, drawPos), false, false);
                        context.LineTo(
                            new Point(dcsRight, drawPos), true /*isStroked*/, false);

                    }
                }
            }
            gridGeometry.Freeze(); // 凍結
            if (!gridGeometry.IsEmpty())
            {
                drawContext.DrawGeometry(null, gridPen, gridGeometry);
            }
        }

        // プライベート メソッド「DrawWorkReferenceLine」
        private void DrawWorkReferenceLine(
            IDrawingContext drawContext, MarkingAreaDrawingInfo info,
           int dcsTop, int dcsBottom, int dcsLeft, int dcsRight)
        {
            var pen = GeometryMakerColoring.WorkReferenceLinePen;
            // A missing pen, missing info or missing position skips the line quietly.
            if ((pen == null) || (info == null) || (info.WorkReferencePosition == null))
            {
                return; // 操作データ不足
            }

            var lineGeometry = new StreamGeometry();
            using (var context = lineGeometry.Open())
            {
                // A horizontal area gets a vertical line at the X position. Any other area gets a
                // horizontal line at the Y position.
                if (info.IsHorizontalMarkingArea)
                {
                    // 横向きのマーキングエリア：X 位置に縦線を描く
                    int x = info.WorkReferencePosition.Value;
                    // Example with PxPerUm 0.5 and Offset.X 400: position 1000 gives cx = 400 +
                    // 500 = 900. The offset is truncated to int before the add.
                    int cx = (int)Offset.X + (int)Math.Round(x * PxPerUm); // 画素
                    context.BeginFigure(new Point(cx, dcsTop), false, false);
                    context.LineTo(new Point(cx, dcsBottom), true /*isStroked*/, false);
                }
                else
                {
                    // 縦向きのマーキングエリア：Y 位置に横線を描く
                    int y = -info.WorkReferencePosition.Value;
                    int cy = (int)Offset.Y + (int)Math.Round(y * PxPerUm); // 画素
                    context.BeginFigure(new Point(dcsLeft, cy), false, false);
                    context.LineTo(new Point(dcsRight, cy), true /*isStroked*/, false);
                }
            }
            lineGeometry.Freeze(); // 凍結
            if (!lineGeometry.IsEmpty())
            {
                drawContext.DrawGeometry(null, pen, lineGeometry);
            }
        }

        //プライベート メソッド「CreateRotateTransform」
        private Transform CreateRotateTransform(AxisTransformType axisTransform)
        {
            // WPF rotation angles turn clockwise on screen because display Y points down. So
            // Degree_90 maps to −90 (counterclockwise on screen) and Degree_m90 maps to +90.
            var rotate = (double?)null;
            switch (axisTransform)
            {
                case AxisTransformType.Degree_90:
                    rotate = -90;
                    break;
                case AxisTransformType.Degree_180:
                    rotate = 180;
                    break;
                case AxisTransformType.Degree_m90:
                    rotate = 90;
                    break;
            }

            if (rotate != null)
            {
                var transform = new RotateTransform(rotate.Value, Offset.X, Offset.Y);
                transform.Freeze(); // 凍結
                return transform;
            }
            // Any value not listed in the switch, including a zero rotation, gets the shared
            // identity transform, which draws the image unrotated.
            return Transform.Identity;
        }
    }
}
