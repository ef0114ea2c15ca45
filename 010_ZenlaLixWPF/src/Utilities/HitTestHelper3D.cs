/*
 * Finds the 3D visuals under a point in a Viewport3D and returns them nearest first. HitTest runs
 * a WPF visual-tree hit test with a filter on UIElement3D visibility. For each mesh hit, it moves
 * the hit point into viewport-level coordinates and records its distance from the camera position.
 * That conversion walks the hit visual's model graph to chain the model transforms down to the hit
 * model, then adds the visual's transform up to its top-level viewport child.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ZenlaLix.WPF.Utilities
{
    /// <summary>
    /// ビューポート上の3Dビューの当たり判定を行うクラス
    /// </summary>
    internal class HitTestHelper3D
    {
        /// <summary>
        /// Viewport3D上の3Dビューの当たり判定を行います。
        /// </summary>
        /// <param name="viewport">対象のビューポート</param>
        /// <param name="mousePosition">座標</param>
        /// <returns>当たり判定の結果</returns>
        public static IEnumerable<Visual3D> HitTest(Viewport3D viewport, Point mousePosition)
        {
            ThrowIf.Null(viewport, nameof(viewport));

            var camera = viewport.Camera as ProjectionCamera;
            if (null == camera)
            {
                // Only a ProjectionCamera has a Position to measure from; for any other camera, or
                // none, the result is null rather than an empty sequence.
                return null;
            }

            var cameraPosition = camera.Position;

            // 当り判定のコールバック
            var hitResults = new List<Tuple<double, Visual3D>>();
            // Each mesh hit adds one distance-visual pair, and returning Continue keeps the test
            // going so hits behind the first are collected too.
            HitTestResultCallback hitResultCallback = rawResult =>
            {
                var rayResult = rawResult as RayMeshGeometry3DHitTestResult;
                if (null != rayResult && null != rayResult.MeshHit)
                {
                    // カメラとヒット位置の距離を保持しておく
                    var hitPos = CalcHitPosition(rayResult, viewport);
                    // cameraPosition was read once before the test, so every distance is measured
                    // from the same point.
                    var distance = (cameraPosition - hitPos).Length;
                    hitResults.Add(Tuple.Create(distance, rayResult.VisualHit));
                }
                return HitTestResultBehavior.Continue;
            };

            // 当り判定のフィルター（2D座標系に描いたものを除外する為に必要）
            HitTestFilterCallback filterCallback = FilterCallback;

            var parameters = new PointHitTestParameters(mousePosition);
            VisualTreeHelper.HitTest(viewport, filterCallback, hitResultCallback, parameters);

            // 近い順に並び替え
            return hitResults.OrderBy(r => r.Item1).Select(r => r.Item2).ToArray();
        }

        /// <summary>
        /// Non-UIElement3D nodes are always walked. A hidden UIElement3D is skipped along with its
        /// children; a visible one that is not hit-test visible is skipped, but its children are
        /// still tested.
        /// </summary>
        private static HitTestFilterBehavior FilterCallback(DependencyObject o)
        {
            var element = o as UIElement3D;
            if (null != element)
            {
                var isVisible = element.IsVisible;
                var isHitTestVisible = false;
                if (isVisible)
                {
                    isHitTestVisible = element.IsHitTestVisible;
                }

                var behavior = HitTestFilterBehavior.ContinueSkipSelfAndChildren;

                if (isVisible)
                {
                    behavior = isHitTestVisible
                        ? HitTestFilterBehavior.Continue
                        : HitTestFilterBehavior.ContinueSkipSelf;
                }

                return behavior;
            }

            return HitTestFilterBehavior.Continue;
        }

        /// <summary>
        /// Starts from PointHit and applies, in order, the transforms from the hit model up to the
        /// visual's Content, then the transform from the visual to its top-level viewport child.
        /// Either step is skipped when it yields nothing.
        /// </summary>
        private static Point3D CalcHitPosition(RayMeshGeometry3DHitTestResult rayResult, Viewport3D viewport)
        {
            ThrowIf.Null(rayResult, nameof(rayResult));
            ThrowIf.Null(viewport, nameof(viewport));

            var point = rayResult.PointHit;
            var vis = rayResult.VisualHit;

            if (null != vis)
            {
                var model = GetModel(vis);
                var meshModel = rayResult.ModelHit;

                if (null != model && null != meshModel)
                {
                    // Identity is passed as the starting parent transform, so the search begins
                    // with no offset.
                    var modelTransform = GetTransformRecursive(model, meshModel, Transform3D.Identity);
                    if (null != modelTransform)
                    {
                        point = modelTransform.Transform(point);
                    }
                }

                var visualTransform = GetTransform(viewport, vis);
                if (null != visualTransform)
                {
                    point = visualTransform.Transform(point);
                }
            }

            return point;
        }

        /// <summary>
        /// Only a ModelVisual3D exposes Content; for other Visual3D types this returns null and the
        /// model transforms are not applied.
        /// </summary>
        private static Model3D GetModel(Visual3D visual3D)
        {
            Model3D model = null;
            var modelVisual3D = visual3D as ModelVisual3D;
            if (null != modelVisual3D)
            {
                model = modelVisual3D.Content;
            }
            return model;
        }

        /// <summary>
        /// Depth-first search from model for refModel. Each level builds a group holding its own
        /// Transform followed by the accumulated parent transform, so a point moves through the
        /// child's transform before the parent's. For example, a Model3DGroup with transform Tg
        /// holding the hit model with Tm yields [Tm, [Tg, Identity]], which applies Tm and then Tg.
        /// Returns the group when model is refModel, and null when refModel is not in this subtree;
        /// the first matching branch wins.
        /// </summary>
        private static GeneralTransform3D GetTransformRecursive(Model3D model, Model3D refModel, Transform3D parentTransform)
        {
            ThrowIf.Null(model, nameof(model));
            ThrowIf.Null(refModel, nameof(refModel));

            var transform3DGroup = new Transform3DGroup();
            CombineTransform(transform3DGroup.Children, model?.Transform, parentTransform);

            if (model == refModel)
                return transform3DGroup;

            var group = (model as Model3DGroup)?.Children;

            if (null == group)
            {
                return null;
            }

            foreach (var childModel in group)
            {
                if (null != childModel)
                {
                    var childModelTransform = GetTransformRecursive(childModel, refModel, transform3DGroup);
                    if (null != childModelTransform)
                    {
                        return childModelTransform;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks for the viewport child that contains visual, and combines the visual-to-child
        /// transform with that child's own Transform. If no child matches, only the visual's own
        /// Transform is returned.
        /// </summary>
        private static GeneralTransform3D GetTransform(Viewport3D viewport, Visual3D visual)
        {
            ThrowIf.Null(viewport, nameof(viewport));
            ThrowIf.Null(visual, nameof(visual));

            var group = viewport.Children;
            if (null == group)
            {
                return null;
            }

            foreach (var descendantOf in group)
            {
                if (visual.IsDescendantOf(descendantOf))
                {
                    var gtGroup = new GeneralTransform3DGroup();
                    CombineTransform(gtGroup.Children, visual.TransformToAncestor(descendantOf), descendantOf.Transform);
                    return gtGroup;
                }
            }

            return visual.Transform;
        }

        /// <summary>
        /// Adds the non-null arguments in order; in a transform group, earlier children apply
        /// first, so t1 is applied before t2.
        /// </summary>
        private static void CombineTransform<T>(IList<T> group, T t1, T t2)
        {
            if (null != group)
            {
                if (null != t1)
                {
                    group.Add(t1);
                }
                if (null != t2)
                {
                    group.Add(t2);
                }
            }
        }
    }
}
