/*
 * Releases mouse capture held by a Calendar or its CalendarItem whenever a mouse button is
 * released over the attached calendar. OnSetup, which the base class calls on each load, weakly
 * subscribes PreviewMouseUp into the derived tagged container. OnCleanup disposes that container
 * on unload.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Livet.EventListeners.WeakEvents;

using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>カレンダーのマウスキャプチャー挙動の振る舞いクラス</summary>
    public class CalendarMouseCaptureBehavior : BehaviorBase<Calendar>
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="CalendarMouseCaptureBehavior"/> クラスのデフォルト コンストラクタ
        /// </summary>
        public CalendarMouseCaptureBehavior()
        {
            // 空
        }

        #endregion //コンストラクタ

        #region メソッド

        /// <summary>派生振る舞い初期化</summary>
        protected override void OnSetup()
        {
            var element = AssociatedObject;
            if (element != null)
            {
                SubscribePreviewMouseUpEvent(element);
            }
        }

        /// <summary>派生振る舞い終了</summary>
        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        /// <summary>Calendarのマウスアップイベントの購読</summary>
        /// <param name="calendar">対象のCalendar</param>
        private void SubscribePreviewMouseUpEvent(Calendar calendar)
        {
            ThrowIf.Null(calendar, nameof(calendar));

            var key = "AssociatedObject_PreviewMouseUp";
            // The key is cleared first, so only one listener remains if OnSetup runs again after
            // an unload.
            RemoveTaggedDisposable(key);

            // PreviewMouseUp tunnels from the root, so this handler on the calendar sees the
            // release before its inner elements do.
            var taggedEvent = new LivetWeakEventListener<MouseButtonEventHandler, MouseButtonEventArgs>(
                h => new MouseButtonEventHandler(h.Invoke),
                h => calendar.PreviewMouseUp += h,
                h => calendar.PreviewMouseUp -= h,
                AssociatedObject_PreviewMouseUp);
            AddTaggedDisposable(key, taggedEvent);
        }

        #endregion

        #region イベント定義

        /// <summary>
        /// イベント：マウスアップ
        /// </summary>
        /// <param name="sender">事象発信者</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void AssociatedObject_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only capture owned by the calendar itself or by one of its CalendarItem parts is
            // released; capture held by any other element is left alone.
            if (Mouse.Captured is Calendar || Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
        }
        #endregion // イベント定義
    }
}
