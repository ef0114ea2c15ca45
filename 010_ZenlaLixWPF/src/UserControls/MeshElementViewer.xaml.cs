/*
 * Supplies a trackball operation with this control's 3D viewport and, for each fit request, the
 * visual to zoom to plus an optional predicate over visuals. FitToAll and FitToWorks return fixed
 * containers paired with filters. FitToWork searches two levels of layerContainer for the first
 * geometry element whose Tag satisfies the caller's filter. A null result means there is nothing
 * to fit.
 */
using Navi;
using Navi.MeshElements;
using Navi.Media3D;
using Navi.ViewModels;
using ZenlaLix.WPF.Dialogs;
using ZenlaLix.WPF.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// MeshElementViewer.xaml の相互作用ロジック
    /// </summary>
    public partial class MeshElementViewer : UserControl, ITrackballOperationTarget
    {
        public MeshElementViewer()
        {
            InitializeComponent();
        }

        #region ITrackballOperationTarget メンバ

        Viewport3D ITrackballOperationTarget.GetViewport3D()
        {
            return vp3D;
        }

        Tuple<Visual3D, Predicate<Visual3D>> ITrackballOperationTarget.GetZoomToFitTarget(TrackballOperationInfo info, TrackballOperationType type)
        {
            // Stays null for any other operation type, or when FitToWork has no filter or finds no
            // match.
            Tuple<Visual3D, Predicate<Visual3D>> retval = null;

            switch (type)
            {
                case TrackballOperationType.FitToAll:
                    // The predicate returns false only for axisElements and flyingElements, so
                    // those two are set apart from the rest of allModels.
                    retval = Tuple.Create<Visual3D, Predicate<Visual3D>>(allModels, v => { return axisElements != v && flyingElements != v; });
                    break;
                case TrackballOperationType.FitToWorks:
                    // Within layerContainer, the predicate rejects every VectorElement3D.
                    retval = Tuple.Create<Visual3D, Predicate<Visual3D>>(layerContainer, v => !(v is VectorElement3D));
                    break;
                case TrackballOperationType.FitToWork:
                    // info may be null; the null-conditional turns that into a null filter, which
                    // leads to a null result.
                    var filter = info?.FitToWorkFilter;
                    if (filter != null)
                    {
                        var target = FindShapeElement(layerContainer, filter);
                        if (target != null)
                        {
                            // A single matched shape is returned with no predicate.
                            retval = Tuple.Create<Visual3D, Predicate<Visual3D>>(target, null);
                        }
                    }
                    break;

            }
            return retval;
        }

        /// <summary>
        /// Walks only two levels: each direct child of layers that is a ContainerUIElement3D, then
        /// that container's GeometryElement3D children. Deeper nesting and non-container children
        /// are skipped. Returns the first shape, in child order, whose Tag the filter accepts, or
        /// null.
        /// </summary>
        private Visual3D FindShapeElement(ContainerUIElement3D layers, Predicate<object> filter)
        {
            if (filter == null)
            {
                return null;
            }

            var children = layers?.Children;
            if (children == null)
            {
                return null;
            }

            foreach (var container in children)
            {
                var c = container as ContainerUIElement3D;
                var children2 = c?.Children;
                if (children2 != null)
                {
                    foreach (var shape in children2.OfType<GeometryElement3D>())
                    {
                        if (filter(shape.Tag))
                        {
                            return shape;
                        }
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
