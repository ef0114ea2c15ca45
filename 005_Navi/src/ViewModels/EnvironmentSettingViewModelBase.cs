/*
 * Base class for the environment-setting pages. RefreshContents records the setting being edited
 * in EditingTarget and then hands it to the derived InternalRefreshContents. The derived class
 * also implements UpdateLimitations, which checks the page's limitations. The base supplies
 * helpers for derived pages: an undoable commit message for one property value, a reference check
 * for forced redraws, and a system backup process wired to the root messenger.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 環境設定系のViewModelの基底クラス
    /// </summary>
    public abstract class EnvironmentSettingViewModelBase : ViewModelBase
    {
        #region Property

        /// <summary>
        /// Null until RefreshContents runs, and null again whenever RefreshContents is called with
        /// null; within this class only RefreshContents writes it.
        /// </summary>
        private EnvironmentSetting editingTarget = null;
        /// <summary>編集対象となっている環境設定を取得、設定します。</summary>
        protected EnvironmentSetting EditingTarget
        {
            get => this.editingTarget;
            private set => this.editingTarget = value;
        }

        #endregion

        #region Constructor

        /// <summary>
        ///     インスタンスを生成する。
        /// </summary>
        protected EnvironmentSettingViewModelBase()
            : base()
        {
        }

        #endregion

        #region Method

        /// <summary>画面表示の初期化時に行う制限のチェックを行う。</summary>
        abstract internal void UpdateLimitations();

        /// <summary>表示内容を更新する。</summary>
        /// <param name="env">更新対象の環境設定　※nullの場合は初期化</param>
        internal void RefreshContents(EnvironmentSetting env)
        {
            // The target is stored before the derived refresh runs, so InternalRefreshContents
            // already sees the new EditingTarget.
            this.EditingTarget = env;

            this.InternalRefreshContents(env);
        }

        /// <summary>派生先で表示内容を更新する。</summary>
        /// <param name="env">表示内容の更新対象の環境設定</param>
        abstract protected void InternalRefreshContents(EnvironmentSetting env);

        /// <summary>表示中の環境設定の、再起動の必要が発生する変更がないかをチェックする。</summary>
        /// <returns>再起動が必要な変更か</returns>
        virtual internal bool IsRebootRequired()
        {
            // By default no change requires a restart; a derived page can override this.
            return false;
        }

        /// <summary>強制的に再描画を行うか</summary>
        protected bool NeedsForceRefresh(object oldObj, object newObj)
        {
            // Uses reference comparison on object, so the result is true only when the same
            // non-null instance is passed twice. For example, env A followed by env A gives true,
            // null followed by null gives false, and A followed by a different instance B gives
            // false.
            return (oldObj != null) && (oldObj == newObj);
        }

        /// <summary>値更新のMessageのテンプレートを生成</summary>
        internal GenericInteractionMessage<CommitPropertyItemValueMessageArgs> CreateCommitPropertyValueMessage(object target, PropertyDescriptor descriptor, object newValue, bool isRefresh = false)
        {
            // The args always skip the converter and are always marked undoable; only the refresh
            // flag follows the caller.
            var commitMessageArgs = new CommitPropertyItemValueMessageArgs()
            {
                Target = target,
                UseConverter = false,
                IsEnableRefresh = isRefresh,
                IsUndoable = true,
            };
            // Exactly one descriptor and value pair is added.
            commitMessageArgs.NewValues.Add(Tuple.Create(descriptor, newValue));

            return new GenericInteractionMessage<CommitPropertyItemValueMessageArgs>(commitMessageArgs);
        }

        /// <summary>システムバックアッププロセスのインスタンスを作成する。</summary>
        internal SystemBackupProcess CreateSystemBackupProcess()
        {
            var proxy = new MessengerProxy(MessengerHelper.RootMessenger);
            // Each Register maps a process token to the messenger key whose handler shows the
            // matching dialog or indicator; both Confirm tokens go to the same message box key.
            proxy.Register(SystemBackupProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(SystemBackupProcessToken.Busy, "MK_ShowBusyIndicator2");
            proxy.Register(SystemBackupProcessToken.OpenFile, "MK_ShowOpenFileDialog");

            // インポート・エクスポート系の機能はWinFileDataProcessを使ってもよいが、
            // 環境設定のシステムバックアップ、外部オフセットデータインポートが調整系の特殊な機能のため、別途作成している
            proxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
            proxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");
            // The process is only built and wired here; running it is left to the caller.
            var process = new SystemBackupProcess(proxy);

            return process;
        }
        #endregion
    }
}
