/*
 * Runs a 3D view camera operation, such as zoom, fit or plane rotation, when a
 * TrackballOperationMessage arrives. The camera state comes from the bindable OperationInfo
 * property, not from the message. The message supplies only the operation type, which is
 * dispatched to the matching TrackballOperation method. Fit operations also pass the associated
 * element as the target, so that element should implement ITrackballOperationTarget.
 */
using System.Windows;
using Navi.Media3D;
using Navi.Messaging;
using Navi.ViewModels;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// トラックボール操作を実行するメッセージアクション
    /// </summary>
    public class HandleTrackballOperationInteractionMessageAction :
        Livet.Behaviors.Messaging.InteractionMessageAction<DependencyObject>
    {
        public HandleTrackballOperationInteractionMessageAction()
        {
        }

        #region プロパティ

        /// <summary>
        /// Bound from XAML; while it is null, every message is ignored.
        /// </summary>
        public TrackballOperationInfo OperationInfo
        {
            get { return (TrackballOperationInfo)GetValue(OperationInfoProperty); }
            set { SetValue(OperationInfoProperty, value); }
        }

        /// <summary>
        /// Registered with a null default, so nothing happens until a binding or setter supplies
        /// the info.
        /// </summary>
        public static readonly DependencyProperty OperationInfoProperty =
            DependencyProperty.Register(
                nameof(OperationInfo),
                typeof(TrackballOperationInfo),
                typeof(HandleTrackballOperationInteractionMessageAction),
                new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(Livet.Messaging.InteractionMessage message)
        {
            if (message is TrackballOperationMessage casted)
            {
                InvokeActionInternal(casted);
            }
        }

        private void InvokeActionInternal(TrackballOperationMessage message)
        {
            TrackballOperationInfo info = OperationInfo;
            // The info is read once per message, so a binding change during the operation does not
            // affect it.
            if (info == null) return;

            var to = TrackballOperation.GetInstance();
            // A null message is treated as None and falls through to the no-op default.
            TrackballOperationType type = message?.OperationType ?? TrackballOperationType.None;
            switch (type)
            {
                case TrackballOperationType.ZoomIn: to.ZoomIn(info); break;
                case TrackballOperationType.ZoomOut: to.ZoomOut(info); break;
                case TrackballOperationType.FitToAll:
                case TrackballOperationType.FitToWorks:
                case TrackballOperationType.FitToWork:
                    // The cast yields null when the associated element does not implement the
                    // target interface, and that null is passed on as is.
                    var target = AssociatedObject as ITrackballOperationTarget;
                    // All three fit variants share one call and are told apart by the type value.
                    to.ZoomToFit(info, type, target);
                    break;
                case TrackballOperationType.RotateToXyPlane:
                case TrackballOperationType.RotateToYzPlane:
                case TrackballOperationType.RotateToXzPlane:
                    // The three plane rotations likewise share RotateTo and are told apart by
                    // type.
                    to.RotateTo(info, type);
                    break;

                // None and any type not listed here are no-ops.
                default:
                    break;
            }
        }
    }
}
