/*
 * Turns a left click on a Viewport3D into a selection. The click point is hit-tested, the Tag of
 * each hit GeometryElement3D is read, and the first tag that is a ThreeDimensionalShape is handed
 * to the bound MarkingDataSelectionInfo3D. OnSetup hooks the mouse event through a weak listener
 * stored under a tag, and OnCleanup disposes it. The Select call is queued on the dispatcher
 * rather than run inside the mouse handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using LmCore.MarkingData;
using Livet.Behaviors;
using Livet.EventListeners.WeakEvents;
using Navi.MeshElements;
using Navi.Utilities;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Behaviors
{
    public class MeshElementViewerHitTestBehavior : BehaviorBase<System.Windows.Controls.Viewport3D>
    {
        /// <summary>
        /// Must be bound for clicks to do anything. While it is null, the handler returns before
        /// any hit test is run.
        /// </summary>
        public static readonly DependencyProperty SelectionInfoProperty
            = DependencyProperty.Register(nameof(SelectionInfo), typeof(MarkingDataSelectionInfo3D), typeof(MeshElementViewerHitTestBehavior), new PropertyMetadata(null));

        public MarkingDataSelectionInfo3D SelectionInfo
        {
            get => (MarkingDataSelectionInfo3D)GetValue(SelectionInfoProperty);
            set => SetValue(SelectionInfoProperty, value);
        }

        protected override void OnSetup()
        {
            var viewport = AssociatedObject;
            if (viewport is not null)
            {
                SubscribeMouseDownEvent(viewport);
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeMouseDownEvent(System.Windows.Controls.Viewport3D viewport)
        {
            const string tag = "AssociatedObject_MouseDown";

            // Clears anything already stored under this tag, so running setup again leaves a
            // single subscription.
            RemoveTaggedDisposable(tag);

            if (viewport is not null)
            {
                var listener = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                    h => new MouseButtonEventHandler(h),
                    h => viewport.MouseLeftButtonDown += h,
                    h => viewport.MouseLeftButtonDown -= h,
                    OnMouseDown);

                AddTaggedDisposable(tag, listener);
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(sender is not System.Windows.Controls.Viewport3D viewport)
            {
                return;
            }
            // Read once here. The queued Select uses this captured object even if the property
            // changes before the dispatcher runs the callback.
            var selectionInfo = SelectionInfo;
            if (selectionInfo is null)
            {
                return;
            }

            Point p = e.GetPosition(viewport);
            var hitVisuals = HitTestHelper3D.HitTest(viewport, p);
            var shapes = new List<ThreeDimensionalShape>();
            // ConvertResults is lazy, so the break stops the hit list from being walked past the
            // first shape. Tags of other types are skipped rather than counted as the first hit.
            foreach (var selected in ConvertResults(hitVisuals).OfType<ThreeDimensionalShape>())
            {
                shapes.Add(selected);
                //複数候補があった場合でも1つ目にヒットしたもののみ採用
                //(通常は順序についてはそこまで強い判定はないので)
                break;
            }

            // A click that hits nothing, or only untagged or non-shape visuals, leaves the current
            // selection untouched. The mouse event is not marked handled in either case.
            if (shapes.Any())
            {
                //他の処理を待機させてから後続処理を行う
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                {
                    // Select also takes groups, and an empty sequence is passed because this
                    // behavior only picks shapes.
                    var groups = Enumerable.Empty<ObjectGroup>();//for compatibility
                    selectionInfo.Select(shapes, groups);
                }));
            }
        }

        private IEnumerable<object> ConvertResults(IEnumerable<Visual3D> hitVisuals)
        {
            if(hitVisuals is null)
            {
                yield break;
            }

            foreach (var resultVisual in hitVisuals)
            {
                // Visuals of other types, and elements whose Tag is null, yield nothing.
                if(resultVisual is GeometryElement3D element &&
                    element.Tag is object tag)
                {
                    yield return tag;
                }
            }
        }
    }
}
