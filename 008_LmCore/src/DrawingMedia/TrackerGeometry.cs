/*
 * Renders trackers and an information text onto a bitmap. The constructor builds transform
 * utilities only when a coordinate transform parameter is given. PrepareTransform then derives
 * file and system-offset transforms from a marking file, and RenderTrackers requires that step
 * first. For each drawable tracker it gets a drawer from the shared factory, records the drawing
 * into the one DrawingVisual and renders that visual onto the bitmap, so trackers are added to the
 * bitmap one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    public class TrackerGeometry : GeometryMaker
    {
        private const double INFO_FONT_SIZE = 14.667;

        private readonly GeometryDrawingTransformUtil _objectTransformUtil = null;
        private readonly TrackerTransformUtil _trackerTransformUtil = null;

        private Transform _fileTransform = null;
        private Transform _sysTransform = null;

        public TrackerGeometry(
            double scale, Point offset, CoordinateTransformParameter transformParameter)
            : base(scale, offset)
        {
            // With a null parameter both utilities stay null. PrepareTransform then does nothing,
            // and RenderTrackers throws.
            if (transformParameter is not null)
            {
                _objectTransformUtil = new GeometryDrawingTransformUtil(
                    scale, offset, transformParameter);
                _trackerTransformUtil = new TrackerTransformUtil(scale, offset);
            }
        }

        public void PrepareTransform(MarkingFile markingFile)
        {
            if (_objectTransformUtil is not null)
            {
                _fileTransform = _objectTransformUtil.CreateTransform(markingFile);
                _sysTransform = _objectTransformUtil.CreateSysOffsetTransform();
            }
        }

        public void RenderTrackers(
            RenderTargetBitmap renderTarget, DrawingVisual drawVisual,
            IEnumerable<TrackerBase> trackers)
        {
            ThrowIf.Null(renderTarget, nameof(renderTarget));
            ThrowIf.Null(drawVisual, nameof(drawVisual));

            if (trackers is null)
                return;

            // This throws if PrepareTransform has not run, or if it ran without transform
            // utilities.
            if (_fileTransform is null || _sysTransform is null)
                throw new UnreachableException("先にPrepareTransformを呼び出してください。");

            // The count includes trackers that CanDraw skips later. It decides whether drawers
            // treat the set as a multi-selection.
            var selectionCount = trackers.Count();
            var drawerFactory = TrackerDrawerFactory.GetInstance();

            foreach (var tracker in trackers)
            {
                if (!this.CanDraw(tracker)) continue;

                var drawer = drawerFactory.GetOrCreate(tracker, _trackerTransformUtil,
                    _fileTransform, _sysTransform, this.Scale, this.Offset);

                if (drawer is null)
                    continue;

                // Opening the visual replaces its earlier content, so each render holds only the
                // current tracker.
                using (var drawContext = drawVisual.Open())
                {
                    // Leaving through continue still disposes the context, but the render is
                    // skipped, so a tracker its drawer rejects adds nothing to the bitmap.
                    if (!drawer.Draw(drawContext, tracker, selectionCount))
                        continue;
                }

                renderTarget.Render(drawVisual);
            }
        }

        public void RenderInfoText(
            RenderTargetBitmap renderTarget, DrawingVisual drawVisual,
            string infoText, Point cursorPos)
        {
            ThrowIf.Null(renderTarget, nameof(renderTarget));
            ThrowIf.Null(drawVisual, nameof(drawVisual));

            if (string.IsNullOrEmpty(infoText))
                return;

            var pen = GeometryMakerColoring.OperationCursorPen;

            using (var drawContext = drawVisual.Open())
            {
                // The text is placed 40 units above the cursor position.
                var adjustPoint = new Point(
                    cursorPos.X, cursorPos.Y - 40); // クロスカーソル付近に表示するためにCursor位置から少し離れた位置に表示
                drawContext.DrawText(pen, infoText, INFO_FONT_SIZE, adjustPoint, null);
            }

            renderTarget.Render(drawVisual);
        }

        private bool CanDraw(TrackerBase tracker)
        {
            ThrowIf.Null(tracker, nameof(tracker));

            // Only MarkingObjectBase data is checked, and trackers with any other related data are
            // always drawn.
            if (tracker.RelatedMarkData is MarkingObjectBase markObj)
            {
                // 加工図オブジェクトが親に属していない場合は描画しない（ゴミ掃除されていない）
                if (markObj.Parent is null)
                    return false;

                // フォントロードに失敗している場合は描画しない
                if (VectorHelper.IsFontLoadFailed(markObj))
                    return false;
            }

            return true;
        }
    }
}
