/*
 * Applies zoom, fit and preset-rotation commands to a TrackballOperationInfo through one lazily
 * created shared instance. Once past its null checks, each public method records the running
 * operation in info.CurrentOperation and resets it to None in a finally block, even on early
 * return or exception. Fitting alternates two steps until the offset stops moving: it steps
 * through the info's scale list against the target's IsContains check, then recentres the offset
 * on the target's bounding box.
 */
using Navi.Media3D;
using Navi.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace ZenlaLix.WPF.Utilities
{
    internal class TrackballOperation
    {
        private static TrackballOperation instance;
        private TrackballOperation()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns the same one afterwards.
        /// </summary>
        public static TrackballOperation GetInstance() => instance ?? (instance = new TrackballOperation());

        public void ZoomIn(TrackballOperationInfo info)
        {
            if (null == info)
            {
                return;
            }

            try
            {
                info.CurrentOperation = TrackballOperationType.ZoomIn;
                info.SetNextZoomInScale();
            }
            finally
            {
                info.CurrentOperation = TrackballOperationType.None;
            }
        }

        public void ZoomOut(TrackballOperationInfo info)
        {
            if (null == info)
            {
                return;
            }

            try
            {
                info.CurrentOperation = TrackballOperationType.ZoomOut;
                info.SetNextZoomOutScale();
            }
            finally
            {
                info.CurrentOperation = TrackballOperationType.None;
            }
        }

        /// <summary>
        /// Accepts only FitToAll, FitToWorks and FitToWork; any other type, or a null info or
        /// target, returns without changing info.
        /// </summary>
        public void ZoomToFit(TrackballOperationInfo info, TrackballOperationType type, ITrackballOperationTarget operationTarget)
        {
            if (null == info || null == operationTarget)
            {
                return;
            }

            switch (type)
            {
                case TrackballOperationType.FitToAll:
                case TrackballOperationType.FitToWorks:
                case TrackballOperationType.FitToWork:
                    break;

                default:
                    return;
            }

            try
            {
                info.CurrentOperation = type;

                var viewport = operationTarget.GetViewport3D();
                // The target supplies the viewport and the visual to fit, plus a Visual3D
                // predicate that is passed on to the containment and bounds checks.
                var tuple = operationTarget.GetZoomToFitTarget(info, type);
                if (null == viewport || null == tuple)
                {
                    return;
                }

                var target = tuple.Item1;
                var filter = tuple.Item2;
                if (null == target)
                {
                    return;
                }

                // The loop is capped at one pass per scale step, so it ends even if the offset
                // keeps changing.
                var scaleCount = info.GetScaleListCount();
                for (var i = 0; i < scaleCount; i++)
                {
                    var before = info.CurrentOffset;

                    ZoomToFit(viewport, info, target, filter);
                    TranslateToBoundsCenter(info, target, filter);

                    var after = info.CurrentOffset;

                    // Counts as converged when both X and Y offsets moved by at most 0.01, for
                    // example from (1.000, 2.000) to (1.005, 1.992).
                    var precision = 1.0 / 100.0;
                    var xEqual = Math.Abs(before.X - after.X) <= precision;
                    var yEqual = Math.Abs(before.Y - after.Y) <= precision;

                    if (xEqual && yEqual)
                    {
                        // 移動量が無いので移動が停止したと見なして終了
                        return;
                    }
                }
            }
            finally
            {
                info.CurrentOperation = TrackballOperationType.None;
            }
        }

        /// <summary>
        /// If the target is contained, zooms in one step at a time until it no longer is, then
        /// steps back out once, ending at the last scale that still contained it. If it is not
        /// contained, zooms out until it is or no steps remain. With no next step in the needed
        /// direction, the scale is left as is.
        /// </summary>
        private void ZoomToFit(Viewport3D viewport, TrackballOperationInfo info, Visual3D targetVisual, Predicate<Visual3D> filter)
        {
            if (null == viewport || null == info || null == targetVisual)
            {
                return;
            }

            if (targetVisual.IsContains(viewport, filter))
            {
                while (info.HasNextZoomInScale())
                {
                    info.SetNextZoomInScale();
                    if (!targetVisual.IsContains(viewport, filter))
                    {
                        break;
                    }
                }

                if (!targetVisual.IsContains(viewport, filter) && info.HasNextZoomOutScale())
                {
                    info.SetNextZoomOutScale();
                }
            }
            else
            {
                while (info.HasNextZoomOutScale())
                {
                    info.SetNextZoomOutScale();
                    if (targetVisual.IsContains(viewport, filter))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Bounds are measured under info.RootTransform. The new offset is the current offset minus
        /// the box centre, rounded to four places, with Z forced to 0. For example, offset (0, 0,
        /// 0) and a box at (2, 4, 0) of size (4, 2, 0) give centre (4, 5, 0) and a new offset of
        /// (-4, -5, 0).
        /// </summary>
        private void TranslateToBoundsCenter(TrackballOperationInfo info, Visual3D target, Predicate<Visual3D> filter)
        {
            var info3D = info.RootTransform;

            var bounds = target.Get3DBoundingBox(info3D, filter);
            if (bounds.IsEmpty)
            {
                return;
            }

            var size = new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ);
            if (size.LengthSquared < double.Epsilon)
            {
                // 長さがゼロ以下なので、結果が NaN になる。
                return;
            }

            var center = bounds.Location + size * 0.5;
            var current = info.CurrentOffset;
            var x = Math.Round(current.X - center.X, 4, MidpointRounding.AwayFromZero);
            var y = Math.Round(current.Y - center.Y, 4, MidpointRounding.AwayFromZero);
            info.CurrentOffset = new Vector3D(x, y, 0);
        }

        /// <summary>
        /// Types other than the three plane rotations leave CurrentRotation unchanged, though
        /// CurrentOperation is still set and reset.
        /// </summary>
        public void RotateTo(TrackballOperationInfo info, TrackballOperationType type)
        {
            if (null == info)
            {
                return;
            }

            try
            {
                info.CurrentOperation = type;
                Quaternion? rotation = null;
                switch (type)
                {
                    case TrackballOperationType.RotateToXyPlane:
                        rotation = GetXyPlaneRotation();
                        break;
                    case TrackballOperationType.RotateToYzPlane:
                        rotation = GetYzPlaneRotation();
                        break;
                    case TrackballOperationType.RotateToXzPlane:
                        rotation = GetXzPlaneRotation();
                        break;
                }

                if (rotation.HasValue)
                {
                    info.CurrentRotation = rotation.Value;
                }
            }
            finally
            {
                info.CurrentOperation = TrackballOperationType.None;
            }
        }

        private Quaternion GetXyPlaneRotation()
        {
            // A zero-degree angle gives the identity rotation, so the axis does not matter.
            return new Quaternion(new Vector3D(0, 1, 0), 0);
        }

        private Quaternion GetYzPlaneRotation()
        {
            // WPF Quaternion angles are in degrees. The result is the product x * z, and
            // quaternion multiplication does not commute, so swapping the operands gives a
            // different orientation.
            var x = new Quaternion(new Vector3D(1, 0, 0), 270);
            var z = new Quaternion(new Vector3D(0, 0, 1), 270);
            var rotation = x * z;

            return rotation;
        }

        private Quaternion GetXzPlaneRotation()
        {
            return new Quaternion(new Vector3D(1, 0, 0), 270);
        }
    }
}
