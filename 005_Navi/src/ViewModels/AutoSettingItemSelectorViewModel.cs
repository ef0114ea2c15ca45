/*
 * Offers an automatic correction of a GS1 DataBar object's element width and applies it on
 * request. Initialize stores the source object and seeds TargetSetting with a
 * GS1DataBarAutoSetting holding the source's current ElementWidth. It also prebuilds the detail
 * and completion messages from the source's type and composite flag. ApplyCommand, guarded by
 * CanApply, writes the setting's ElementWidth back through AutoSettingHelper, runs UpdatedAction,
 * shows the completion message and asks the window to close. ShowDetailCommand shows the detail
 * message, and CancelCommand only asks the window to close.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using LProperties = LmData.Properties.Resources;

namespace Navi.ViewModels {
    /// <summary>
    /// 自動設定の機種ごと選択ウィンドウ用ViewModelクラスです。
    /// </summary>
    public class AutoSettingItemSelectorViewModel : ViewModelBase, IWindowCloseRequester {
        #region フィールド

        /// <summary>コード密度調整を提案が選択された時に実行するコマンド。</summary>
        private ICommand _showDetailCommand;
        /// <summary>提案が選択された時に実行するコマンド。</summary>
        private ICommand _applyCommand;
        /// <summary>キャンセルが選択された時に実行するコマンド。</summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// _sourceObject stays null until Initialize gets a non-null source, and a null value keeps
        /// CanApply false.
        /// </summary>
        private AutoSetting _targetSetting;
        private GS1DataBarObject _sourceObject;

        #endregion

        #region 定数と変数

        /// <summary>
        /// Both messages start empty and ShowMessage skips empty text, so before Initialize neither
        /// command shows anything.
        /// </summary>
        private string _detailMessage = string.Empty;
        private string _completedMessage = string.Empty;

        #endregion

        #region プロパティ

        /// <summary>ページ遷移で画面を閉じるする場合に、終了をキャンセルするかどうか判断します。</summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>
        /// 提案が選択された時に実行するコマンドを取得します。
        /// </summary>
        public ICommand ApplyCommand {
            get {
                return this.CreateRelayCommand(
                    ref this._applyCommand,
                    (p) => this.Apply(),
                    (p) => this.CanApply()
                );
            }
        }
        /// <summary>
        /// コード密度調整を提案が選択された時に実行するコマンドを取得します。
        /// </summary>
        public ICommand ShowDetailCommand {
            get {
                // Shows the detail message built in Initialize; no can-execute predicate is given.
                return this.CreateRelayCommand(
                    ref this._showDetailCommand,
                    (p) => this.ShowMessage(this._detailMessage)
                );
            }
        }
        public ICommand CancelCommand {
            get {
                return this.CreateRelayCommand(
                    ref this._cancelCommand,
                    (p) => this.Cancel()
                );
            }
        }

        public AutoSetting TargetSetting {
            get {
                return this._targetSetting;
            }
            private set {
                this.SetPropertyValue(value, ref _targetSetting);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// The caller sets this, and Apply invokes it right after the width is written back; null
        /// is allowed.
        /// </summary>
        internal System.Action UpdatedAction { private get; set; }

        /// <summary>ウィンドウの初期化を行います。</summary>
        internal void Initialize(GS1DataBarObject source) {
            // A null source leaves every field unchanged, so on a fresh instance CanApply stays
            // false.
            if (source == null) {
                return;
            }

            this._sourceObject = source;

            // The proposal starts at the source's current element width, and Apply writes whatever
            // ElementWidth holds at that time.
            this.TargetSetting = new GS1DataBarAutoSetting(source.ElementWidth);

            { // メッセージの設定
                var helper = AutoSettingHelper.GetInstance();
                var type = source.Type;
                var composite = source.IsComposite;

                this._detailMessage = helper.BuildDetailMessage(type, composite);
                this._completedMessage = helper.BuildCompletedMessage(type, composite);
            }
        }

        /// <summary>補正の提案が選択された時に実行できるかを返します。</summary>
        /// <returns>true / 実行可能。、false / 実行不可能。</returns>
        private bool CanApply() {
            // Apply needs a source object and a setting, and is refused while MarkingDataCondition
            // reports an edit in progress.
            return (this._sourceObject != null) && (this.TargetSetting != null)
                && !LmCore.MarkingEdit.MarkingDataCondition.GetInstance().IsEditing;
        }

        /// <summary>提案が選択された時に実行さます。</summary>
        private void Apply() {
            if (!this.CanApply()) {
                return;
            }

            // Only a GS1DataBarAutoSetting is written back. For any other AutoSetting the update
            // and UpdatedAction are skipped, but the completion message and the close request
            // still happen.
            if (this.TargetSetting is GS1DataBarAutoSetting gs) {
                var updater = AutoSettingHelper.GetInstance();
                updater.Update(this._sourceObject, gs.ElementWidth);

                this.UpdatedAction?.Invoke();
            }

            this.ShowMessage(this._completedMessage); // コード密度調整の場合は、補正したことを通知するメッセージを表示します。
            // Cancel is false here, while the Cancel method passes true.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void ShowMessage(string msg) {
            // Empty or null text shows no dialog; otherwise an OK-only information box is raised
            // under MK_ShowMessage.
            if (!string.IsNullOrEmpty(msg)) {
                var caption = LProperties.Information;
                var icon = MessageBoxImage.None;
                var button = MessageBoxButton.OK;
                var result = MessageBoxResult.OK;

                var message = new ConfirmationMessage2(msg, caption, icon, button, result);
                MessengerHelper.Raise("MK_ShowMessage", message);
            }
        }

        /// <summary>
        /// ウィンドウを閉じます。
        /// </summary>
        private void Cancel() {
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }
        /// <summary>
        /// 親ウィンドウに対し、CloseCommandで指定されたコマンドを実行するイベントを発行します。
        /// </summary>
        /// <param name="sender">イベントを実行するウィンドウ。</param>
        /// <param name="e">イベントのパラメータ。</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e) {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        #endregion
        #region IWindowCloseRequester メンバー

        /// <summary>
        /// ウィンドウ終了要求時に発生するイベントです。
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        #endregion
    }

    /// <summary>
    /// 自動補正の情報をラップするクラスです。
    /// </summary>
    public abstract class AutoSetting {
        /// <summary>
        /// Base with no members; the protected constructor means only derived types can be created.
        /// </summary>
        protected AutoSetting() {}
    }

    public class GS1DataBarAutoSetting : AutoSetting {
        /// <summary>
        /// Stores the width as given, which Initialize takes from the source object.
        /// </summary>
        public GS1DataBarAutoSetting(int elementWidth) {
            this.ElementWidth = elementWidth;
        }

        #region プロパティ

        private int elementWidth;

        /// <summary>
        /// GS1DataBarオブジェクトのモジュール幅です。
        /// </summary>
        [FixedPoint(3)]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_GS1DataBarObjectElementWidthName")]
        [LocalizedDescription("RES_GS1DataBarObjectElementWidthDescription")]
        [LocalizedCategoryName("BarcodeSettingCat")]
        [ShiftableRange("BarcodeElementWidthMin", "BarcodeElementWidthMax")]
        public int ElementWidth {
            get {
                return this.elementWidth;
            }
            set {
                this.elementWidth = value;
            }
        }

        #endregion
    }
}
