/*
 * Edits an external offset adjustment setting in a window. Initialize keeps the source and binds a
 * clone as TargetSetting, so edits touch only the clone until they are applied. Apply passes the
 * source-to-clone pair to CommonFeatures.UpdateMarkingData and then requests the close with Cancel
 * false. Cancel only requests the close, with Cancel true. Whether applying and editing are
 * possible both follow CanApply, which checks the current marking file, admin editing rights and
 * whether another edit is in progress.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using LmCore.MarkingData;
using Navi.Messaging;
using Navi.Utilities;
using Livet;

using LmCore.Utility;
using LmCore;
using LmCore.MarkingEdit;

namespace Navi.ViewModels
{
    /// <summary>
    ///  外部オフセット調整データの編集ViewModel
    /// </summary>
    public class ExternalOffsetDataEditorViewModel : ViewModelBase, IWindowCloseRequester
    {

        /// <summary>
        /// IWindowCloseRequesterのインスタンス化
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// PageNavigationで閉じたかを表示するフラグを提供します。
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        #region プロパティ

        /// <summary>
        /// 編集元の設定を格納する場所
        /// </summary>
        private OffsetAdjustSetting _sourceSetting;

        /// <summary>
        /// 編集対象を格納する場所
        /// </summary>
        private OffsetAdjustSetting _targetSetting;
        /// <summary>
        /// 編集対象を取得、更新するのに使用します。
        /// </summary>
        public OffsetAdjustSetting TargetSetting
        {
            get => this._targetSetting;
            private set => this.SetPropertyValue(value, ref this._targetSetting, "TargetSetting");
        }

        /// <summary>
        /// 適用コマンドを格納する場所
        /// </summary>
        private ICommand _applyCommand;
        /// <summary>
        /// 適用コマンドを取得、設定するのに使用します。
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                // Apply is offered only while CanApply holds, the same condition IsEditable
                // reports.
                return this.CreateRelayCommand(ref this._applyCommand, p =>
                {
                    this.Apply();
                }, p => this.CanApply());
            }
        }

        /// <summary>
        /// キャンセルコマンドを格納する場所
        /// </summary>
        private ICommand _cancelCommand;
        /// <summary>
        /// キャンセルコマンドを取得、設定するのに使用します。
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this._cancelCommand, p =>
                {
                    this.Cancel();
                });
            }
        }

        /// <summary>
        /// 編集可能かを取得、設定する。
        /// </summary>
        /// <returns>編集可能な状態か</returns>
        public bool IsEditable => this.CanApply();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExternalOffsetDataEditorViewModel()
        {

        }

        #endregion

        #region メソッド

        #region 初期化
        /// <summary>
        /// 初期化処理を上げる
        /// </summary>
        /// <param name="source">オフセット調整データ情報</param>
        internal void Initialize(OffsetAdjustSetting source)
        {
            // With a null source both settings stay null, so CanApply is false and the window can
            // only be cancelled.
            if (null == source)
            {
                return;
            }

            this._sourceSetting = source;
            // The view edits this clone; the source stays untouched until Apply hands both to
            // UpdateMarkingData.
            this.TargetSetting = source.CreateClone<OffsetAdjustSetting>();
        }

        #endregion

        #region　基本操作

        /// <summary>
        /// 適用コマンド実行可否を判定
        /// </summary>
        /// <returns>可能かどうか</returns>
        private bool CanApply()
        {
            // 今のレーザーの設定ファイルと外部オフセットデータファイルの情報をとる
            var markingFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

            // 条件
            return (markingFile != null) &&

                    // 管理モードの場合は常に不可
                    CommonFeatures.CanEditByAdmin &&

                    // 編集できること
                    (_sourceSetting != null) &&

                    // 編集可能なValueがあること
                    (TargetSetting != null) &&

                    //今、他に編集中のものがないか
                    (MarkingDataCondition.GetInstance().IsEditing == false);
        }

        /// <summary>
        /// 編集対象のマーキングデータを変更します。
        /// </summary>
        private void Apply()
        {
            // CanApply is evaluated again at execution, so a call made after its conditions
            // changed does nothing.
            if (!this.CanApply())
            {
                return;
            }

            // The dictionary maps the original to its edited clone and holds exactly this one
            // pair.
            Dictionary<MarkingDataBase, MarkingDataBase> targetInfo = new Dictionary<MarkingDataBase, MarkingDataBase>
            {
                {this._sourceSetting, this.TargetSetting}
            };

            // The close request follows the update, so it is not raised if UpdateMarkingData
            // throws.
            CommonFeatures.UpdateMarkingData(
                targets: targetInfo);

            // 今の画面を終了。
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// 編集をキャンセルする。再描画して終了だけ行う
        /// </summary>
        private void Cancel()
        {
            // The clone is never passed to UpdateMarkingData on this path.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        #endregion
        #region イベント発行

        /// <summary>
        /// ウィンドウ閉じる要求を送信します。
        /// </summary>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            // Without a subscriber the close request has no effect.
            if (this.WindowCloseRequest != null)
            {
                this.WindowCloseRequest(sender, e);
            }
        }
        #endregion
        #endregion
    }
}
