/*
 * Turns left-button drags on a FrameworkElement into rotation or translation stored in a
 * TrackballOperationInfo, and turns wheel movement into zoom, taking input from the element's own
 * mouse events. OnSetup attaches weak listeners for four mouse events, each under its own tag, so
 * OnCleanup can dispose them together. A press records the starting mouse point, rotation and
 * offset, and captures the mouse. Each move recomputes the rotation or offset from those saved
 * starting values. The release clears them, sets the operation back to None and frees the capture.
 * Every handler acts only while CanOperate holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Livet.EventListeners.WeakEvents;
using Navi.ViewModels;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// トラックボール操作をHitTest領域によらずに実現するためのBehavior
    /// </summary>
    public class TrackballBehavior : BehaviorBase<FrameworkElement>
    {
        //--- メンバ定数 ---
        public static readonly DependencyProperty ViewportProperty =
            DependencyProperty.Register(
                "Viewport", typeof(Viewport3D), typeof(TrackballBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty OperationInfoProperty =
            DependencyProperty.Register(
                "OperationInfo", typeof(TrackballOperationInfo), typeof(TrackballBehavior), new PropertyMetadata(null));


        //--- メンバ変数 ---
        private Nullable<Point> dragStartPoint = null;
        /// <summary>
        /// These values are saved at press time, and null means no drag is under way. Each move
        /// computes the rotation or offset relative to the press, not relative to the previous
        /// move.
        /// </summary>
        private Nullable<Quaternion> dragStartedRotation = null;
        /// <summary>
        /// These hold the last computed rotation and offset changes; OnMouseUp resets them to
        /// identity and zero.
        /// </summary>
        private Quaternion draggedRotationDelta = Quaternion.Identity;
        private Nullable<Vector3D> dragStartedOffset = null;
        private Vector3D draggedOffsetDelta = new Vector3D(0.0, 0.0, 0.0);

        //--- プロパティ ---
        public Viewport3D Viewport
        {
            // Only the actual width and height of this viewport are read, to scale translation
            // drags.
            get { return (Viewport3D)GetValue(ViewportProperty); }
            set { SetValue(ViewportProperty, value); }
        }
        public TrackballOperationInfo OperationInfo
        {
            get { return (TrackballOperationInfo)GetValue(OperationInfoProperty); }
            set { SetValue(OperationInfoProperty, value); }
        }

        //--- メソッド ---
        protected override void OnSetup()
        {
            var element = this.AssociatedObject;
            if (element != null)
            {
                this.SubscribeMouseMoveEvent(element);
                this.SubscribeMouseDownEvent(element);
                this.SubscribeMouseUpEvent(element);
                this.SubscribeMouseWheelEvent(element);
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeMouseDownEvent(FrameworkElement element)
        {
            // Removing the tag first lets a repeated subscription replace the earlier listener;
            // the move, up and wheel subscriptions follow the same pattern.
            var tag = "AssociatedObject_MouseDown";

            // 既に追加済みであればRemove
            RemoveTaggedDisposable(tag);

            if (element != null)
            {
                // 弱参照を用いたイベント登録(メモリリーク防止のため)
                var listener = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                    h => new MouseButtonEventHandler(h),
                    h => element.MouseLeftButtonDown += h,
                    h => element.MouseLeftButtonDown -= h,
                    OnMouseDown
                );

                // 登録したイベントハンドラを内部プロパティへ保持
                AddTaggedDisposable(tag, listener);
            }
        }

        private void SubscribeMouseMoveEvent(FrameworkElement element)
        {
            var tag = "AssociatedObject_MouseMove";

            // 既に追加済みであればRemove
            RemoveTaggedDisposable(tag);

            if (element != null)
            {
                // 弱参照を用いたイベント登録(メモリリーク防止のため)
                var listener = new LivetWeakEventListener<MouseEventHandler, MouseEventArgs>(
                    h => new MouseEventHandler(h),
                    h => element.MouseMove += h,
                    h => element.MouseMove -= h,
                    OnMouseMove
                );

                // 登録したイベントハンドラを内部プロパティへ保持
                AddTaggedDisposable(tag, listener);
            }
        }

        private void SubscribeMouseUpEvent(FrameworkElement element)
        {
            var tag = "AssociatedObject_MouseUp";

            // 既に追加済みであればRemove
            RemoveTaggedDisposable(tag);

            if (element != null)
            {
                // 弱参照を用いたイベント登録(メモリリーク防止のため)
                var listener = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                    h => new MouseButtonEventHandler(h),
                    h => element.MouseLeftButtonUp += h,
                    h => element.MouseLeftButtonUp -= h,
                    OnMouseUp
                );

                // 登録したイベントハンドラを内部プロパティへ保持
                AddTaggedDisposable(tag, listener);
            }
        }

        private void SubscribeMouseWheelEvent(FrameworkElement element)
        {
            var tag = "AssociatedObject_MouseWheel";

            // 既に追加済みであればRemove
            RemoveTaggedDisposable(tag);

            if (element != null)
            {
                // 弱参照を用いたイベント登録(メモリリーク防止のため)
                var listener = new LivetWeakEventListener<MouseWheelEventHandler, MouseWheelEventArgs>(
                    h => new MouseWheelEventHandler(h),
                    h => element.MouseWheel += h,
                    h => element.MouseWheel -= h,
                    OnMouseWheel
                );

                // 登録したイベントハンドラを内部プロパティへ保持
                AddTaggedDisposable(tag, listener);
            }
        }

        private bool CanOperate(FrameworkElement element)
        {
            // All four conditions are needed. OperationInfo and Viewport are dereferenced later
            // without further checks, and the sender test ignores events from any element other
            // than the attached one.
            return this.AssociatedObject != null &&
                   this.Viewport != null &&
                   this.OperationInfo != null &&
                   element == this.AssociatedObject;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This is cleared before any check, so after a rejected press OnMouseMove returns
            // early because the start point is missing.
            this.dragStartPoint = null;

            if (!(sender is FrameworkElement element) ||
                !this.CanOperate(element))
            {
                return;
            }
            var info = OperationInfo;
            // A press while IsInProgress is true starts nothing. Otherwise rotation takes
            // precedence, and translation is chosen only when IsRotationEnabled is false.
            if (info.IsInProgress)
            {
                return;
            }

            // 操作開始
            info.CurrentOperation = info.IsRotationEnabled ?
                Navi.Media3D.TrackballOperationType.Rotate :
                Navi.Media3D.TrackballOperationType.Translate;

            // 操作開始時の情報を記憶しておく
            this.dragStartPoint = e.MouseDevice.GetPosition(element);
            this.dragStartedRotation = info.CurrentRotation;
            this.dragStartedOffset = info.CurrentOffset;
            // Capturing keeps MouseMove and MouseLeftButtonUp coming to this element after the
            // pointer leaves it, and OnMouseMove acts only while the capture is held.
            element.CaptureMouse();

            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is FrameworkElement element) ||
                !this.CanOperate(element))
            {
                return;
            }
            var info = OperationInfo;
            if ((info.CurrentOperation != Navi.Media3D.TrackballOperationType.Rotate) &&
                (info.CurrentOperation != Navi.Media3D.TrackballOperationType.Translate))
            {
                return;
            }
            if (!(dragStartPoint.HasValue) ||
                !(element.IsMouseCaptured))
            {
                return;
            }

            var currentPoint = e.MouseDevice.GetPosition(element);
            // diff points from the current position back to the start, so dragging to the right
            // gives a negative X.
            var diff = dragStartPoint.Value - currentPoint;

            if (info.CurrentOperation == Navi.Media3D.TrackballOperationType.Rotate)
            {
                if (!(dragStartedRotation.HasValue))
                {
                    return;
                }

                // The scaled drag becomes the rotation. For a 30-pixel drag to the right, diff is
                // (-30, 0), one third of it is (-10, 0) and mouseMove is (-10, 0, 0). Its cross
                // product with +Z is (0, 10, 0), giving a 10-degree rotation about +Y. So one
                // degree is added per three pixels, about an axis in the screen plane at right
                // angles to the drag.
                diff = diff / 3.0;
                var mouseMove = new Vector3D(diff.X, -diff.Y, 0.0);
                var axis = Vector3D.CrossProduct(mouseMove, new Vector3D(0.0, 0.0, 1.0));
                var angle = axis.Length;
                // A drag too short to give a usable axis becomes a zero-angle rotation about Z,
                // instead of a quaternion built from a near-zero axis.
                if (angle < 0.00001)
                {
                    draggedRotationDelta = new Quaternion(new Vector3D(0.0, 0.0, 1.0), 0.0);
                }
                else
                {
                    draggedRotationDelta = new Quaternion(axis, angle);
                }

                // The delta is applied on top of the rotation saved at press time, not on top of
                // the previous move's result.
                info.CurrentRotation =
                    (draggedRotationDelta * dragStartedRotation.Value);
            }
            else if (info.CurrentOperation == Navi.Media3D.TrackballOperationType.Translate)
            {
                if (!(dragStartedOffset.HasValue))
                {
                    return;
                }

                // 600 * 600
                double viewportDiagonalLen = 
                    Math.Sqrt((Viewport.ActualHeight * Viewport.ActualHeight) + 
                    (Viewport.ActualWidth * Viewport.ActualWidth));
                // Drags are scaled by the viewport diagonal divided by 600. For a 600 by 800
                // viewport the diagonal is 1000 and the divisor is about 1.667. A 100-pixel drag
                // to the left has diff (100, 0), which becomes (60, 0) and an offset change of
                // (-60, 0, 0).
                diff /= (viewportDiagonalLen / 600.0);
                // X is negated and Y is not, so the offset follows the pointer in X; because
                // screen Y grows downward, dragging down moves the offset toward -Y.
                draggedOffsetDelta =
                    new Vector3D(-diff.X, diff.Y, 0.0);
                var currentPos =
                    (dragStartedOffset.Value + draggedOffsetDelta);
                info.CurrentOffset = currentPos;
            }

            e.Handled = true;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Drag state is cleared before the checks, so after any release the next move finds no
            // start point, even when CanOperate fails.
            dragStartPoint = null;
            dragStartedRotation = null;
            draggedRotationDelta = Quaternion.Identity;
            dragStartedOffset = null;
            draggedOffsetDelta = new Vector3D(0.0, 0.0, 0.0);

            if (!(sender is FrameworkElement element) ||
                !this.CanOperate(element))
            {
                return;
            }

            var info = OperationInfo;

            // 操作完了
            info.CurrentOperation = Navi.Media3D.TrackballOperationType.None;

            // キャプチャ解除
            element.ReleaseMouseCapture();

            e.Handled = true;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!(sender is FrameworkElement element) ||
                !this.CanOperate(element))
            {
                return;
            }

            var info = OperationInfo;
            // Wheel movement is ignored while IsInProgress is true.
            if (info.IsInProgress)
            {
                return;
            }

            var trackballOperation = Utilities.TrackballOperation.GetInstance();

            // A positive Delta zooms in and a negative one zooms out; a zero Delta changes nothing
            // but is still marked handled.
            if (0 < e.Delta)
            {
                trackballOperation.ZoomIn(info);
            }
            else if (0 > e.Delta)
            {
                trackballOperation.ZoomOut(info);
            }

            e.Handled = true;
        }
    }
}
