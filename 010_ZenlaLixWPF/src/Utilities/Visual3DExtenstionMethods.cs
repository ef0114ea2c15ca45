/*
 * Extension methods that measure 3D visuals, either projected onto their Viewport3D or as 3D
 * boxes. IsContains projects a visual and its descendants into 2D viewport coordinates and checks
 * that the result fits within the viewport's actual size. Get3DBoundingBox unions transformed
 * model bounds down the tree. Both walks use IsTargetElement to skip an invisible UIElement3D, or
 * one rejected by the filter, along with its whole subtree. Both use GetModel to find the model
 * behind ModelUIElement3D, ModelVisual3D, or another Visual3D through reflection. GetChildren
 * yields only the Visual3D children.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using LmCore.Utility;

namespace ZenlaLix.WPF.Utilities
{
    /// <summary>
    /// All bounds here are unions: an element that contributes nothing returns an empty box, and
    /// empty boxes are never merged.
    /// </summary>
    static class Visual3DExtenstionMethods
    {
        /// <summary>
        /// True when no edge of the projected box lies outside the range 0 to ActualWidth by 0 to
        /// ActualHeight; for example, a Left of -2 gives false. An empty projection also gives
        /// true, because Rect.Empty reports Left and Top as positive infinity and Right and Bottom
        /// as negative infinity.
        /// </summary>
        internal static bool IsContains(this Visual3D visual3D, Viewport3D viewport, System.Predicate<Visual3D> filter)
        {
            ThrowIf.Null(visual3D, "visual3D");
            ThrowIf.Null(viewport, "viewport");

            Rect bounds = Get2DBoundingBox(visual3D, filter);
            if (0.0 > bounds.Left) return false;
            if (bounds.Right > viewport.ActualWidth) return false;
            if (0.0 > bounds.Top) return false;
            if (bounds.Bottom > viewport.ActualHeight) return false;

            return true;
        }

        /// <summary>
        /// 判別対象の要素かどうか？
        /// </summary>
        private static bool IsTargetElement(Visual3D visual3D, System.Predicate<Visual3D> filter)
        {
            // A Visual3D that is not a UIElement3D always passes the visibility test. The filter
            // is consulted only for elements that are still targets.
            bool isTarget = true;
            UIElement3D element = visual3D as UIElement3D;
            if (element != null && !element.IsVisible) isTarget = false;

            // フィルタの処理を最後の方に持ってくる
            if (isTarget == true && filter != null)
            {
                isTarget = filter(visual3D);
            }

            return isTarget;
        }

        /// <summary>
        /// Projects a visual and its descendants through the transform to its Viewport3DVisual and
        /// returns the union of the resulting 2D boxes.
        /// </summary>
        private static Rect Get2DBoundingBox(Visual3D visual3D, System.Predicate<Visual3D> filter)
        {
            Rect bounds = Rect.Empty;
            if (visual3D != null)
            {
                bool isTarget = IsTargetElement(visual3D, filter);
                if (isTarget)
                {
                    // A visual with no Viewport3DVisual ancestor cannot be projected, so it
                    // contributes nothing.
                    Viewport3DVisual viewportVisual = FindViewport3DVisual(visual3D);
                    if (viewportVisual == null) return Rect.Empty;

                    // The transform maps points in this visual's 3D space to 2D coordinates of the
                    // viewport visual.
                    GeneralTransform3DTo2D xform = visual3D.TransformToAncestor(viewportVisual);
                    if (xform == null) return Rect.Empty;

                    Model3D model = GetModel(visual3D);
                    if (model != null)
                    {
                        // The starting matrix is the identity, because xform already places the
                        // visual; only transforms inside the model are added.
                        Rect childBounds = Get2DBoundingBox(xform, model, Matrix3D.Identity);
                        if (!IsEmptyBounds(childBounds)) bounds.Union(childBounds);

                        // The children of a visual that has a model are still walked, and each
                        // projects through its own transform.
                        foreach (var child in GetChildren(visual3D))
                        {
                            Rect childBounds2 = Get2DBoundingBox(child, filter);
                            if (!IsEmptyBounds(childBounds2)) bounds.Union(childBounds2);
                        }
                    }
                    else
                    {
                        // Without a model, only a ContainerUIElement3D has its children walked;
                        // any other visual falls back to its descendant bounds.
                        ContainerUIElement3D container = visual3D as ContainerUIElement3D;
                        if (container != null)
                        {
                            foreach (var child in GetChildren(container))
                            {
                                Rect childBounds2 = Get2DBoundingBox(child, filter);
                                if (!IsEmptyBounds(childBounds2)) bounds.Union(childBounds2);
                            }
                        }
                        else
                        {
                            // The whole 3D box is transformed at once, which is coarser than
                            // projecting each vertex.
                            Rect3D childBounds = VisualTreeHelper.GetDescendantBounds(visual3D);
                            if (!IsEmptyBounds(childBounds))
                            {
                                Rect bounds2 = xform.TransformBounds(childBounds);
                                if (!IsEmptyBounds(bounds2)) bounds.Union(bounds2);
                            }
                        }
                    }
                }
            }
            return bounds;
        }

        /// <summary>
        /// Builds a 2D box from the projected mesh vertices, accumulating model transforms down
        /// through Model3DGroup nesting.
        /// </summary>
        private static Rect Get2DBoundingBox(GeneralTransform3DTo2D transform, Model3D model, Matrix3D rootMatrix)
        {
            Rect bounds = Rect.Empty;

            if (transform != null && model != null)
            {
                Matrix3D allTransform = System.Windows.Media.Media3D.Matrix3D.Identity;
                // Prepend puts the model's own transform before rootMatrix, so a point is moved
                // first by the model and then by its parent groups.
                allTransform.Prepend(rootMatrix);

                Transform3D modelTransform = model.Transform;
                if (modelTransform != null) allTransform.Prepend(modelTransform.Value);

                GeometryModel3D geometoryModel = model as GeometryModel3D;
                if (geometoryModel != null)
                {
                    MeshGeometry3D mesh = geometoryModel.Geometry as MeshGeometry3D;
                    if (mesh != null)
                    {
                        MatrixTransform3D meshTransform = new System.Windows.Media.Media3D.MatrixTransform3D(allTransform);
                        foreach (Point3D point3d in mesh.Positions)
                        {
                            // Each vertex goes through the accumulated 3D matrix and is then
                            // projected; the union of the projected points forms the box. A mesh
                            // with no positions stays empty.
                            bounds.Union(transform.Transform(meshTransform.Transform(point3d)));
                        }
                    }
                }
                else
                {
                    Model3DGroup modelGroup = model as Model3DGroup;
                    if (modelGroup != null)
                    {
                        foreach (Model3D child in modelGroup.Children)
                        {
                            // allTransform becomes the child's root matrix, so nested group
                            // transforms compose.
                            Rect childBounds = Get2DBoundingBox(transform, child, allTransform);
                            if (!IsEmptyBounds(childBounds)) bounds.Union(childBounds);
                        }
                    }
                }
            }

            return bounds;
        }

        /// <summary>
        /// Climbs the visual parents, starting with the visual itself, and returns the first
        /// Viewport3DVisual found, or null once the tree ends.
        /// </summary>
        private static Viewport3DVisual FindViewport3DVisual(Visual3D visual3D)
        {
            DependencyObject child = visual3D;
            while (child != null)
            {
                Viewport3DVisual visual = child as Viewport3DVisual;
                if (visual != null)
                {
                    return visual;
                }

                child = VisualTreeHelper.GetParent(child);
            }

            return null;
        }

        /// <summary>
        /// Get3DBoundingBox
        /// </summary>
        internal static Rect3D Get3DBoundingBox(this Visual3D visual3D, Transform3D transform, System.Predicate<Visual3D> filter)
        {
            // transform places the visual in the caller's space; the visual's own Transform is
            // applied before it.
            return Get3DBoundingBoxRecursive(visual3D, transform, filter);
        }

        /// <summary>
        /// Get3DBoundingBoxRecursive
        /// </summary>
        private static Rect3D Get3DBoundingBoxRecursive(Visual3D visual3D, Transform3D transform, System.Predicate<Visual3D> filter)
        {
            Rect3D bounds = Rect3D.Empty;

            if (visual3D != null)
            {
                bool isTarget = IsTargetElement(visual3D, filter);
                if (isTarget)
                {
                    // The visual's own transform comes first and then the parent's: t1.Value *
                    // t2.Value applies t1 to a point before t2.
                    Transform3D totalTransform = CombineTransform(visual3D.Transform, transform);

                    Model3D model = GetModel(visual3D);
                    if (model != null)
                    {
                        // The model's Bounds are carried into the combined space as a box.
                        Rect3D childBounds = totalTransform.TransformBounds(model.Bounds);
                        if (!IsEmptyBounds(childBounds)) bounds.Union(childBounds);
                    }

                    // Unlike the 2D walk, children are visited whether or not a model was found.
                    foreach (Visual3D child in GetChildren(visual3D))
                    {
                        Rect3D childBounds = Get3DBoundingBoxRecursive(child, totalTransform, filter);
                        if (!IsEmptyBounds(childBounds)) bounds.Union(childBounds);
                    }
                }
            }

            return bounds;
        }

        /// <summary>
        /// IsEmptyBounds
        /// </summary>
        private static bool IsEmptyBounds(Rect bounds)
        {
            return bounds.IsEmpty;
        }

        /// <summary>
        /// IsEmptyBounds
        /// </summary>
        private static bool IsEmptyBounds(Rect3D bounds)
        {
            // A box whose size vector has a squared length below double.Epsilon also counts as
            // empty. A point-sized box is dropped, but a flat box with SizeX 5 and zero depth has
            // a squared length of 25 and is kept.
            if (bounds.IsEmpty) return true;
            Vector3D length = new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ);
            return length.LengthSquared < double.Epsilon;
        }

        /// <summary>
        /// CombineTransform
        /// </summary>
        private static Transform3D CombineTransform(Transform3D t1, Transform3D t2)
        {
            // When only one transform is given, that instance is returned unchanged; a new
            // MatrixTransform3D is created only when both are present.
            if (t1 == null && t2 == null)
            {
                return Transform3D.Identity;
            }
            else if (t1 != null && t2 == null)
            {
                return t1;
            }
            else if (t1 == null && t2 != null)
            {
                return t2;
            }

            return new MatrixTransform3D(t1.Value * t2.Value);
        }

        /// <summary>
        /// GetModel
        /// </summary>
        private static Model3D GetModel(Visual3D visual3D)
        {
            Model3D model = null;

            ModelUIElement3D modelElem = visual3D as ModelUIElement3D;
            if (modelElem != null)
            {
                model = modelElem.Model;
            }
            else
            {
                ModelVisual3D modelVisual = visual3D as ModelVisual3D;
                if (modelVisual != null)
                {
                    model = modelVisual.Content;
                }
                else if (visual3D != null)
                {
                    // For other Visual3D types, the non-public Visual3DModel property is read
                    // through the cached PropertyInfo; a value that is not a Model3D leaves the
                    // result null.
                    object modelProp = Visual3DModelPropertyInfo.GetValue(visual3D, null /* index */);
                    Model3D model3d = modelProp as Model3D;
                    if (model3d != null)
                    {
                        model = model3d;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// GetChildren
        /// </summary>
        private static IEnumerable<Visual3D> GetChildren(Visual3D parent)
        {
            if (parent == null)
            {
                yield break;
            }

            // Children that are not Visual3D are skipped. The sequence is lazy, so the tree is
            // read while the caller enumerates.
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject depObj = VisualTreeHelper.GetChild(parent, i);
                Visual3D visual = depObj as Visual3D;
                if (visual != null)
                {
                    yield return visual;
                }
            }
        }

        /// <summary>
        /// PropertyInfo
        /// </summary>
        private static readonly PropertyInfo Visual3DModelPropertyInfo = typeof(Visual3D).GetProperty("Visual3DModel", BindingFlags.NonPublic | BindingFlags.Instance);
    }
}
