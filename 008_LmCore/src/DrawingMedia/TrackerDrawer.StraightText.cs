/*
 * Draws the straight form of a text tracker with the rectangle drawer. It takes a TextTracker's
 * StraightTracker as the tracker to draw and applies both the tracker's own rotation and the group
 * rotation.
 */
using System;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    internal class StraightTextTrackerDrawer
        : RectTrackerDrawer<StraightTextTracker>
    {
        internal StraightTextTrackerDrawer() { /* Do Nothing. */ }

        protected override StraightTextTracker ResolveDrawingTracker(
            TrackerBase tracker)
        {
            ThrowIf.Null(tracker, nameof(tracker));
            // The base result is discarded. Any tracker that is not a TextTracker ends in
            // NotSupportedException, and a null StraightTracker throws InvalidOperationException,
            // so this drawer never returns null to Draw.
            base.ResolveDrawingTracker(tracker);

            switch (tracker)
            {
                case TextTracker textTracker:
                    return textTracker.StraightTracker
                        ?? throw new InvalidOperationException(
                            nameof(textTracker.StraightTracker) + " is NULL.");
                default: break;
            }

            throw new NotSupportedException();
        }

        protected override RotationBehavior GetRotationBehavior()
        {
            return RotationBehavior.Both;
        }
    }
}
