/*
 * Gives derived behaviors a lifecycle built on attach, load, unload and shutdown. When the
 * behavior is attached, OnChanged runs a one-time base setup. That setup weakly subscribes to the
 * element's Loaded and Unloaded events and to its dispatcher's ShutdownStarted. Detaching or
 * dispatcher shutdown disposes those subscriptions. Derived work runs through the abstract OnSetup
 * and OnCleanup, which Loaded and Unloaded drive, so they can run again on each load cycle, with a
 * flag keeping them alternating. Two tagged-disposable containers keep the base class's own
 * listeners apart from those a derived class registers through the protected helpers.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using Livet;
using Livet.EventListeners.WeakEvents;

using Microsoft.Xaml.Behaviors;

using Navi.Utilities;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// 基底振る舞いクラス
    /// </summary>
    /// <typeparam name="T">振る舞い対象のFrameworkElem</typeparam>
    public abstract class BehaviorBase<T> : Behavior<T>
        where T : FrameworkElement
    {
        #region フィールド

        /// <summary>
        /// Holds only the base class's listeners for Loaded, Unloaded and ShutdownStarted; created
        /// lazily on first add and set back to null once disposed.
        /// </summary>
        private LivetCompositeDisposable? disposables = null;
        /// <summary>
        /// Container for subscriptions that derived classes add; only the protected helpers touch
        /// it, so a derived OnCleanup has to call RemoveAllTaggedDisposables to release them.
        /// </summary>
        private LivetCompositeDisposable? disposablesForDerived = null;

        /// <summary>
        /// Weak handle on the element captured at setup; at cleanup it tells whether the element is
        /// still reachable.
        /// </summary>
        private WeakReference? weakTarget = null;

        /// <summary>
        /// Guards the one-time base setup, so repeated OnChanged calls with a non-null target don't
        /// subscribe again.
        /// </summary>
        private bool isBehaviorInitialized = false;
        /// <summary>
        /// True while OnSetup has run without a matching OnCleanup, which keeps the two strictly
        /// alternating across Loaded/Unloaded cycles.
        /// </summary>
        private bool isDerivedBehaviorInitialized = false;

        #endregion // フィールド

        #region コンストラクタ

        /// <summary>
        /// 基底振る舞いクラスのデフォルトコンストラクタの定義
        /// </summary>
        protected BehaviorBase()
        {
            // 空
        }

        #endregion //コンストラクタ

        #region メソッド

        /// <summary>OnAttach時の処理</summary>
        protected override void OnAttached()
        {
            base.OnAttached();
        }

        /// <summary>OnDeatcing時の処理</summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        /// <summary>アタッチ対象変更時の処理</summary>
        protected override void OnChanged()
        {
            base.OnChanged();

            // A null AssociatedObject here means the behavior was detached, so the base
            // subscriptions are torn down; any non-null value goes into the guarded setup.
            var target = AssociatedObject;
            if (target == null)
            {
                CleanupBehavior();
                return;
            }

            SetupBehavior(target);
        }

        /// <summary>振る舞い初期化</summary>
        /// <param name="element">FrameworkElement</param>
        private void SetupBehavior(T element)
        {
            if (!isBehaviorInitialized)
            {
                isBehaviorInitialized = true;

                weakTarget = new WeakReference(element);

                SubscribeLoaded();
                SubscribeUnLoaded();

                // The dispatcher is taken from the element, so teardown also happens when that
                // thread's dispatcher shuts down, even if detach never arrives.
                SubscribeShutdownStarted(element.Dispatcher);

                // NOTE: OnChangedは同期メソッドなのでスレッドで対象要素がRenderされる順番が固定できないので、必要に応じて処理を実行できるように修正
                if (element.IsLoaded)
                {
                    // Loaded has already fired for an element that is loaded at attach time, so
                    // waiting for the event would never call OnSetup.
                    SetupDerivedBehavior();
                }
            }
        }

        /// <summary>振る舞い終了</summary>
        private void CleanupBehavior()
        {
            // The flag is reset first, so a later call, for example ShutdownStarted arriving after
            // detach, does nothing.
            if (isBehaviorInitialized)
            {
                isBehaviorInitialized = false;

                // The target only picks the branch; both branches dispose the same container, and
                // the second discards exceptions when the element has already been collected.
                var target = (T?)weakTarget?.Target;
                if (target != null)
                {
                    InternalRemoveAllTaggedDisposables();
                }
                else
                {
                    try
                    {
                        InternalRemoveAllTaggedDisposables();
                    }
                    catch
                    {
                        // NOTE : 上位プロセスでエラーをハンドルしていないので終了時ハンドルのエラーを拾わないようにワークアラウンド対処
                    }
                }
                weakTarget = null;

                // Derived cleanup runs last; its own flag makes it a no-op if Unloaded already ran
                // OnCleanup.
                CleanupDerivedBehavior();
            }
        }

        #region AssociatedObject イベント購読通知メソッド

        /// <summary>振る舞い対象のLoadedイベントの購読</summary>
        private void SubscribeLoaded()
        {
            // Each event has a fixed key, and the entry under that key is removed before the new
            // listener is added under it.
            var key = "AssociatedObject_Loaded";
            InternalRemoveTaggedDisposable(key);

            var element = AssociatedObject;
            if (element != null)
            {
                // Livet's weak listener attaches through the add lambda when constructed and
                // detaches through the remove lambda when disposed.
                var taggedEvent = new LivetWeakEventListener<RoutedEventHandler, RoutedEventArgs>(
                    h => new RoutedEventHandler(h.Invoke),
                    h => element.Loaded += h,
                    h => element.Loaded -= h,
                    AssociatedObject_Loaded);
                InternalAddTaggedDisposable(key, taggedEvent);
            }
        }

        /// <summary>振る舞い対象のUnLoadedイベントの購読</summary>
        private void SubscribeUnLoaded()
        {
            // Same pattern as Loaded, under its own key; disposing it stops Unloaded from reaching
            // OnCleanup.
            var key = "AssociatedObject_UnLoaded";
            InternalRemoveTaggedDisposable(key);

            var element = AssociatedObject;
            if (element != null)
            {
                var taggedEvent = new LivetWeakEventListener<RoutedEventHandler, RoutedEventArgs>(
                    h => new RoutedEventHandler(h.Invoke),
                    h => element.Unloaded += h,
                    h => element.Unloaded -= h,
                    AssociatedObject_UnLoaded);
                InternalAddTaggedDisposable(key, taggedEvent);
            }
        }

        /// <summary>振る舞い対象のDispatcherでShutdownが始まったイベントの購読</summary>
        private void SubscribeShutdownStarted(Dispatcher dispatcher)
        {
            var key = "Dispatcher_ShutdownStarted";
            InternalRemoveTaggedDisposable(key);

            if (dispatcher != null)
            {
                var taggedEvent = new LivetWeakEventListener<EventHandler, EventArgs>(
                    h => new EventHandler(h.Invoke),
                    h => dispatcher.ShutdownStarted += h,
                    h => dispatcher.ShutdownStarted -= h,
                    Dispatcher_ShutdownStarted);
                InternalAddTaggedDisposable(key, taggedEvent);
            }
        }

        #endregion AssociatedObject イベント購読通知メソッド

        /// <summary>
        /// イベント：アタッチ画面が読み込まれた
        /// </summary>
        /// <param name="sender">事象発信者</param>
        /// <param name="e"><see cref="RoutedEventArgs"/></param>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded that follows an Unloaded runs OnSetup again, so derived setup must be
            // repeatable; a second Loaded with no Unloaded in between is ignored.
            SetupDerivedBehavior();
        }

        /// <summary>
        /// イベント：アタッチ画面の読み取りが全て抜けた
        /// </summary>
        /// <param name="sender">事象発信者</param>
        /// <param name="e"><see cref="RoutedEventArgs"/></param>
        private void AssociatedObject_UnLoaded(object sender, RoutedEventArgs e)
        {
            // Only the derived cleanup runs here; the base listeners stay, so the next Loaded can
            // set up again.
            CleanupDerivedBehavior();
        }

        /// <summary>
        /// イベント：ディスパッチャーのシャットダウンが始まった
        /// </summary>
        /// <param name="sender">事象発信者</param>
        /// <param name="e">イベント引数</param>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // Shutdown does the full teardown, the same as detaching.
            CleanupBehavior();
        }

        /// <summary>
        /// 派生振る舞いの初期化
        /// </summary>
        private void SetupDerivedBehavior()
        {
            if (!isDerivedBehaviorInitialized)
            {
                isDerivedBehaviorInitialized = true;

                OnSetup();
            }
        }

        /// <summary>
        /// 派生振る舞いのクリーンアップ
        /// </summary>
        private void CleanupDerivedBehavior()
        {
            if (isDerivedBehaviorInitialized)
            {
                isDerivedBehaviorInitialized = false;

                OnCleanup();
            }
        }

        #region CompositeDisposable

        #region 実装被派生クラス用

        /// <summary>
        /// 破棄可能オブジェクトをタグ付けして追加する
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="taggedTartget">破棄可能オブジェクト</param>
        protected internal void AddTaggedDisposable(string tag, IDisposable taggedTartget)
        {
            // The container is created on first use, including after RemoveAllTaggedDisposables
            // has nulled a disposed one, so adds after cleanup go into a fresh container.
            var disposable = disposablesForDerived ?? (disposablesForDerived = new LivetCompositeDisposable());
            CompositeDisposableHelper.AddTaggedDisposable(ref disposable, tag, taggedTartget);
        }

        /// <summary>
        /// タグ付けした破棄可能オブジェクトを削除する
        /// </summary>
        /// <param name="tag">タグ</param>
        protected internal void RemoveTaggedDisposable(string tag)
        {
            if (disposablesForDerived != null)
            {
                CompositeDisposableHelper.RemoveTaggedDisposable(disposablesForDerived, tag);
            }
        }

        /// <summary>
        /// タグ付けした破棄可能オブジェクトを削除する
        /// </summary>
        protected internal void RemoveAllTaggedDisposables()
        {
            // Disposes every derived entry at once and drops the container; the next add starts a
            // new one.
            CompositeDisposableHelper.SafeDispose(disposablesForDerived);
            disposablesForDerived = null;
        }


        /// <summary>
        /// タグ付けした破棄可能オブジェクトを取得する
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <returns>破棄可能オブジェクト</returns>
        protected internal TItem? GetTaggedDisposable<TItem>(string tag)
            where TItem : IDisposable
        {
            if (disposablesForDerived != null)
            {
                // Goes through object so the helper's result can be cast to the generic TItem;
                // with no container yet, default is returned.
                return (TItem)(object)CompositeDisposableHelper.GetTaggedDisposable(disposablesForDerived, tag);
            }
            return default;
        }

        #endregion // 実装被派生クラス用

        #region 内部管理用

        /// <summary>
        /// 破棄可能オブジェクトをタグ付けして追加する
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="taggedTartget">破棄可能オブジェクト</param>
        private void InternalAddTaggedDisposable(string tag, IDisposable taggedTartget)
        {
            var disposable = disposables ?? (disposables = new LivetCompositeDisposable());
            CompositeDisposableHelper.AddTaggedDisposable(ref disposable, tag, taggedTartget);
        }

        /// <summary>
        /// タグ付けした破棄可能オブジェクトを削除する
        /// </summary>
        /// <param name="tag">タグ</param>
        private void InternalRemoveTaggedDisposable(string tag)
        {
            if (disposables != null)
            {
                CompositeDisposableHelper.RemoveTaggedDisposable(disposables, tag);
            }
        }

        /// <summary>
        /// 登録済みの破棄可能オブジェクトを破棄する
        /// </summary>
        private void InternalRemoveAllTaggedDisposables()
        {
            CompositeDisposableHelper.SafeDispose(disposables);
            disposables = null;
        }

        #endregion

        #endregion compositeDisposable

        /// <summary>派生振る舞い初期化</summary>
        protected abstract void OnSetup();
        /// <summary>派生振る舞い終了</summary>
        protected abstract void OnCleanup();

        #endregion // メソッド
    }
}
