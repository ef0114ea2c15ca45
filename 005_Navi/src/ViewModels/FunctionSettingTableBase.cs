/*
 * Base for view models that show one function setting as a table of row view models. Initialize
 * builds the rows through the subclass's CreateRows and then subscribes to the marking data
 * manager's EndProcess event. RefreshRows can be called again later to replace the whole row
 * collection. The view binds SettingRows and SelectedSetting, and ShowSelectedRowEditorCommand
 * passes the selected row to the subclass's ShowSelectedRowEditor. Subclasses react to data
 * changes by overriding OnMarkingDataManagerEndProcessInternal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 機能設定の多数項目を各項目が持つ設定をBase型で保持する対象の表の形式にした情報
    /// </summary>
    /// <typeparam name="TRow">表の行情報</typeparam>
    public abstract class FunctionSettingTableBase<TRow> : FunctionSettingInfoBase where TRow : FunctionSettingInfoBase
    {
        #region Fields

        /// <summary>
        /// 設定行
        /// </summary>
        private DispatcherCollectionEx<TRow> _settingRows;

        /// <summary>
        /// 選択中行
        /// </summary>
        private TRow _selectedRow;

        /// <summary>
        /// 選択した行の編集画面を表示
        /// </summary>
        private System.Windows.Input.ICommand _showSelectedRowEditorCommand;

        #endregion

        #region Methods

        /// <summary>
        /// 設定行作成
        /// </summary>
        /// <param name="setting">編集中加工情報</param>
        protected abstract IEnumerable<TRow> CreateRows(SettingBase setting);

        /// <summary>
        /// 選択した行の編集画面を表示
        /// </summary>
        /// <param name="row">行</param>
        protected abstract void ShowSelectedRowEditor(TRow row);

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected FunctionSettingTableBase()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// 各機能の設定を表で編集するViewに渡すListSource
        /// </summary>
        public DispatcherCollectionEx<TRow> SettingRows
        {
            get
            {
                return _settingRows;
            }
            private set
            {
                // SetPropertyValue also receives a callback that calls Abandon on the collection
                // held in _settingRows and then sets the field to null.
                SetPropertyValue(
                    value,
                    ref _settingRows,
                    () => _settingRows.Abandon(() => _settingRows = null));
            }
        }

        /// <summary>
        /// 各機能の設定を表で編集するViewの選択している行
        /// </summary>
        public TRow SelectedSetting
        {
            // The getter is private, so only this class reads the selection. Setting null selects
            // the first row instead, and the selection stays null only when there are no rows.
            private get
            {
                return _selectedRow;
            }
            set
            {
                _selectedRow = value ?? SettingRows?.ElementAtOrDefault(0);
            }
        }

        /// <summary>
        /// 選択した行の編集画面を表示するコマンド
        /// </summary>
        public System.Windows.Input.ICommand ShowSelectedRowEditorCommand
        {
            get
            {
                // The command can run only while a row is selected, and it passes that row to the
                // subclass.
                return CreateRelayCommand(
                    ref _showSelectedRowEditorCommand,
                    (p) => ShowSelectedRowEditor(SelectedSetting),
                    (p) => SelectedSetting != null);
            }
        }

        #endregion

        /// <inheritdoc/>
        internal override void Initialize(SettingBase setting, bool isCommon)
        {
            base.Initialize(setting, isCommon);

            // A null setting skips both steps, so SettingRows is not built and later data changes
            // are not followed.
            if (setting != null)
            {
                RefreshRows(setting);

                var mgr = CommonFeatures.MarkingDataManager;
                SubscribeEndProcessEvent(mgr);
            }
        }

        /// <summary>
        /// 行の内容をリフレッシュ
        /// </summary>
        /// <param name="setting">編集中加工情報</param>
        protected void RefreshRows(SettingBase setting)
        {
            // Each refresh builds a new collection and swaps it in whole instead of editing the
            // current one. Null rows from CreateRows are skipped, and if there are no rows the new
            // collection is left empty.
            var collection = new DispatcherCollectionEx<TRow>();

            var rows = CreateRows(setting);
            if (!rows.IsNullOrEmpty())
            {
                collection.Update(
                    target =>
                    {
                        target.AddRange(rows.Where(r => r != null));
                    });
            }

            SettingRows = collection;
        }

        private void SubscribeEndProcessEvent(MarkingDataManager mgr)
        {
            const string Key = "MarkingDataManager_EndProcess";

            // The listener stored under the same key is removed first, so a repeated Initialize
            // replaces the subscription instead of adding a second handler.
            RemoveTaggedDisposable(Key);
            var listener = EventListenerFactory.CreateEndProcessEventListener(
                mgr,
                OnMarkingDataManagerEndProcess);
            AddTaggedDisposable(Key, listener);
        }

        private void OnMarkingDataManagerEndProcess(object sender, EndProcessEventArgs e)
        {
            // Forwards to the overridable handler, whose base version does nothing.
            OnMarkingDataManagerEndProcessInternal(sender, e);
        }

        /// <summary>
        /// <see cref="MarkingDataManager.EndProcess"/>のイベントハンドル実行後処理
        /// </summary>
        /// <param name="sender">イベント発生元の<see cref="MarkingDataManager"/></param>
        /// <param name="e">イベント情報</param>
        protected virtual void OnMarkingDataManagerEndProcessInternal(object sender, EndProcessEventArgs e)
        {
        }
    }
}
