/*
 * Works out a move offset for each selected object tracker and applies all of them as one undoable
 * AlignmentCommand. AlignObjects takes each target's axis-aligned bounding box in world
 * coordinates and swaps the left/right or top/bottom case when the transform mirrors that axis. It
 * then computes an integer (X, Y) offset per object, rotates it into the object's own frame by its
 * group angle, and drops offsets that are zero. The two Can methods gate the operation: one needs
 * a transform parameter, the other a minimum count of object trackers for the chosen type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace Navi.Utilities
{
    /// <summary>
    /// Aligns, distributes or centres the selected marking objects of the 2D viewer by one undoable
    /// <see cref="AlignmentCommand"/>.
    /// </summary>
    public class AlignmentHelper
    {
        private static AlignmentHelper instance;

        private AlignmentHelper()
        {
        }

        public static AlignmentHelper GetInstance()
        {
            // Built on the first call and reused afterwards.
            return instance ??= new AlignmentHelper();
        }

        /// <summary>
        /// Alignment needs the 2D viewer's transform parameter, which is null without a viewer.
        /// </summary>
        public bool CanAlignObjectsForAll(CoordinateTransformParameter transParam)
        {
            return transParam != null;
        }

        /// <summary>
        /// Aligning needs two selected objects, distributing three and centring one.
        /// </summary>
        public bool CanAlignObjects(MarkingObjectAlignmentType type, TrackerManager tracker)
        {
            // Only trackers with IsObjectTracker count. A null tracker gives 0, so every type is
            // refused.
            var count = GetTargets(tracker).Count();
            switch (type)
            {
                case MarkingObjectAlignmentType.ShiftToCenter:
                    return 1 <= count;
                case MarkingObjectAlignmentType.DistributeHorizontally:
                case MarkingObjectAlignmentType.DistributeVertically:
                    return 3 <= count;
                default:
                    // Covers every other type, including the edge, centre and middle alignments.
                    return 2 <= count;
            }
        }

        /// <summary>
        /// Moves the selected objects so their bounding boxes (in the group-rotated data frame, Y
        /// upward; mirrored axes swap the sides) line up as <paramref name="type"/> says.
        /// </summary>
        public void AlignObjects(MarkingObjectAlignmentType type, TrackerManager tracker,
            CoordinateTransformParameter transParam, MarkingDataManager dataManager, UndoRedoManager undoManager)
        {
            // Returns without any change when there is no transform, too few targets, or no undo
            // manager.
            if (!this.CanAlignObjectsForAll(transParam) || !this.CanAlignObjects(type, tracker) || undoManager == null)
            {
                return;
            }

            // (tracker, left, bottom, right, top)
            var boxes = GetTargets(tracker).Select(t =>
            {
                // The box is the min/max of the candidate points after they pass through
                // TcsToWorldCoord, so it is axis-aligned in world coordinates.
                var pts = t.GetMinimumBoundingRectangleCandidates(t.TcsToWorldCoord, false, false).ToArray();
                return (Obj: (MarkingObjectBase)t.RelatedMarkData, L: pts.Min(p => p.X), B: pts.Min(p => p.Y),
                    R: pts.Max(p => p.X), T: pts.Max(p => p.Y));
            }).ToArray();
            // These four values are the combined extents of the whole selection, the reference
            // that every case below aligns to.
            int minL = boxes.Min(b => b.L), maxR = boxes.Max(b => b.R), minB = boxes.Min(b => b.B), maxT = boxes.Max(b => b.T);
            // With X mirrored, the side shown as left is the data's maximum X, so AlignLeft is
            // handled as AlignRight and vice versa.
            if (transParam.IsInvertX && type == MarkingObjectAlignmentType.AlignLeft) type = MarkingObjectAlignmentType.AlignRight;
            else if (transParam.IsInvertX && type == MarkingObjectAlignmentType.AlignRight) type = MarkingObjectAlignmentType.AlignLeft;
            if (transParam.IsInvertY && type == MarkingObjectAlignmentType.AlignTop) type = MarkingObjectAlignmentType.AlignBottom;
            else if (transParam.IsInvertY && type == MarkingObjectAlignmentType.AlignBottom) type = MarkingObjectAlignmentType.AlignTop;

            // Keyed by the marking object. Two trackers for the same object would share one entry,
            // and the later one wins.
            var diffs = new Dictionary<MarkingObjectBase, (int X, int Y)>();
            switch (type)
            {
                case MarkingObjectAlignmentType.AlignLeft:
                    foreach (var b in boxes) diffs[b.Obj] = (minL - b.L, 0);
                    break;
                case MarkingObjectAlignmentType.AlignRight:
                    foreach (var b in boxes) diffs[b.Obj] = (maxR - b.R, 0);
                    break;
                case MarkingObjectAlignmentType.AlignTop:
                    foreach (var b in boxes) diffs[b.Obj] = (0, maxT - b.T);
                    break;
                case MarkingObjectAlignmentType.AlignBottom:
                    foreach (var b in boxes) diffs[b.Obj] = (0, minB - b.B);
                    break;
                case MarkingObjectAlignmentType.AlignCenter:
                    // Each box's centre is moved to the selection centre; e.g. minL=0, maxR=100,
                    // L=10, R=30 gives (100-40)/2=30, so the box becomes 40..70. Odd sums are
                    // truncated by integer division.
                    foreach (var b in boxes) diffs[b.Obj] = ((minL + maxR - b.L - b.R) / 2, 0);
                    break;
                case MarkingObjectAlignmentType.AlignMiddle:
                    foreach (var b in boxes) diffs[b.Obj] = (0, (minB + maxT - b.B - b.T) / 2);
                    break;
                case MarkingObjectAlignmentType.ShiftToCenter:
                    // Every object gets the same offset, so the selection keeps its layout and its
                    // combined centre moves to the origin; e.g. minL=20, maxR=60 gives -40, and
                    // the selection spans -20..20.
                    foreach (var b in boxes) diffs[b.Obj] = (-(minL + maxR) / 2, -(minB + maxT) / 2);
                    break;
                case MarkingObjectAlignmentType.DistributeHorizontally:
                {
                    // Equal gaps between neighbours; the outermost objects stay.
                    var sorted = boxes.OrderBy(b => b.L).ToArray();
                    // Gap is the free space shared equally between neighbours; e.g. widths 10, 20,
                    // 10 within 0..100 give (100-40)/2=30, so the left edges land at 0, 40 and 90.
                    var gap = (double)(maxR - minL - sorted.Sum(b => b.R - b.L)) / (sorted.Length - 1);
                    double x = minL;
                    foreach (var b in sorted)
                    {
                        // The position is kept as a double and rounded per object, so fractional
                        // gaps do not add up to drift. Math.Round(double) rounds midpoints to
                        // even.
                        diffs[b.Obj] = ((int)Math.Round(x) - b.L, 0);
                        x += b.R - b.L + gap;
                    }
                    break;
                }
                case MarkingObjectAlignmentType.DistributeVertically:
                {
                    // Same as the horizontal case, but along Y, sorted by bottom edge. Y points
                    // upward, so the lowest object is placed first.
                    var sorted = boxes.OrderBy(b => b.B).ToArray();
                    var gap = (double)(maxT - minB - sorted.Sum(b => b.T - b.B)) / (sorted.Length - 1);
                    double y = minB;
                    foreach (var b in sorted)
                    {
                        diffs[b.Obj] = (0, (int)Math.Round(y) - b.B);
                        y += b.T - b.B + gap;
                    }
                    break;
                }
            }

            // As when moving by mouse, the offset is turned by minus the group angle into the
            // object's own frame.
            var args = diffs.Where(d => d.Value.X != 0 || d.Value.Y != 0).Select(d =>
            {
                // The offset is in the data frame. It is rotated by minus the object's
                // ObjectGroupAngle, converted with MdegToRad, to match how mouse moves are
                // applied.
                var v = new TMathVector(d.Value.X, d.Value.Y).Rotate(GeometryHelper.MdegToRad(-d.Key.ObjectGroupAngle));
                return (d.Key, (int)Math.Round(v.X), (int)Math.Round(v.Y));
            }).ToArray();
            // When nothing moves, no command is created, so the undo history gets no empty entry.
            if (args.Length == 0)
            {
                return;
            }

            var cmd = new AlignmentCommand(dataManager, args);
            // The command is pushed only if the validator accepts it; otherwise the call ends
            // silently.
            if (cmd.IsValid(TrackerUpdateTargetValidator.GetInstance()))
            {
                undoManager.Do(cmd, true);
            }
        }

        private static IEnumerable<TrackerBase> GetTargets(TrackerManager tracker)
        {
            // A null tracker gives an empty sequence rather than an exception.
            return tracker?.SelectedTrackers.Where(t => t.IsObjectTracker) ?? Enumerable.Empty<TrackerBase>();
        }
    }
}
