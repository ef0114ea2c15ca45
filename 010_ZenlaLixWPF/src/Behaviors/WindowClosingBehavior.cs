/*
 * Passes a Window's Closing event to a bound ICommand and gives the command the CancelEventArgs as
 * its parameter, so the command can set Cancel and keep the window open. The event is subscribed
 * through a weak listener stored under a tag at setup and disposed at cleanup.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Livet.Behaviors;
using LmCore.Utility;
using Livet.EventListeners.WeakEvents;

namespace ZenlaLix.WPF.Behaviors
{
    public class WindowClosingBehavior : BehaviorBase<Window>
    {
        /// <summary>
        /// Commandプロパティのプロパティを表します。
        /// </summary>
        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register(nameof(Command), typeof(ICommand),
                typeof(WindowClosingBehavior), new PropertyMetadata(null));

        public WindowClosingBehavior()
        {

        }

        /// <summary>
        /// Close時に発行するICommand
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// ビヘイビアのアタッチ時処理です。
        /// </summary>
        protected override void OnSetup()
        {
            Window window = AssociatedObject;
            if (window is not null)
            {
                SubscribeClosingEvent(window);
            }
        }

        /// <summary>
        /// ビヘイビアのデタッチ時処理です。
        /// </summary>
        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        /// <summary>
        /// Windowのクローズイベント処理を監視を開始します。
        /// </summary>
        /// <param name="window">Windowクラスのインスタンス</param>
        private void SubscribeClosingEvent(Window window)
        {
            ThrowIf.Null(window, nameof(window));

            const string tag = nameof(AssociatedObject_Closing);

            // Clears any earlier listener under this tag so that a repeated setup subscribes only
            // once.
            RemoveTaggedDisposable(tag);

            var listener = new LivetWeakEventListener<CancelEventHandler, CancelEventArgs>(
                h => new CancelEventHandler(h),
                h => window.Closing += h,
                h => window.Closing -= h,
                AssociatedObject_Closing);

            AddTaggedDisposable(tag, listener);
        }

        /// <summary>
        /// CanExecute and Execute receive the same event args. With no Command, or when CanExecute
        /// returns false, nothing runs and the window closes as usual. The command is read from the
        /// dependency property at closing time, so a rebinding made before then takes effect.
        /// </summary>
        private void AssociatedObject_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if((Command is not null) && Command.CanExecute(e))
            {
                Command.Execute(e);
            }
        }
    }
}
