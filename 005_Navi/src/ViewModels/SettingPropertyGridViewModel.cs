/*
 * Abstract base for panels that show the settings of the marking data currently open, keeping
 * SelectedObject and CanEditObject in step with the connected host. Initialize subscribes to host
 * connect and disconnect notices. If a host is already selected, it also subscribes to the data
 * manager's current-file-changed and end-of-process notices and loads the current file. Each of
 * those subscriptions is stored under a fixed tag and disposed before being replaced, so
 * reconnecting leaves one listener per tag. Editability comes from host status notices for an
 * IControlHost and is set to true for other hosts. Disconnecting drops the tagged subscriptions,
 * disables editing and clears the selection. Derived classes supply UpdateSelectedObject and may
 * override the end-of-process hook.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using Livet;
using Livet.EventListeners;
using Livet.Messaging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;
using static Navi.Utilities.EventListenerFactory;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーカーデータ設定プロパティを表示するビュー モデルです。
    /// </summary>
    public abstract class SettingPropertyGridViewModel : ViewModelBase, ISupportContentActivation, ISupportContentDeactivation
    {
        /// <summary>
        /// Starts true so the panel is editable before any host status arrives.
        /// </summary>
        private bool canEditObject = true;
        private bool isActivated;
        private ICommand activateCommand;
        private ICommand deactivateCommand;

        protected SettingPropertyGridViewModel()
        {
            // なにもしない
        }

        /// <summary>
        /// マーカーデータオブジェクトを編集できるかどうかを取得します。
        /// </summary>
        public bool CanEditObject
        {
            get => canEditObject;
            set => SetPropertyValue(value, ref canEditObject, nameof(CanEditObject));
        }

        /// <summary>
        /// 表示しているコントロールがアクティブなタブに存在するかどうかを取得または設定します。
        /// </summary>
        public bool IsActivated
        {
            get => isActivated;
            // Writes the field directly, unlike the other setters, which go through
            // SetPropertyValue.
            set => isActivated = value;
        }

        /// <summary>
        /// 表示されているマーカーデータ設定を更新するコマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand =>
            CreateRelayCommand(ref activateCommand, p => Activate());

        /// <summary>
        /// 表示されているマーカーデータ設定を消去するコマンドを取得します。
        /// </summary>
        public ICommand DeactivateCommand =>
            CreateRelayCommand(ref deactivateCommand, p => Deactivate());

        /// <summary>
        /// 選択中のマーカーデータに対するオブジェクトを取得します。
        /// </summary>
        public abstract object? SelectedObject { get; protected set; }

        /// <summary>
        /// Must run before the panel reacts to host changes; the connect and disconnect
        /// subscriptions are made before the host check so they exist even when no host is selected
        /// yet.
        /// </summary>
        internal void Initialize()
        {
            // ホスト切断通知
            SubscribeHostDisconnected(OnHostDisconnected);

            // ホスト接続通知
            SubscribeHostConnected(OnHostConnected);

            var host = SelectedHostHolder.SelectedHost;

            // With no host yet, only the connect and disconnect handlers are armed;
            // OnHostConnected performs the rest of this setup later.
            if (host is null)
            {
                return;
            }

            var mgr = CommonFeatures.MarkingDataManager;
            SubscribeCurrentFileChanged(mgr);
            SubscribeEndProcess(mgr);
            // For an IControlHost, CanEditObject keeps its current value here until the first
            // status refresh arrives.
            UpdateSelectedObject(mgr.GetCurrentFile());

            // IControlHostの場合は通知ステータスを要求
            if (host is IControlHost controlHost)
            {
                // ホストステータス更新通知
                SubscribeHostStatusRefreshed(controlHost);
            }
            else
            {
                CanEditObject = true;
            }
        }

        private void SubscribeHostStatusRefreshed(IControlHost? ctrlHost)
        {
            // The tag identifies the listener, so a later call can dispose it before adding a new
            // one.
            const string tag = "IControlHost_HostStatusRefreshed";

            // 購読登録済みのイベントなら破棄しておく
            RemoveTaggedDisposable(tag);

            // 通知を受け取らない場合はそのまま終了
            if (ctrlHost is null)
            {
                // Passing null therefore only unsubscribes, which is how OnHostDisconnected tears
                // this listener down.
                return;
            }

            // ホストステータス更新通知のリスナー
            var evl = ctrlHost.CreateHostStatusRefreshedEventListener(OnHostStatusRefreshed);
            AddTaggedDisposable(tag, evl);
        }

        private void SubscribeCurrentFileChanged(MarkingDataManager? mgr)
        {
            const string tag = "DataManagerCurrentFileChanged";

            // 購読登録済みのイベントなら破棄しておく
            RemoveTaggedDisposable(tag);

            // 通知を受け取らない場合はそのまま終了
            if (mgr is null)
            {
                return;
            }

            // カレントファイル変更通知のリスナー
            var evl = mgr.CreateCurrentFileChangedEventListener(OnDataManagerCurrentFileChanged);
            AddTaggedDisposable(tag, evl);
        }

        private void SubscribeEndProcess(MarkingDataManager? mgr)
        {
            const string tag = "DataManagerEndProcess";

            // 購読登録済みのイベントなら破棄しておく
            RemoveTaggedDisposable(tag);

            // 通知を受け取らない場合はそのまま終了
            if (mgr is null)
            {
                return;
            }

            // 一連の処理完了通知のリスナー
            var evl = mgr.CreateEndProcessEventListener(OnDataManagerEndProcess);
            AddTaggedDisposable(tag, evl);
        }

        private void OnHostDisconnected(object? sender, EventArgs e)
        {
            // Listeners are dropped before the selection is cleared, so a later file-change notice
            // does not repopulate it after the host has gone.
            SubscribeHostStatusRefreshed(null);
            SubscribeCurrentFileChanged(null);
            SubscribeEndProcess(null);
            CanEditObject = false;
            UpdateSelectedObject(null);
        }

        private void OnHostConnected(object? sender, HostConnectedEventArgs e)
        {
            // Mirrors Initialize but takes the host from the event rather than from
            // SelectedHostHolder; a null new host leaves things as the disconnect left them.
            var host = e.NewHost;

            if (host is null)
            {
                return;
            }

            var mgr = CommonFeatures.MarkingDataManager;
            SubscribeCurrentFileChanged(mgr);
            SubscribeEndProcess(mgr);
            UpdateSelectedObject(mgr.GetCurrentFile());

            // IControlHostの場合は通知ステータスを要求
            if (host is IControlHost controlHost)
            {
                // ホストステータス更新通知
                SubscribeHostStatusRefreshed(controlHost);
            }
            else
            {
                CanEditObject = true;
            }
        }

        private void OnHostStatusRefreshed(object? sender, HostStatusRefreshedEventArgs e)
        {
            // The result replaces CanEditObject on every refresh, so editability can switch back
            // and forth while the host stays connected.
            CanEditObject = CommonFeatures.CanEditMarkerData(false);
        }

        private void OnDataManagerCurrentFileChanged(object? sender, FileChangedEventArgs e)
        {
            // A notice arriving with no host selected is ignored, keeping the selection the
            // disconnect cleared.
            var host = SelectedHostHolder.SelectedHost;

            if (host is null)
            {
                return;
            }

            var mgr = CommonFeatures.MarkingDataManager;
            UpdateSelectedObject(mgr.GetCurrentFile());
        }

        private void OnDataManagerEndProcess(object? sender, EndProcessEventArgs e)
        {
            // Routes the notice to the virtual hook so derived classes can react without touching
            // the subscription code.
            OnDataManagerEndProcessInternal(sender, e);
        }

        /// <summary>
        /// オーバーライド可能なデータ管理機能の一連の処理完了通知内部処理です。
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント引数</param>
        [SuppressMessage("Naming", "CA1716:識別子はパラメーター名である必要があります", MessageId = "e")]
        protected virtual void OnDataManagerEndProcessInternal(object? sender, EndProcessEventArgs e)
        {
            // The base hook does nothing; the discards only reference the parameters.
            _ = sender;
            _ = e;
        }

        private void Activate()
        {
            // Re-reads the current file each time the panel's tab becomes active; with no host the
            // previous selection stays.
            var host = SelectedHostHolder.SelectedHost;

            if (host is null)
            {
                return;
            }

            var mgr = CommonFeatures.MarkingDataManager;
            UpdateSelectedObject(mgr.GetCurrentFile());
        }

        private void Deactivate()
        {
            // Clears the selection when the tab goes inactive; Activate reloads it from the
            // current file.
            IsActivated = false;
            UpdateSelectedObject(null);
        }

        /// <summary>
        /// オーバーライド必須な選択中のマーカーデータ更新内部処理です。
        /// </summary>
        /// <param name="file">更新先のマーカーデータ</param>
        protected abstract void UpdateSelectedObject(MarkingFile? file);
    }
}
