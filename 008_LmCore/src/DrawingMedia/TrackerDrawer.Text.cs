/*
 * Sends each text tracker to one of two inner drawers, straight text or curved text, chosen from
 * the tracker's current shape on every Draw call. Both inner drawers receive each transform setup,
 * so a shape change between draws needs no new initialization. The class keeps no drawing state of
 * its own.
 */
using System;
using System.Windows;
using System.Windows.Media;
using LmCore.MarkingEdit;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    internal class TextTrackerDrawer : TrackerDrawer
    {
        /// <summary>
        /// Both inner drawers live as long as this instance, and the factory caches this instance
        /// per drawer type.
        /// </summary>
        private readonly TrackerDrawer _stDrawer = new StraightTextTrackerDrawer();
        private readonly TrackerDrawer _ctDrawer = new CurveTextTrackerDrawer();

        internal TextTrackerDrawer() { /* Do Nothing. */ }

        internal override void InitializeTransform(
            TrackerTransformUtil transformUtil,
            Transform fileTransform, Transform sysTransform, 
            double scale, Point offset)
        {
            ThrowIf.Null(transformUtil, nameof(transformUtil));
            ThrowIf.Null(fileTransform, nameof(fileTransform));
            // This check is stricter than the generic base, which accepts a null system transform.
            ThrowIf.Null(sysTransform , nameof(sysTransform));
            
            // Both drawers are set up every time, so either one is ready whichever shape is
            // current at Draw time.
            foreach (var drawer in new[] { _stDrawer, _ctDrawer })
            {
                drawer.InitializeTransform(
                    transformUtil, fileTransform, sysTransform, scale, offset);
            }
        }

        internal override bool Draw(IDrawingContext drawContext,
            TrackerBase tracker, int selectedTrackerCount)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(tracker    , nameof(tracker));

            var drawer = this.GetDrawer(tracker);
            return drawer.Draw(drawContext, tracker, selectedTrackerCount);
        }

        private TrackerDrawer GetDrawer(TrackerBase tracker)
        {
            ThrowIf.Null(tracker, nameof(tracker));

            switch (tracker)
            {
                case TextTracker textTracker:
                    // The current shape, not the tracker type, picks the drawer, and a tracker
                    // that is not a TextTracker throws.
                    return this.GetDrawer(textTracker.CurrentShape);
                default: break;
            }

            throw new NotSupportedException();
        }

        private TrackerDrawer GetDrawer(TextShape shape)
        {
            // Straight text is tested first, so a shape matching both checks goes to the straight
            // drawer. A shape matching neither throws.
            if (shape.IsStraightText()) return _stDrawer;
            if (shape.IsCurveText   ()) return _ctDrawer;

            throw new NotSupportedException();
        }
    }
}
