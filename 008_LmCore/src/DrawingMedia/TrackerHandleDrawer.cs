/*
 * Draws handle images for a set of handles. Each handle's image is looked up by handle type and
 * layout and centred in a 16 by 16 rectangle at the handle's display position. Outline handles are
 * also shifted by a margin-based translation and turned about the handle centre by a layout angle
 * plus the handle's own angle. Each handle pushes its own transform and pops it again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    internal class TrackerHandleDrawer
    {
        private readonly double _scale;
        private readonly Point _offset;

        internal TrackerHandleDrawer(double scale, Point offset)
        {
            _scale = scale;
            _offset = offset;
        }

        internal void Draw(IDrawingContext drawContext, IEnumerable<Handle> handles)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(handles, nameof(handles));

            foreach (var handle in handles)
            {
                var image = TrackerHandleImages.GetImage(
                    handle.Type, handle.LayoutType);
                // Handles with no matching image are skipped without drawing anything.
                if (image is null)
                    continue;

                var handleCenter = this.ToDisplayCoord(handle.Position);
                var rect = this.CalcHandleRect(handleCenter);
                var transform = this.CreateTransform(handle, handleCenter);

                try
                {
                    drawContext.PushTransform(transform);
                    drawContext.DrawImage(image, rect);
                }
                finally
                {
                    drawContext.Pop();
                }
            }
        }

        private Transform CreateTransform(Handle handle, Point handleCenter)
        {
            switch(handle.Type)
            {
                case HandleType.Outline:
                    {
                        // The translation comes before the rotation about the handle centre, so
                        // the offset is rotated too and moves the image around the handle rather
                        // than along fixed axes.
                        var tgroup = new TransformGroup();
                        var tcol = tgroup.Children;

                        tcol.Add(CreateOutlineTranslation(
                            handle.LayoutType, handle.DrawingMargin));

                        tcol.Add(CreateOutlineRotation(
                            handle.LayoutType, handleCenter, handle.ImageRotateAngle));

                        tgroup.Freeze();

                        return tgroup;
                    }

                case HandleType.None        :
                case HandleType.NoAction    :
                case HandleType.Rotate      :
                case HandleType.Curve       :
                // Every other handle type is drawn without a transform.
                default: return Transform.Identity;
            }
        }

        private Transform CreateOutlineRotation(
            HandleLayoutType layoutType, Point handleCenter, double? customAngle)
        {
            Transform create(double deg)
            {
                var ts = new RotateTransform(deg, handleCenter.X, handleCenter.Y);
                ts.Freeze();
                return ts;
            }

            switch (layoutType)
            {
                case HandleLayoutType.LEFT_TOP:
                    // The base angles are 0 for LEFT_BOTTOM, 90 for LEFT_TOP, 180 for RIGHT_TOP
                    // and 270 for RIGHT_BOTTOM. For example, RIGHT_TOP with a custom angle of 90
                    // turns by 270.
                    return create(90 + (customAngle ?? 0));

                case HandleLayoutType.RIGHT_TOP:
                    return create(180 + (customAngle ?? 0));

                case HandleLayoutType.LEFT_BOTTOM:
                    // Without a custom angle the result is identity, which matches a turn of 0.
                    return customAngle.HasValue
                        ? create(customAngle.Value)
                        : Transform.Identity;

                case HandleLayoutType.RIGHT_BOTTOM:
                    return create(270 + (customAngle ?? 0));

                case HandleLayoutType.NONE      :
                case HandleLayoutType.ARC_OUTER :
                default: return Transform.Identity;
            }
        }

        private Transform CreateOutlineTranslation(
            HandleLayoutType layoutType, int margin)
        {
            Transform create(double offsetX, double offsetY)
            {
                var ts = new TranslateTransform(offsetX, offsetY);
                ts.Freeze();
                return ts;
            }

            switch (layoutType)
            {
                case HandleLayoutType.LEFT_TOP:
                case HandleLayoutType.RIGHT_TOP:
                case HandleLayoutType.LEFT_BOTTOM:
                case HandleLayoutType.RIGHT_BOTTOM:
                    // The same offset is used for every corner and the rotation then turns it. For
                    // example, a margin of 16 gives (-12, 12), and a margin of 4 gives no offset.
                    return create(4 - margin, -4 + margin);

                case HandleLayoutType.NONE:
                case HandleLayoutType.ARC_OUTER:
                default: return Transform.Identity;
            }
        }

        private Rect CalcHandleRect(Point handleCenter)
        {
            // Subtracting 8, half of the 16-pixel size, centres the image on the handle position.
            return new Rect(handleCenter.X - 8, handleCenter.Y - 8, 16, 16);
        }

        private Point ToDisplayCoord(System.Drawing.Point pt)
        {
            var p = MyPointConverter.ConvertDrawPtToWindowPt(pt);
            return CoordinateConverter.ConvertUmToDispPx(p, _scale, _offset);
        }
    }
}
