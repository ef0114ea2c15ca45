/*
 * Drives the environment-settings page: it reads the selected host's environment setting through
 * the marking data manager, builds child setting view models from it, tracks whether the user has
 * edited anything, and writes the edited setting back to the marker. CreateChildren is the central
 * refresh path. It runs on page initialization, host connect and disconnect, mode changes, host
 * status refreshes, after saves and after several tool dialogs, and it replaces Contents, the
 * editing target and the edit-tracking subscriptions together. Edits are detected through tagged
 * event subscriptions on the editing target and the access-authority child, which set IsChanged.
 * SaveToMarker validates and applies the setting under a busy indicator, reports failures and
 * clears IsChanged. Tool commands open dialogs by raising interaction messages carrying a child
 * view model, and many pass CreateChildren as a callback so the page can reload host data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet;
using Livet.Messaging;
using Navi.Commands;
using Navi.Commands.MarkerOperation;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 環境設定ページコンテンツのプレゼンテーション ロジックを表すビュー モデル。
    /// </summary>
    public class EnvironmentSettingPageViewModel
        : PageCompositeContentViewModel
        , ISupportContentActivation
    {
        /// <summary>
        /// アクティブになった
        /// </summary>
        private ICommand _activateCommand;
        /// <summary>
        /// 有効
        /// </summary>
        private bool _isActivated;

        /// <summary>
        /// 編集対象
        /// </summary>
        private EnvironmentSetting _editingTarget;

        /// <summary>
        /// 認証ファイル
        /// </summary>
        private AuthFile _editingAuthFile;

        /// <summary>
        /// マーカに保存
        /// </summary>
        private ICommand _saveToMarkerCommand;

        /// <summary>
        /// 編集可能フラグ
        /// </summary>
        private bool _canEdit;

        /// <summary>
        /// 子コンテンツを更新済
        /// </summary>
        private bool _isChildContentsRefreshed;

        /// <summary>
        /// 最後に取得したエラー情報格納バッファ
        /// </summary>
        private IList<EnvironmentSettingFailedMessage> _lastReadErrorContents;

        /// <summary>
        /// 変更フラグ
        /// </summary>
        private bool _isChanged;

        /// <summary>
        /// FAYB単体校正ツール 利用可
        /// </summary>
        private bool _allowFaybUnitCalib;

        /// <summary>
        /// 補正パラメータ 利用可
        /// </summary>
        private bool _allowCoordinateCorrection;

        /// <summary>
        /// 位置補正 利用可
        /// </summary>
        private bool _allowPositionCorrection;

        /// <summary>
        /// SystemLog情報出力 利用可
        /// </summary>
        private bool _allowExportServiceInfo;

        /// <summary>
        /// オートフォーカスキャリブ機能 利用可
        /// </summary>
        private bool _allowAutoFocusCalibrator;

        /// <summary>
        /// システムパラメータのリセット 利用可
        /// </summary>
        private bool _allowResetSystemParameter;

        /// <summary>
        /// システムパラメータのフル値表示 利用可
        /// </summary>
        private bool _allowFullSystemParameterValues;

        /// <summary>
        /// システム情報ビューワ表示
        /// </summary>
        private ICommand _showSystemInfoViewerCommand;

        /// <summary>
        /// FAYB単体校正ツール 表示
        /// </summary>
        private ICommand _showFaybUnitCalibratorCommand;

        /// <summary>
        /// 補正測定設定 表示
        /// </summary>
        private ICommand _showCoordinateCorrectionEditorCommand;

        /// <summary>
        /// ALSettingfile表示
        /// </summary>
        private ICommand _showAlSettingFileViewCommand;

        /// <summary>
        /// オートフォーカスキャリブレータ表示
        /// </summary>
        private ICommand _showAutoFocusCalibratorCommand;

        /// <summary>
        /// パラメータ表示リセット
        /// </summary>
        private ICommand _resetSystemParameterCommand;

        /// <summary>
        /// While true, OnEditingTargetPropertyChanged returns before setting IsChanged, so property
        /// changes raised during the coordinate correction editor do not mark the page as edited;
        /// ShowCoordinateCorrectionEditor sets it around the dialog.
        /// </summary>
        public bool supressSysdataChange = false;

        /// <summary>
        /// マーキングファイル選択コマンド
        /// </summary>
        private ICommand _showMarkFileSelectorCommand;

        /// <summary>
        /// 定点照射制御 表示
        /// </summary>
        private ICommand _showPointIrradiationControlCommand;

        /// <summary>
        /// Export service information
        /// </summary>
        private ICommand _exportServiceInfoCommand;

        /// <summary>
        /// テストマーキング 表示
        /// </summary>
        private ICommand _showTestMarkingViewerCommand;

        /// <summary>
        /// 位置合わせマーキング 表示
        /// </summary>
        private ICommand _showGuideViewerCommand;

        /// <summary>
        /// カメラ校正処理 表示
        /// </summary>
        private ICommand _showFinderCameraCalibrationViewCommand;

        /// <summary>
        /// マーキング位置補正ビューワ 表示
        /// </summary>
        private ICommand _showFinderMarkingAreaMappingCorrectionViewCommand;
        /// <summary>
        /// 完成品補正ビューワ 表示
        /// </summary>
        private ICommand _showFinderMarkingAreaMappingCorrectionViewForFinalCheckingCommand;

        /// <summary>
        /// ミラー角度元3D校正 表示
        /// </summary>
        private ICommand _showLightAdjustmentViewCommand;

        /// <summary>
        /// 変位センサ校正処理 表示
        /// </summary>
        private ICommand _showDisplacementSensorCalibrationViewCommand;
        /// <summary>
        /// マーキング条件校正処理コマンド 表示
        /// </summary>
        private ICommand _showMarkingEnergyCalibrationViewCommand;

        #region プロパティ

        /// <summary>
        /// アクティブになったコマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                // Executing it only queues Activate's error report on the UI dispatcher; no
                // can-execute predicate is given.
                return this.CreateRelayCommand(ref _activateCommand,
                                               _ => Activate());
            }
        }

        /// <summary>
        /// Command for writing the edited setting to the marker; CanSaveToMarker disables it while
        /// the host is offline or CommonFeatures.CanSave(false, false) is false, and SaveToMarker
        /// repeats the same test before doing anything.
        /// </summary>
        public ICommand SaveToMarkerCommand
        {
            get
            {
                return CreateRelayCommand(
                    ref _saveToMarkerCommand,
                    _ => SaveToMarker(),
                    _ => CanSaveToMarker());
            }
        }

        /// <summary>
        /// システム情報ビューワコマンドを取得します。
        /// </summary>
        public ICommand ShowSystemInfoViewerCommand
        {
            get
            {
                // Enabled only after CreateChildren has stored an editing target whose
                // SystemInfoSetting is present.
                return this.CreateRelayCommand(ref _showSystemInfoViewerCommand,
                                               _ => ShowSystemInfoViewer(),
                                               _ => CanShowSystemInfoViewer());
            }
        }

        /// <summary>
        /// FAYB単体校正ツールコマンドを取得します。
        /// </summary>
        public ICommand ShowFaybUnitCalibratorCommand
        {
            get
            {
                // Enabled only with an editing target, CommonFeatures.CanSave(true, false) and the
                // AllowFaybUnitCalib flag computed in CreateChildren.
                return this.CreateRelayCommand(ref _showFaybUnitCalibratorCommand,
                                               _ => ShowFaybUnitCalibrator(),
                                               _ => CanShowFaybUnitCalibrator());
            }
        }

        /// <summary>
        /// 補正測定設定コマンドを取得します。
        /// </summary>
        public ICommand ShowCoordinateCorrectionEditorCommand
        {
            get
            {
                return this.CreateRelayCommand(ref _showCoordinateCorrectionEditorCommand,
                                               _ => ShowCoordinateCorrectionEditor(),
                                               _ => CanShowCoordinateCorrectionEditor());
            }
        }
        /// <summary>
        /// Requires a loaded editing target, CommonFeatures.CanSave(true, false) and
        /// AllowCoordinateCorrection, which CreateChildren derives from altc_config_enable and
        /// ShowSystemInfoViewer may set again after a password entry.
        /// </summary>
        private bool CanShowCoordinateCorrectionEditor()
        {
            return  this._editingTarget != null
                    && CommonFeatures.CanSave(true, false)
                    && AllowCoordinateCorrection;
        }

        /// <summary>
        /// 補正測定設定画面 表示
        /// </summary>
        private void ShowCoordinateCorrectionEditor()
        {
            // Repeats the can-execute test so a direct call without an editing target returns
            // before _editingTarget is dereferenced.
            if (!CanShowCoordinateCorrectionEditor())
            {
                return;
            }
            // When Contents is non-null, Single needs exactly one SystemOffsetSettingViewModel
            // child; a null Contents yields null and the method returns below.
            var sysC = Contents?.OfType<SystemOffsetSettingViewModel>().Single();

            // The axis transform confirmation must return exactly true; false or null aborts
            // without opening the editor.
            if (sysC == null || sysC.ConfirmAxisTransformType("高精度位置補正設定") != true)
            {
                return;
            }

            // Set before the dialog so that changes raised on the editing target while the editor
            // is open are not counted as user edits.
            supressSysdataChange = true;
            // The editor receives the editing target's own SystemReserveSetting object, unlike
            // ShowSystemInfoViewer, which hands its viewer CreateClone results.
            using (var viewModel = new CoordinateCorrectionViewModel(this._editingTarget.SystemReserveSetting))
            {
                var message = new GenericInteractionMessage<object>(viewModel);
                // The view model is disposed when the using block ends, after RaiseMessage
                // returns.
                this.RaiseMessage("MK_ShowCoordinateCorrectionEditor", message);
            }

            // Cleared after the dialog so later edits on the page set IsChanged again.
            supressSysdataChange = false;

        }

        /// <summary>
        /// ALSettingfile表示コマンドを取得します。
        /// </summary>
        public ICommand ShowAlSettingFileViewCommand
        {
            get
            {
                // No can-execute predicate; ShowAlSettingFileView gates itself on the axis
                // transform confirmation.
                return this.CreateRelayCommand(ref _showAlSettingFileViewCommand,
                                               _ => ShowAlSettingFileView());
            }
        }

        /// <summary>
        /// オートフォーカスキャリブレータコマンドを取得します。
        /// </summary>
        public ICommand ShowAutoFocusCalibratorCommand
        {
            // Created without a can-execute predicate, so the button stays enabled whatever the
            // Allow flags say.
            get { return this.CreateRelayCommand(ref _showAutoFocusCalibratorCommand, _ => ShowAutoFocusCalibrator()); }
        }

        /// <summary>
        /// システムパラメータのリセットコマンドを取得します。
        /// </summary>
        public ICommand ResetSystemParameterCommand
        {
            get
            {
                // Typed relay command whose parameter is the SystemParameterInfo bound from the
                // view; a null parameter or a non-controllable host disables it through
                // CanResetSystemParameter.
                return this.CreateRelayCommand(
                    ref _resetSystemParameterCommand,
                    (SystemParameterInfo p) => ResetSystemParameter(p),
                    p => CanResetSystemParameter(p));
            }
        }

        /// <summary>
        /// 編集可能かを取得します
        /// </summary>
        public bool CanEdit
        {
            // True when a host is selected and, for an online host, only when
            // CommonFeatures.CanEditMarkerData(false) allows it; OnHostDisconnected forces it to
            // false.
            get { return this._canEdit; }
            private set { this.SetPropertyValue(value, ref this._canEdit, nameof(this.CanEdit)); }
        }

        /// <summary>
        /// アクティブ取得・設定
        /// </summary>
        public bool IsActivated
        {
            get { return this._isActivated; }
            // Stored directly without raising a property change notification, unlike the other
            // properties here.
            set { this._isActivated = value; }
        }

        /// <summary>
        /// 変更フラグ
        /// </summary>
        public bool IsChanged
        {
            // Set to true by the edit-tracking handlers and reset to false only at the end of a
            // completed SaveToMarker; SaveOnBeforeLeaving reads it to decide whether to ask about
            // saving.
            get { return this._isChanged; }
            private set { this.SetPropertyValue(value, ref this._isChanged, nameof(this.IsChanged)); }
        }

        /// <summary>
        /// FAYB単体校正ツール 利用可
        /// </summary>
        public bool AllowFaybUnitCalib
        {
            get { return this._allowFaybUnitCalib; }
            // Assigned in CreateChildren from the FLK_FAYB_CALIB function limit and read by
            // CanShowFaybUnitCalibrator.
            private set { this.SetPropertyValue(value, ref this._allowFaybUnitCalib, nameof(this.AllowFaybUnitCalib)); }
        }

        /// <summary>
        /// 補正パラメータ 利用可
        /// </summary>
        public bool AllowCoordinateCorrection
        {
            get { return this._allowCoordinateCorrection; }
            // Assigned in CreateChildren as altc_config_enable != 0, and reassigned from the
            // FLK_COORDINATE_CORRECTION limit after the system info viewer reports a coordinate
            // correction password.
            private set { this.SetPropertyValue(value, ref this._allowCoordinateCorrection, nameof(this.AllowCoordinateCorrection)); }
        }

        /// <summary>
        /// 位置補正 利用可
        /// </summary>
        public bool AllowPositionCorrection
        {
            get { return this._allowPositionCorrection; }
            // Assigned in CreateChildren from the FLK_POSITIONCORRECTION function limit.
            private set { this.SetPropertyValue(value, ref this._allowPositionCorrection, nameof(this.AllowPositionCorrection)); }
        }

        /// <summary>
        /// SystemInfo情報テキスト出力 利用可
        /// </summary>
        public bool AllowExportServiceInfo
        {
            get { return this._allowExportServiceInfo; }
            // Assigned in CreateChildren from the FLK_EXPORT_SERVICE_INFO function limit; the
            // export command itself checks service or development mode instead.
            private set { this.SetPropertyValue(value, ref this._allowExportServiceInfo, nameof(this.AllowExportServiceInfo)); }
        }

        /// <summary>
        /// オートフォーカスキャリブレーション 利用可
        /// </summary>
        public bool AllowAutoFocusCalibrator
        {
            get { return this._allowAutoFocusCalibrator; }
            private set { this.SetPropertyValue(value, ref this._allowAutoFocusCalibrator, nameof(this.AllowAutoFocusCalibrator)); }
        }

        /// <summary>
        /// システムパラメータのリセット 利用可
        /// </summary>
        public bool AllowResetSystemParameter
        {
            get { return this._allowResetSystemParameter; }
            // True only when the host passed to CreateChildren is an IControlHost;
            // CanResetSystemParameter requires it.
            private set { this.SetPropertyValue(value, ref this._allowResetSystemParameter, nameof(this.AllowResetSystemParameter)); }
        }

        /// <summary>
        /// システムパラメータのフル値表示 利用可
        /// </summary>
        public bool AllowFullSystemParameterValues
        {
            get { return this._allowFullSystemParameterValues; }
            // Requires both an IControlHost host and development mode reported by the reserved
            // password provider.
            private set { this.SetPropertyValue(value, ref this._allowFullSystemParameterValues, nameof(this.AllowFullSystemParameterValues)); }
        }
        #endregion

        /// <summary>
        /// セッションの開始時に呼び出されます。
        /// </summary>
        protected override void BeginPageSession()
        {
            var markingDataManager = CommonFeatures.MarkingDataManager;

            // Clears IsUpdateHostStatusRelatedData on the shared marking data manager when the
            // page session starts; nothing in this class sets it back.
            markingDataManager.IsUpdateHostStatusRelatedData = false;
        }

        /// <summary>
        /// ページを離れる前に、必要に応じて編集データのオン メモリ保存を行います。
        /// </summary>
        /// <param name="canCancel">キャンセル可能かどうか</param>
        /// <returns>キャンセルされたかどうか</returns>
        protected override bool SaveOnBeforeLeaving(bool canCancel)
        {
            // キャンセル不可な場合は 即離脱
            if (!canCancel)
            {
                // The return value means "cancelled"; when leaving cannot be stopped, no prompt is
                // shown and false lets the page go.
                return false;
            }

            // 入力制限チェック中なら 即離脱 不可
            if (!CanSaveToMarker())
            {
                // When saving is impossible (offline host or CanSave false), leaving goes ahead
                // without a prompt.
                return false;
            }

            // Starts as No so that with no changes or an offline host the method returns false and
            // navigation continues.
            MessageBoxResult dialogResult = MessageBoxResult.No;
            // 変更があるなら、確認ダイアログ
            if (this.IsChanged &&
                 SelectedHostHolder.IsOnline)
            {
                var messengerProxy = new MessengerProxy(MessengerHelper.RootMessenger);
                // A proxy on the root messenger routes the SaveProcess confirm token to the
                // MK_ShowMessage dialog.
                messengerProxy.Register(SaveProcessToken.Confirm, "MK_ShowMessage");

                var execute = new SaveProcess(messengerProxy);
                // The dialog answer decides the outcome: Yes saves below, No leaves without
                // saving, Cancel keeps the user on the page.
                dialogResult = execute.ConfirmCore(true, nameof(Resources.RES_CofirmSystemSettingSave));
                if (MessageBoxResult.Yes == dialogResult)
                {
                    // Saving happens synchronously here, before the page is left.
                    SaveToMarker();

                    // SaveToMarker clears IsChanged only when it reaches its end; if one of its
                    // guards or the validation stopped it, IsChanged is still true and the answer
                    // is turned into Cancel so the user stays with the unsaved edits.
                    if (this.IsChanged)
                    {
                        dialogResult = MessageBoxResult.Cancel;
                    }
                }
            }

            // Only Cancel blocks leaving; e.g. Yes followed by a completed save, or No, both
            // return false.
            return dialogResult == MessageBoxResult.Cancel;
        }

        /// <summary>
        /// ビューモデルのコンテキストを初期化します。
        /// </summary>
        /// <param name="isDefaultPage">メニューから遷移するかどうか</param>
        protected override void InitializeContexts(bool isDefaultPage)
        {
            // SelectedHost may be null when no host is selected; then no children are built and
            // CanEdit stays false.
            var destinationHost = SelectedHostHolder.SelectedHost;

            if (destinationHost != null)
            {
                // Read failures are kept for Activate to report later; the refreshed flag stops
                // OnHostConnected and OnHostStatusRefreshed from rebuilding the page a second
                // time.
                this._lastReadErrorContents = this.CreateChildren(destinationHost);
                this._isChildContentsRefreshed = true;
            }
            var canEdit = false;
            if (destinationHost != null)
            {
                // An offline host is editable outright; an online one only if
                // CommonFeatures.CanEditMarkerData(false) allows it.
                canEdit = true;
                if (SelectedHostHolder.IsOnline)
                {
                    canEdit = CommonFeatures.CanEditMarkerData(false);
                }
            }
            this.CanEdit = canEdit;

            // モード変化時
            this.SubscribeModeChanged();

            // ホストとの接続切断時
            this.SubscribeHostDisconnected(this.OnHostDisconnected);
            // ホストとの接続時
            this.SubscribeHostConnected(this.OnHostConnected);

            // Control-host listeners and the mark file selector command are attached only for a
            // controllable host; OnHostConnected attaches them later when such a host connects.
            var controlHost = SelectedHostHolder.SelectedControlHost;
            if (controlHost != null)
            {
                // ホスト状態更新時
                this.SubscribeHostStatusRefreshed(controlHost);
                // マーキングファイル選択コマンド
                SetNewShowMarkFileSelectorCommand(controlHost);

                // Marker name changes from the host are forwarded to the operation setting child.
                this.SubscribeMarkerNameChanged(controlHost);
            }
        }

        private void Activate()
        {
            // BeginInvoke queues the work asynchronously, so the error notification appears after
            // the activation call has returned.
            DispatcherHelper.UIDispatcher.BeginInvoke((Action)(() =>
            {
                // 取得に失敗した情報があれば表示する
                if (this._lastReadErrorContents != null)
                {
                    // The buffer is cleared after notifying, so the read failures are shown once;
                    // only InitializeContexts fills it again.
                    string msgHeader = Resources.RES_ReadEnvSettingFialedMessageHeader;
                    EnvironmentSettingFailedMessageNotifier.GetInstance().NotifyMessage(this._lastReadErrorContents, msgHeader);
                    this._lastReadErrorContents = null;
                }
            }));
        }

        /// <summary>
        /// 子コンテンツを作ります。
        /// </summary>
        /// <param name="host">ホスト情報</param>
        /// <returns>取得にNGだった情報</returns>
        private IList<EnvironmentSettingFailedMessage> CreateChildren(IDestinationHost host)
        {
            // 環境設定情報を取得する
            IList<EnvironmentSettingFailedMessage> errorInfo = null;
            // Both stay null when no host is given, which makes RefreshChildren clear the page.
            EnvironmentSetting editTarget = null;
            AuthFile editingAuthFile = null;
            if (host != null)
            {
                var markingDataManager = CommonFeatures.MarkingDataManager;
                // The setting is first refreshed from the host, returning the items that failed to
                // read, and the editing setting is created afterwards from the refreshed data.
                errorInfo = markingDataManager.RefreshEnvironmentSetting();
                editTarget = markingDataManager.CreateEditingEnvironmentSetting();
                // editTarget may be null, so its AuthFile is read null-safely.
                editingAuthFile = editTarget?.AuthFile;
            }

            // 再構築する。
            this.RefreshChildren(editTarget, editingAuthFile);

            // 現在表示中データ（子ビューモデルに紐づいてる）
            var contents = this.Contents;
            // Contents is null or empty when RefreshChildren received no setting or the builder
            // produced no children; the else branch then tears the page state down.
            if (!contents.IsNullOrEmpty())
            {
                // The fields change together with the children, so every command works on the same
                // editTarget the children were built from.
                this._editingTarget = editTarget;
                this._editingAuthFile = editingAuthFile;

                if (editTarget != null)
                {
                    // 子ビューモデルのデータ同期
                    this.RefreshChildContentsCore(contents, editTarget);

                    // A missing provider or a provider not in development mode both count as
                    // false.
                    bool isDevelopmentMode = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>()?.IsDevelopmentMode == true;
                    this.AllowFaybUnitCalib = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_FAYB_CALIB);
                    // Any nonzero altc_config_enable value, e.g. 1 or 2, enables coordinate
                    // correction; 0 disables it.
                    this.AllowCoordinateCorrection = editTarget.SystemReserveSetting.altc_config_enable != 0;
                    this.AllowPositionCorrection = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_POSITIONCORRECTION);
                    this.AllowExportServiceInfo = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_EXPORT_SERVICE_INFO);
                    this.AllowAutoFocusCalibrator = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.OutputAltcTimgInspection);
                    // Reset and full-value display need a controllable host; a plain destination
                    // host disables both.
                    this.AllowResetSystemParameter = host is IControlHost;
                    this.AllowFullSystemParameterValues = host is IControlHost && isDevelopmentMode;

                    // 編集対象データ 修正 プロパティ-監視
                    this.SubscribeEditTargetPropertyChanged(editTarget);

                    // アクセス権限設定修正 プロパティ-監視
                    var accessAuthViewModel = contents.OfType<AccessAuthoritySettingViewModel>().SingleOrDefault();
                    // SingleOrDefault tolerates a page without an access authority child: null
                    // removes the previous subscriptions and adds none.
                    this.SubscribeAccessAuthoritySettingPropertyChanged(accessAuthViewModel);
                    this.SubscribeAccessAuthoritySettingInnerPropertyChanged(accessAuthViewModel);
                }
            }
            else
            {
                // 編集対象 更新
                this.SubscribeAccessAuthoritySettingPropertyChanged(null);
                // Removing the subscriptions detaches the handlers from the old access authority
                // view model and old setting before those references are dropped.
                this.SubscribeAccessAuthoritySettingInnerPropertyChanged(null);
                this.SubscribeEditTargetPropertyChanged(null);
                // Clearing the editing target disables the commands whose can-execute tests need
                // one.
                this._editingTarget = null;
                this._editingAuthFile = null;
                // Selection is cleared along with the collection so the view holds no reference to
                // a removed child.
                this.SelectedContent = null;
                // 消さないと他で 前提が変わったのに残ってる
                this.Contents = null;
            }
            // Null when no host was given; otherwise the read failures reported by
            // RefreshEnvironmentSetting.
            return errorInfo;
        }

        /// <summary>
        /// Rebuilds the child view models through EnvironmentSettingPageBuilder, handing it the
        /// current Contents and SelectedContent so it can decide which existing child stays
        /// selected.
        /// </summary>
        private void RefreshChildren(EnvironmentSetting env, AuthFile authFile)
        {
            // A null setting empties the page and leaves nothing selected.
            if (env == null)
            {
                this.SelectedContent = null;
                this.Contents = null;
                return;
            }
            var service = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
            // The builder receives the reserved password provider and the setting's
            // SystemReserveSetting together with the context below.
            var builder = new EnvironmentSettingPageBuilder(service, env.SystemReserveSetting);
            var builderContext = this.CreateEnvironmentSettingPageBuilderContext(authFile);

            ViewModelBase selectedContent;
            // The builder returns the new children and, through the out parameter, the content to
            // select.
            var viewModels = builder.Create(
                builderContext, this.Contents, this.SelectedContent, out selectedContent);

            var contents = new DispatcherCollectionEx<ViewModelBase>();
            // A new collection is filled in one Update call and then swapped in as a whole, rather
            // than editing the existing collection in place.
            contents.Update(t => t.AddRange(viewModels), true);

            // Contents is assigned before SelectedContent so the new selection belongs to the
            // collection already published.
            this.Contents = contents;
            this.SelectedContent = selectedContent;
        }

        /// <summary>
        /// 環境設定画面構築用コンテキストを作成します。
        /// </summary>
        /// <param name="authFile">認証ファイル情報</param>
        /// <returns>ビルダ―が参照したいコンテンツ群を含めてコンテキスト作成して格納値を返す</returns>
        private EnvironmentSettingPageBuilderContext CreateEnvironmentSettingPageBuilderContext(AuthFile authFile)
        {
            Action postSystemRestoreAction = () =>
            {
                // Invoke runs synchronously on the UI dispatcher, so the code running the restore
                // waits until the page has been rebuilt from the host.
                DispatcherHelper.UIDispatcher.Invoke((Action)(() =>
                {
                    // システム情報と補正情報は、システム復元の過程でリスタートが発生して上書きが発生する。
                    // そのため、その後の不整合を回避する為に、一緒に情報を再取得する。
                    this.CreateChildren(SelectedHostHolder.SelectedHost);
                }));
            };

            // The context bundles the auth file, the restore callback and the command objects that
            // the builder hands to the children.
            var context = new EnvironmentSettingPageBuilderContext()
            {
                EditingAuthFile = authFile,
                PostSystemRestoreAction = postSystemRestoreAction,
                TestMarkingCommand = this.CreateShowTestMarkingViewerCommand(),
                GuideViewCommand = this.CreateShowGuideViewerCommand(),
                CameraCalibCommand = this.CreateShowFinderCameraCalibrationViewCommand(),
                AreaMappingCommand = this.CreateFinderMarkingAreaMappingCorrectionViewCommand(),
                AreaMappingForFinalCheckingCommand = this.CreateFinderMarkingAreaMappingCorrectionViewForFinalCheckingCommand(),
                LightAdjustCommand = this.CreateLightAdjustmentViewCommand(),
                DisplacementCalibCommand = this.CreateDisplacementSensorCalibrationViewCommand(),
                EnergyCalibCommand = this.CreateMarkingEnergyCalibrationViewCommand(),
                CalibratePowerMonitorCommand = this.CreateCalibratePowerMonitorCommand()
            };
            return context;
        }

        /// <summary>
        /// 環境設定コンテンツリストを更新します。
        /// </summary>
        private void RefreshChildContentsCore(IEnumerable<ViewModelBase> viewModels, EnvironmentSetting env)
        {
            // Only children derived from EnvironmentSettingViewModelBase are synchronized; other
            // view models in Contents are skipped.
            var envContents = viewModels.OfType<EnvironmentSettingViewModelBase>();

            foreach (var content in envContents)
            {
                // Limitations are updated before each child loads its values from env.
                content.UpdateLimitations();
                content.RefreshContents(env);
            }
        }

        /// <summary>
        /// ホストに保存可能かを判定します。
        /// </summary>
        /// <returns>状態</returns>
        private bool CanSaveToMarker()
        {
            // Both conditions are needed: an online host and CommonFeatures.CanSave(false, false);
            // the save command, the leave prompt and SaveToMarker all use this test.
            return SelectedHostHolder.IsOnline &&
                CommonFeatures.CanSave(false, false);
        }

        /// <summary>
        /// マーカーに保存します。
        /// </summary>
        private void SaveToMarker()
        {
            // Repeats the can-execute test because SaveOnBeforeLeaving calls this method directly.
            if (!CanSaveToMarker())
            {
                return;
            }

            var controlHost = SelectedHostHolder.SelectedControlHost;
            // Applying requires a controllable host; otherwise the method returns with IsChanged
            // still true.
            if (controlHost == null)
            {
                return;
            }

            var contents = this.Contents;
            if (contents == null)
            {
                return;
            }
            // The host validates the setting and auth file first; on failure an error box is shown
            // and nothing is sent.
            if (!this.ShowErrorIfUnableToApply(controlHost, this._editingTarget, this._editingAuthFile))
            {
                return;
            }

            // 再起動が必要な項目がなければ再起動メッセージを表示しない
            bool rebootRequired = false;
            // Evaluated before applying, because the post-save reload replaces Contents; the loop
            // stops at the first child that needs a reboot.
            foreach (var content in contents.OfType<EnvironmentSettingViewModelBase>())
            {
                if (content.IsRebootRequired())
                {
                    rebootRequired = true;
                    break;
                }
            }

            // Collects reload errors from the post-save action and apply errors into one list that
            // is reported once.
            var counterError = new List<EnvironmentSettingFailedMessage>();

            Action postSaveAction = () =>
            {
                // Invoke marshals the reload onto the UI thread and blocks the async operation
                // until it is done.
                DispatcherHelper.UIDispatcher.Invoke((Action)(() =>
                {
                    // Reloads from the host so the page shows what the marker now holds; this also
                    // replaces _editingTarget and the edit subscriptions.
                    var contentErrors = this.CreateChildren(SelectedHostHolder.SelectedHost);
                    if (contentErrors != null)
                    {
                        counterError.AddRange(contentErrors);
                    }
                }));
            };

            // LongOperationExecuter runs the async apply while the MK_ShowBusyIndicator2 message
            // is answered, and the value the lambda returns is assigned here.
            IList<EnvironmentSettingFailedMessage> result =
                LongOperationExecuter.Execute(
                    async () =>
                    {
                        var manager = CommonFeatures.MarkingDataManager;
                        var contentsErro
                            = await manager.ApplyEnvironmentSettingAsync(_editingTarget);
                        var errorInfo = contentsErro;

                        // The reload runs after the apply, so its errors enter counterError before
                        // the apply errors added below.
                        postSaveAction?.Invoke();
                        return errorInfo;
                },
                    m => MessengerHelper.GetResponse("MK_ShowBusyIndicator2", m));

            // Resulting order in the list: reload read errors first, then write errors from the
            // apply.
            counterError.AddRange(result);

            // 失敗情報を表示する
            string msgHeader = Resources.RES_WriteEnvSettingFialedMessageHeader;
            // Reported under the write-failure header, even when the list holds only reload
            // errors.
            EnvironmentSettingFailedMessageNotifier.GetInstance().NotifyMessage(counterError, msgHeader);

            // The reboot prompt comes after the failure report.
            if (rebootRequired)
            {
                // 再起動が必要な項目の書き込みに成功した場合、再起動を促すメッセージを表示
                this.ShowRebootMessage();
            }
            // ここに来るまでに変更分を編集データに渡した経由で反映した。
            // なのでこの形式で保存完了は 未変更状態にしても問題はない
            this.IsChanged = false;
        }

        /// <summary>
        /// 修正や入力・登録状態に問題がないか確かめ、
        /// 問題がある場合はメッセージを表示し、問題がなければ未表示とします。
        /// </summary>
        /// <param name="controlHost">ホスト</param>
        /// <param name="setting">環境設定</param>
        /// <param name="authFile">認証ファイル情報</param>
        /// <returns>設定やログオンに問題なし:true 設定やログオンに問題あり:false</returns>
        private bool ShowErrorIfUnableToApply(IControlHost controlHost, EnvironmentSetting setting, AuthFile authFile)
        {
            string errorMsg;
            // CanApplyEnvironmentSetting fills errorMsg when it refuses; that text becomes the
            // body of an OK-only error box.
            if (!controlHost.CanApplyEnvironmentSetting(
                    setting,
                    authFile, out errorMsg))
            {
                string headText = errorMsg;
                string captionText = Resources.RES_Error;
                var image = MessageBoxImage.Hand;
                var button = MessageBoxButton.OK;
                var defaultResult = MessageBoxResult.OK;
                var message = new ConfirmationMessage2(
                    headText,
                    captionText,
                    image,
                    button, defaultResult);
                // Raised through MessengerHelper rather than this view model's RaiseMessage.
                MessengerHelper.Raise("MK_ShowMessage", message);

                // false tells SaveToMarker to stop before applying anything.
                return false;
            }

            return true;
        }


        /// <summary>
        /// 再起動を促すメッセージを表示します。
        /// </summary>
        private void ShowRebootMessage()
        {
            string headText = Resources.RES_RebootMessage;
            // The reboot prompt has an empty caption; its icon is looked up by the key passed to
            // MessageIconHelper.
            string captionText = string.Empty;

            var image = MessageIconHelper.GetMessgeIcon("RebootMessage");
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;
            var message = new ConfirmationMessage2(
                headText,
                captionText,
                image,
                button, defaultResult);
            MessengerHelper.Raise("MK_ShowMessage", message);
        }

        /// <summary>
        /// システム情報ビューワが表示可能な状態かを取得します。
        /// </summary>
        /// <returns>ビューワが表示可能な状態かどうか</returns>
        private bool CanShowSystemInfoViewer()
        {
            // Both the editing target and its system info must exist, since the viewer is built
            // from a clone of SystemInfoSetting.
            return this._editingTarget != null &&
                this._editingTarget.SystemInfoSetting != null;
        }

        /// <summary>
        /// システム情報ビューワを表示します。
        /// </summary>
        private void ShowSystemInfoViewer()
        {
            if (!CanShowSystemInfoViewer())
            {
                return;
            }

            // The viewer receives the objects returned by CreateClone for SystemInfoSetting and
            // SystemReserveSetting, not the editing target's own instances.
            SystemInfo systemInfo = this._editingTarget.SystemInfoSetting.CreateClone<SystemInfo>();

            using (var viewModel = new SystemInfoViewModel(systemInfo, FunctionLimitChecker.Current, true))
            {
                SystemReserveSetting reserveSetting = this._editingTarget.SystemReserveSetting.CreateClone<SystemReserveSetting>();
                viewModel.Initialize(reserveSetting);
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowSystemInfoViewer", message);

                // If a coordinate correction password was entered in the viewer, the flag is
                // recomputed from the FLK_COORDINATE_CORRECTION limit, which can enable the
                // correction editor command without a page reload.
                if (viewModel.CoordinateCorrectionPasswordProvided)
                {
                    this.AllowCoordinateCorrection
                        = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_COORDINATE_CORRECTION);
                }
            }
        }

        /// <summary>
        /// FAYB単体校正ツールが表示可能な状態かを取得します。
        /// </summary>
        /// <returns>ツールが表示可能な状態かどうか</returns>
        private bool CanShowFaybUnitCalibrator()
        {
            // Same shape as the coordinate correction check, but gated by AllowFaybUnitCalib.
            return this._editingTarget != null
&& CommonFeatures.CanSave(true, false)
                   && this.AllowFaybUnitCalib;
        }

        /// <summary>
        /// FAYB単体校正ツールを表示します
        /// </summary>
        private void ShowFaybUnitCalibrator()
        {
            if (!CanShowFaybUnitCalibrator())
            {
                return;
            }

            // Single expects exactly one SystemOffsetSettingViewModel child when Contents is
            // non-null.
            var sysC = Contents?.OfType<SystemOffsetSettingViewModel>().Single();
            if (sysC == null)
            {
                return;
            }

            // The axis transform confirmation must return exactly true to continue.
            if (sysC.ConfirmAxisTransformType(
                    Resources.RES_FaybUnitCalib) != true)
            {
                return;
            }

            // The reload callback lets the calibrator rebuild this page from the selected host.
            using (var viewModel = new FaybUnitCalibratorViewModel(() => this.CreateChildren(SelectedHostHolder.SelectedHost)))
            {
                // Initialized with the editing target object itself.
                viewModel.Initialize(this._editingTarget);
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowFaybUnitCalibrator", message);
            }
        }

        /// <summary>
        /// ALSettingfile表示
        /// </summary>
        private void ShowAlSettingFileView()
        {

            // No can-execute check exists for this view; the only gate is the axis transform
            // confirmation, which needs a SystemOffsetSettingViewModel child.
            var sysC = Contents?.OfType<SystemOffsetSettingViewModel>().Single();

            if (sysC == null || sysC.ConfirmAxisTransformType(Resources.AlSet) != true)
            {
                return;
            }

            using (var viewModel = new AltpFileManagementViewModel())
            {
                // Initialized with a null argument before the dialog is raised.
                viewModel.InitializeContexts(null);

                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowAlSettingFileView", message);
            }
        }

        /// <summary>
        /// オートフォーカスキャリブレータの表示
        /// </summary>
        private void ShowAutoFocusCalibrator()
        {
            using (var viewModel = new AutoFocusCalibratorViewModel(() => this.CreateChildren(SelectedHostHolder.SelectedHost)))
            {
                var service = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
                // Machine parameters come from the shared editing context service, not from
                // _editingTarget.
                var parameters = service.GetCurrentMachineParameters();

                viewModel.Initialize(parameters);
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowAutoFocusCalibrator", message);
            }
        }

        /// <summary>
        /// システムパラメータのリセットが実行可能な状態かを取得します。
        /// </summary>
        /// <param name="info">システムパラメータ情報</param>
        /// <returns>コマンドが実行可能な状態かどうか</returns>
        private bool CanResetSystemParameter(SystemParameterInfo info)
        {
            // Requires a parameter and a controllable host, via AllowResetSystemParameter.
            return info != null && this.AllowResetSystemParameter;
        }

        /// <summary>
        /// システムパラメータをリセットします。
        /// </summary>
        /// <param name="info">システムパラメータ情報</param>
        private void ResetSystemParameter(SystemParameterInfo info)
        {
            // Repeats the check so a direct call with a null parameter returns early.
            if (!CanResetSystemParameter(info))
            {
                return;
            }

            // 初期値を書き込む
            SelectedHostHolder.SelectedControlHost?.EraseConfig(info.RawAddress);
            // 機器の情報で編集データを更新する

            var errors = this.CreateChildren(SelectedHostHolder.SelectedHost);
            // Errors are shown only when the reload reports at least one; null or an empty list
            // count as 0, and 0 > 0 is false.
            if ((errors?.Count ?? 0) > 0)
            {
                // 失敗情報を表示する
                string msgHeader = Resources.RES_WriteEnvSettingFialedMessageHeader;
                EnvironmentSettingFailedMessageNotifier.GetInstance().NotifyMessage(errors, msgHeader);
            }
        }

        /// <summary>
        /// モードの変化を監視するようにします。
        /// </summary>
        private void SubscribeModeChanged()
        {
            // Each subscription lives under a tag; the entry under the same tag is removed first,
            // so repeated InitializeContexts calls keep one mode listener.
            string tag = "ModeChanged";
            this.RemoveTaggedDisposable(tag);
            var disposable =
                EventListenerFactory.CreateCredentialManagerModeChangedEventListener(this.OnCredentialManagerModeChanged);
            this.AddTaggedDisposable(tag, disposable);
        }

        /// <summary>
        /// 編集対象のプロパティ変更を監視するようにします。
        /// </summary>
        /// <param name="env">環境設定情報。</param>
        private void SubscribeEditTargetPropertyChanged(EnvironmentSetting env)
        {
            // A null env removes the listener and adds none, which CreateChildren uses when the
            // page is emptied.
            string tag = "EditTargetPropertyChanged";
            this.RemoveTaggedDisposable(tag);
            if (env != null)
            {
                var disposable = EventListenerFactory.CreatePropertyChangedEventListener(
                    env, this.OnEditingTargetPropertyChanged, false);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// ホスト状態更新を監視するようにします。
        /// </summary>
        /// <param name="ctrlHost">制御可能ホストインスタンス。</param>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            // A null host removes the listener without adding one, as OnHostDisconnected does.
            string tag = "HostStatusRefreshed";
            this.RemoveTaggedDisposable(tag);
            if (ctrlHost != null)
            {
                var disposable =
                    EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, this.OnHostStatusRefreshed);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// MarkerNameChangedを監視するようにします。
        /// </summary>
        /// <param name="ctrlHost">制御可能ホストインスタンス。</param>
        private void SubscribeMarkerNameChanged(IControlHost ctrlHost)
        {
            // Same tag-replace pattern as the status listener; null only removes.
            string tag = "MarkerNameChanged";
            this.RemoveTaggedDisposable(tag);
            if (ctrlHost != null)
            {
                var disposable =
                    EventListenerFactory.CreateInnerMarkerNameChangedEventListener(ctrlHost, this.OnLaserMarkerInnerMarkerNameChanged);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// アクセス権限プロパティ変更を監視するようにします。
        /// </summary>
        /// <param name="accessAuth">アクセス権限インスタンス。</param>
        private void SubscribeAccessAuthoritySettingPropertyChanged(AccessAuthoritySettingViewModel accessAuth)
        {
            // Watches properties of the access authority view model itself; its inner collections
            // are watched separately.
            string tag = "AccessAuthoritySettingPropertyChanged";
            this.RemoveTaggedDisposable(tag);
            if (accessAuth != null)
            {
                var disposable =
                    EventListenerFactory.CreatePropertyChangedEventListener(
                        accessAuth, this.OnAccessAuthoritySettingPropertyChanged, true);
                this.AddTaggedDisposable(tag, disposable);
            }
        }

        /// <summary>
        /// アクセス権限の内々プロパティ変更を監視するようにします。
        /// </summary>
        /// <param name="accessAuth">アクセス権限インスタンス。</param>
        private void SubscribeAccessAuthoritySettingInnerPropertyChanged(AccessAuthoritySettingViewModel accessAuth)
        {
            // Both inner tags are cleared first so that a null or replaced view model leaves no
            // listeners on earlier collections.
            string tagPropPriv = "AccessAuthorityPropertyPrivilegesChanged";
            this.RemoveTaggedDisposable(tagPropPriv);
            string tagOpPriv = "AccessAuthorityOperationPrivilegesChanged";
            this.RemoveTaggedDisposable(tagOpPriv);

            if (accessAuth == null)
            {
                return;
            }
            // When BasicPropertyPrivileges is null there is no property privilege list, and only
            // the operation privileges are watched.
            var propPriv = accessAuth.BasicPropertyPrivileges?.PropertyPrivileges;
            if (propPriv != null)
            {
                var disposable =
                    EventListenerFactory.CreateItemPropertyChangedEventListener(
                        propPriv, this.OnAccessAuthoritySettingInnerPropertyChanged);
                this.AddTaggedDisposable(tagPropPriv, disposable);
            }

            var opPriv = accessAuth.OperationPrivileges;
            if (opPriv != null)
            {
                var disposable =
                    EventListenerFactory.CreateItemPropertyChangedEventListener(
                        opPriv, this.OnAccessAuthoritySettingInnerPropertyChanged);
                this.AddTaggedDisposable(tagOpPriv, disposable);
            }
        }

        /// <summary>
        /// モードの変化時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnCredentialManagerModeChanged(object sender, EventArgs e)
        {
            // Any mode change rebuilds the page from the selected host; the returned read errors
            // are discarded.
            this.CreateChildren(SelectedHostHolder.SelectedHost);
        }

        /// <summary>
        /// ホストとの接続が切断した時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnHostDisconnected(object sender, EventArgs e)
        {
            // Detaches the control-host listeners and removes the mark file selector command.
            this.SubscribeMarkerNameChanged(null);
            this.SubscribeHostStatusRefreshed(null);
            SetNewShowMarkFileSelectorCommand(null);

            // The page is cleared only if it had been built, and the flag is reset so the next
            // connect or status refresh rebuilds it.
            if (this._isChildContentsRefreshed)
            {
                this.CreateChildren(null);
                this._isChildContentsRefreshed = false;
            }
            this.CanEdit = false;
        }

        /// <summary>
        /// ホストとの接続が確率した時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnHostConnected(object sender, HostConnectedEventArgs e)
        {
            var host = e.NewHost;
            var canEdit = false;
            // Only a non-controllable host makes the page editable and builds children here; for
            // an IControlHost, CanEdit stays false until OnHostStatusRefreshed builds the page and
            // recomputes it.
            if (host != null && !(host is IControlHost))
            {
                canEdit = true;
                if (!this._isChildContentsRefreshed)
                {
                    this.CreateChildren(host);
                    this._isChildContentsRefreshed = true;
                }
            }
            this.CanEdit = canEdit;

            // Control-host listeners and the selector command are attached the same way as in
            // InitializeContexts.
            var ctrlHost = host as IControlHost;
            if (ctrlHost != null)
            {
                // ホスト状態更新時
                this.SubscribeHostStatusRefreshed(ctrlHost);
                // マーキングファイル選択コマンド
                SetNewShowMarkFileSelectorCommand(ctrlHost);

                this.SubscribeMarkerNameChanged(ctrlHost);
            }
        }

        /// <summary>
        /// ホスト状態更新時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // Leaving remote control resets the flag so the check below rebuilds the page in this
            // same call, e.g. RemoteControl to LocalControl reloads while LocalControl to
            // LocalControl does not.
            if (e.OldStatus.RemoteStatus == RemoteStatus.RemoteControl &&
                e.NewStatus.RemoteStatus == RemoteStatus.LocalControl)
            {
                // リモートモードが終わった時
                this._isChildContentsRefreshed = false;
            }

            // Also covers the first status after a controllable host connects, when no children
            // have been built yet.
            if (!this._isChildContentsRefreshed)
            {
                this.CreateChildren(SelectedHostHolder.SelectedHost);
                this._isChildContentsRefreshed = true;
            }

            // CanEdit is recomputed on every status refresh.
            this.CanEdit = CommonFeatures.CanEditMarkerData(false);

            // When Contents is non-null, Single expects exactly one OperationSettingViewModel
            // child.
            var operationSetting = this.Contents?.OfType<OperationSettingViewModel>().Single();
            if (operationSetting != null)
            {
                // The operation setting child takes its clock display from the new host status.
                operationSetting.SetInternalClock(e.NewStatus);
            }
        }

        /// <summary>
        /// レーザマーカーのマーカ名 変更時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnLaserMarkerInnerMarkerNameChanged(object sender, InnerMarkerNameChangedEventArgs e)
        {
            var operationSettingViewModel = this.Contents?.OfType<OperationSettingViewModel>().Single();
            // A null marker name is shown as an empty string.
            operationSettingViewModel?.SetMarkerName(e.NewValue ?? string.Empty);
        }

        /// <summary>
        /// 編集対象のプロパティ変更時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnEditingTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 除外項目の変更は無視する
            if (sender is AxisTransformSetting ||
                sender is PowerCorrectionParameterSetting ||
                sender is TimeZoneSetting)
            {
                // Changes raised by these setting types never mark the page as changed.
                return;
            }

            // 共用する特殊項目は無効化して判断する
            if (sender is SystemReserveSetting)
            {
                // The listed reserve setting properties are excluded; any other
                // SystemReserveSetting property counts as an edit.
                switch (e.PropertyName)
                {
                    case "machine_user_offset_x":
                    case "machine_user_offset_y":
                    case "area_user_correction_rect":
                    case "area_user_correction_dai":
                    case "area_user_correction_yumi":
                    case "area_user_correction_ito":
                    case "work_dist_correction_user_offset":
                        return;
                }
            }
            // Sys_データで上書きするから
            if (this.supressSysdataChange)
            {
                // Checked after the exclusions, so while the correction editor is open no change
                // reaches IsChanged.
                return;
            }

            // Every other change marks the page as edited.
            this.IsChanged = true;
        }

        /// <summary>
        /// アクセス権限プロパティ変更時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnAccessAuthoritySettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes raised by the access authority view model itself count as edits.
            if (sender is AccessAuthoritySettingViewModel)
            {
                this.IsChanged = true;

                var accessAuthViewModel = this.Contents?.OfType<AccessAuthoritySettingViewModel>().SingleOrDefault();
                // Re-attaches the inner listeners to whatever privilege collections the view model
                // currently exposes.
                this.SubscribeAccessAuthoritySettingInnerPropertyChanged(accessAuthViewModel);
            }
        }

        /// <summary>
        /// アクセス権限の内々プロパティ変更時に呼び出されます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void OnAccessAuthoritySettingInnerPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            // Any item property change in either privilege collection marks the page as edited.
            this.IsChanged = true;
        }

        #region マーキングファイル選択コマンド

        /// <summary>
        /// マーキングファイル選択コマンドを取得します。
        /// </summary>
        public ICommand ShowMarkFileSelectorCommand
        {
            // Unlike the other commands, this one is assigned per control host by
            // SetNewShowMarkFileSelectorCommand and is null while no control host is attached.
            get { return this._showMarkFileSelectorCommand; }
            private set { this.SetPropertyValue(value, ref this._showMarkFileSelectorCommand, nameof(this.ShowMarkFileSelectorCommand)); }
        }
        #endregion

        #region 定点照射制御

        /// <summary>
        /// 定点照射制御を開始するコマンドを取得します。
        /// </summary>
        public ICommand ShowPointIrradiationControlCommand
        {
            // Enabled only when the marking data manager allows the PointIrradiate operation.
            get { return this.CreateRelayCommand(ref this._showPointIrradiationControlCommand, p => this.ShowPointIrradiationControlDialog(), p => this.CanShowPointIrradiationControlDialog()); }
        }

        /// <summary>
        /// サービス情報出力コマンドを取得します
        /// </summary>
        public ICommand ExportServiceInfoCommand
        {
            // Enabled in service or development mode.
            get { return this.CreateRelayCommand(ref this._exportServiceInfoCommand, p => this.ExportServiceInfo(), p => this.CanExportServiceInfo()); }
        }

        /// <summary>
        /// 結線確認（IOチェック）開始コマンド
        /// </summary>
        public ICommand StartIOCheckTestCommand => MarkerOperationCommands.GetInstance().GetCommand<StartIOCheckTestCommand>();

        /// <summary>
        /// 結線確認（IOチェック）終了コマンド
        /// </summary>
        public ICommand StopIOCheckTestCommand => MarkerOperationCommands.GetInstance().GetCommand<StopIOCheckTestCommand>();

        /// <summary>
        /// テストマーキングビューワ表示コマンドを生成します。
        /// </summary>
        /// <returns>
        /// テストマーキングビューワ表示コマンド。</returns>
        public ICommand CreateShowTestMarkingViewerCommand()
        {
            // Public factory used by CreateEnvironmentSettingPageBuilderContext; the command is
            // always executable.
            return this.CreateRelayCommand(ref this._showTestMarkingViewerCommand, p => this.ShowTestMarkingViewer(), p => this.CanShowTestMarkingViewer());
        }

        /// <summary>
        /// 位置合わせマーキングビューワ表示コマンドを生成します。
        /// </summary>
        /// <returns>位置合わせマーキング表示コマンド。</returns>
        public ICommand CreateShowGuideViewerCommand()
        {
            // Public factory passed to the builder context; the command is always executable.
            return this.CreateRelayCommand(ref this._showGuideViewerCommand, p => this.ShowGuideViewer(), p => this.CanShowGuideViewer());
        }

        /// <summary>
        /// カメラ校正画面 表示コマンドを生成します。
        /// </summary>
        /// <returns>カメラ校正画面 表示コマンド。</returns>
        private ICommand CreateShowFinderCameraCalibrationViewCommand()
        {
            // Enabled unless the control host reports that marking is in progress.
            return this.CreateRelayCommand(ref this._showFinderCameraCalibrationViewCommand, p => this.ShowFinderCameraCalibrationViewCommand(), p => this.CanShowFinderCameraCalibrationView());
        }

        /// <summary>
        /// カメラ校正画面 表示可能か判定します。
        /// </summary>
        /// <returns>表示可能か。</returns>
        private bool CanShowFinderCameraCalibrationView()
        {
            // With no control host or no status, the state is Unknown and the view may open. Only
            // Marking blocks it.
            var markingStatus = SelectedHostHolder.SelectedControlHost?.Status?.MarkingStatus ?? MarkingStatus.Unknown;
            // MarkingStatus.Marking is the only state that disables the view.
            return MarkingStatus.Marking != markingStatus;
        }

        /// <summary>
        /// カメラ校正画面 表示します。
        /// </summary>
        private void ShowFinderCameraCalibrationViewCommand()
        {
            // The camera manager is connected before the dialog is raised, and the reload callback
            // lets the dialog rebuild this page.
            using (var viewModel = new FinderCameraCalibrationViewModel(() => this.CreateChildren(SelectedHostHolder.SelectedHost)))
            {
                viewModel.ConnectCameraManager();
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowFinderCameraCalibrationView", message);
            }
        }

        /// <summary>
        /// マーキング位置補正ビューワ 表示コマンドを生成します。
        /// </summary>
        /// <returns>マーキング位置補正ビューワ 表示コマンド。</returns>
        private ICommand CreateFinderMarkingAreaMappingCorrectionViewCommand()
        {
            // Blocked only while the control host reports marking.
            return this.CreateRelayCommand(ref this._showFinderMarkingAreaMappingCorrectionViewCommand, p => this.ShowFinderMarkingAreaMappingCorrectionViewCommand(), p => this.CanShowFinderMarkingAreaMappingCorrectionView());
        }

        /// <summary>
        /// マーキング位置補正ビューワ 表示可能か判定します。
        /// </summary>
        /// <returns>表示可能か。</returns>
        private bool CanShowFinderMarkingAreaMappingCorrectionView()
        {
            // Same rule as the camera calibration check: only Marking disables the view; no host
            // or no status counts as Unknown.
            var markingStatus = SelectedHostHolder.SelectedControlHost?.Status?.MarkingStatus ?? MarkingStatus.Unknown;
            return MarkingStatus.Marking != markingStatus;
        }

        /// <summary>
        /// マーキング位置補正ビューワ 表示します。
        /// </summary>
        private void ShowFinderMarkingAreaMappingCorrectionViewCommand()
        {
            // This variant passes the reload callback and true.
            using (var viewModel = new FinderMarkingAreaMappingCorrectionViewModel(() => this.CreateChildren(SelectedHostHolder.SelectedHost), true))
            {
                viewModel.ConnectCameraManager();
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowFinderMarkingAreaMappingCorrectionView", message);
            }
        }

        /// <summary>
        /// 完成品補正ビューワ 表示コマンドを生成します。
        /// </summary>
        /// <returns>完成品補正ビューワ 表示コマンド。</returns>
        private ICommand CreateFinderMarkingAreaMappingCorrectionViewForFinalCheckingCommand()
        {
            // Shares its can-execute test with the area mapping viewer.
            return this.CreateRelayCommand(ref this._showFinderMarkingAreaMappingCorrectionViewForFinalCheckingCommand, p => this.ShowFinderMarkingAreaMappingCorrectionViewForFinalCheckingCommand(), p => this.CanShowFinderMarkingAreaMappingCorrectionView());
        }

        /// <summary>
        /// 完成品補正ビューワ 表示します。
        /// </summary>
        private void ShowFinderMarkingAreaMappingCorrectionViewForFinalCheckingCommand()
        {
            // The final-checking variant passes no reload callback and false, and raises the same
            // message key as the area mapping viewer.
            using (var viewModel = new FinderMarkingAreaMappingCorrectionViewModel(null, false))
            {
                viewModel.ConnectCameraManager();
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowFinderMarkingAreaMappingCorrectionView", message);
            }
        }
        /// <summary>
        /// ミラー角度元3D校正 表示コマンドを生成します。
        /// </summary>
        /// <returns>ミラー角度元3D校正 表示コマンド。</returns>
        private ICommand CreateLightAdjustmentViewCommand()
        {
            // Always executable.
            return this.CreateRelayCommand(ref this._showLightAdjustmentViewCommand, p => this.ShowLightAdjustmentView(), p => this.CanShowLightAdjustmentView());
        }

        /// <summary>
        /// ミラー角度元3D校正 表示可能か判定します。
        /// </summary>
        /// <returns>表示可能か判定します。</returns>
        private bool CanShowLightAdjustmentView()
        {
            return true;
        }

        /// <summary>
        /// ミラー角度元3D校正 表示します。
        /// </summary>
        private void ShowLightAdjustmentView()
        {
            // The reload callback lets the adjustment dialog rebuild this page from the selected
            // host.
            using (var viewModel = new LightAdjustmentViewModel(() => this.CreateChildren(SelectedHostHolder.SelectedHost)))
            {
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowLightAdjustmentView", message);
            }
        }
        /// <summary>
        /// 変位センサ校正 表示コマンドを生成します。
        /// </summary>
        /// <returns>変位センサ校正 表示コマンド。</returns>
        private ICommand CreateDisplacementSensorCalibrationViewCommand()
        {
            // Always executable.
            return this.CreateRelayCommand(ref this._showDisplacementSensorCalibrationViewCommand, p => this.ShowDisplacementSensorCalibrationViewCommand(), p => this.CanShowDisplacementSensorCalibrationView());
        }

        /// <summary>
        /// 変位センサ校正 表示可能か判定します。
        /// </summary>
        /// <returns>表示可能か判定します。</returns>
        private bool CanShowDisplacementSensorCalibrationView()
        {
            return true;
        }

        /// <summary>
        /// 変位センサ校正 表示コマンド。
        /// </summary>
        private void ShowDisplacementSensorCalibrationViewCommand()
        {
            // The reload callback lets the calibration dialog rebuild this page.
            using (var viewModel = new InternalDisplacementSensorCalibrationViewModel(() => this.CreateChildren(SelectedHostHolder.SelectedHost)))
            {
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowDisplacementSensorCalibrationView", message);
            }
        }
        /// <summary>
        /// テストマーキングビューワが表示可能かを判定します。
        /// </summary>
        /// <returns>テストマーキングビューワが表示可能かどうか。</returns>
        private bool CanShowTestMarkingViewer()
        {
            // Always executable.
            return true;
        }

        /// <summary>
        /// テストマーキング ビューワを表示します。
        /// </summary>
        private void ShowTestMarkingViewer()
        {
            // This view model is not wrapped in a using block: it is disposed here only if
            // construction or setup throws, and then the exception is rethrown.
            MarkingQualityCheckerViewModel viewModel = null;
            try
            {
                viewModel = new MarkingQualityCheckerViewModel(false, true);
                // The flag is set before Initialize.
                viewModel.IsTestMarking = true;
                viewModel.Initialize();
            }
            catch
            {
                viewModel?.Dispose();
                throw;
            }

            // On success the view model is handed to the message and not disposed in this method.
            var message = new GenericInteractionMessage<object>(viewModel);
            this.RaiseMessage("MK_ShowMarkingQualityChecker", message);
        }

        /// <summary>
        /// 位置合わせマーキング ビューワが表示可能かを判定します。
        /// </summary>
        /// <returns>位置合わせマーキング ビューワが表示可能かどうか。</returns>
        private bool CanShowGuideViewer()
        {
            return true;
        }

        /// <summary>
        /// 位置合わせマーキング ビューワを表示します。
        /// </summary>
        private void ShowGuideViewer()
        {
            // Same dispose-on-failure pattern as ShowTestMarkingViewer.
            MarkingQualityCheckerViewModel viewModel = null;
            try
            {
                viewModel = new MarkingQualityCheckerViewModel(false, true);
                // With the MarkingQualityCheck limit the viewer opens in guide mode; without it,
                // it opens in test marking mode.
                if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.MarkingQualityCheck))
                {
                    viewModel.IsGuideView = true;
                }
                else
                {
                    viewModel.IsTestMarking = true;
                }
                // Initialize runs after the mode flag is chosen.
                viewModel.Initialize();
            }
            catch
            {
                viewModel?.Dispose();
                throw;
            }

            // Both viewers use the same message key and differ only in the mode flag set above.
            var message = new GenericInteractionMessage<object>(viewModel);
            this.RaiseMessage("MK_ShowMarkingQualityChecker", message);
        }

        /// <summary>
        /// マーキングファイル選択コマンドを新たに紐づける。
        /// </summary>
        /// <param name="ctrlHost">ホスト</param>
        private void SetNewShowMarkFileSelectorCommand(IControlHost ctrlHost)
        {
            // One fixed tag per page, so the entry registered below always belongs to the current
            // command.
            var newTag = $"{nameof(EnvironmentSettingPageViewModel)}_{nameof(ShowMarkFileSelectorCommand)}";
            // The entry stored under this tag holds the teardown for the earlier command and is
            // removed before a new command is created.
            this.RemoveTaggedDisposable(newTag);

            if (ctrlHost == null)
            {
                // Without a control host the page exposes no selector command.
                this.ShowMarkFileSelectorCommand = null;
                return;
            }

            // Executing the command opens the file selector; it is enabled only while the host is
            // online.
            var newCommand = MarkerOperationCommands.GetInstance().CreateCommand<ShowFileSelectorCommand>(
                p => this.ShowMarkFileSelector(),
                p => this.CanShowMarkFileSelector());

            // 既存の連携した状態を解除する。
            if (newCommand != null)
            {
                // The teardown nulls the property and abandons the command that was current at the
                // time it runs.
                this.AddTaggedDisposable(
                    newTag,
                    new AnonymousDisposable(() =>
                    {
                        var oldCommand = this.ShowMarkFileSelectorCommand;
                        this.ShowMarkFileSelectorCommand = null;
                        // １つ前の連携を解除してる。
                        (oldCommand as ShowFileSelectorCommand)?.Abandon();
                    }));
            }
            // Assigned even when CreateCommand returned null, which leaves the property null.
            this.ShowMarkFileSelectorCommand = newCommand;
        }

        /// <summary>
        /// マーキングファイル選択が実行可能な状態かを判定します。
        /// </summary>
        /// <returns>コマンドが実行可能な状態かどうか。</returns>
        private bool CanShowMarkFileSelector()
        {
            // Only an online host allows file selection.
            return SelectedHostHolder.IsOnline;
        }

        /// <summary>
        /// マーキングファイル選択画面を表示します。
        /// </summary>
        private void ShowMarkFileSelector()
        {
            // Repeats the online check in case the host went offline after the command was
            // enabled.
            if (!this.CanShowMarkFileSelector())
            {
                return;
            }

            using (var viewModel = new MarkFileSelectorViewModel(true))
            {
                // Initialized before the selection callback is attached.
                viewModel.Initialize(true);
                // When the user picks a file, the selection is applied through
                // CurrentFileSelectionProcess, whose confirmations are routed to MK_ShowMessage.
                viewModel.SelectFileAction = result =>
                {
                    var messengerProxy = new MessengerProxy(MessengerHelper.RootMessenger);
                    messengerProxy.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessage");

                    var execute = new CurrentFileSelectionProcess(messengerProxy);
                    execute.SelectFile(result.FileNo, result.FileInfo);
                };

                var message = new GenericInteractionMessage<object>(viewModel);
                // Raised through MessengerHelper rather than this view model's RaiseMessage.
                MessengerHelper.Raise("MK_ShowMarkFileSelector", message);
            }
        }


        /// <summary>
        /// 定点照射制定画面を表示します。
        /// </summary>
        private void ShowPointIrradiationControlDialog()
        {
            // The dialog's view model is disposed when RaiseMessage returns.
            using (var viewModel = new PointIrradationViewModel())
            {
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowPointIrradiationControlDialog", message);
            }
        }


        /// <summary>
        /// 定点照射制定画面を表示が可能であるか判定します。
        /// </summary>
        /// <returns>表示が可能であるかどうか。</returns>
        private bool CanShowPointIrradiationControlDialog()
        {
            var editMarkingDataManager = CommonFeatures.MarkingDataManager;

            // Enabled only while the marking data manager allows the PointIrradiate operation.
            return editMarkingDataManager.CanOperate(LmCore.MarkingData.ExecutableOperationId.PointIrradiate);
        }
        #endregion

        #region マーキング条件校正
        /// <summary>
        /// マーキング条件校正 表示コマンドを生成します。
        /// </summary>
        /// <returns>マーキング条件校正 表示コマンド。</returns>
        private ICommand CreateMarkingEnergyCalibrationViewCommand()
        {
            // Always executable.
            return this.CreateRelayCommand(ref this._showMarkingEnergyCalibrationViewCommand, p => this.ShowMarkingEnergyCalibrationViewCommand(), p => this.CanShowMarkingEnergyCalibrationView());
        }

        /// <summary>
        /// マーキング条件校正 表示可能か判定します。
        /// </summary>
        /// <returns>表示可能か判定します。</returns>
        private bool CanShowMarkingEnergyCalibrationView()
        {
            return true;
        }

        /// <summary>
        /// マーキング条件校正 表示コマンド
        /// </summary>
        private void ShowMarkingEnergyCalibrationViewCommand()
        {
            // The reload callback lets the calibration dialog rebuild this page.
            using (var viewModel = new MarkingEnergyCalibrationViewModel(() => this.CreateChildren(SelectedHostHolder.SelectedHost)))
            {
                var message = new GenericInteractionMessage<object>(viewModel);
                this.RaiseMessage("MK_ShowMarkingEnergyCalibrationView", message);
            }
        }
        #endregion

        /// <summary>
        /// パワーモニタ校正コマンドを作成します。
        /// </summary>
        /// <returns>パワーモニタ校正コマンド</returns>
        private CalibratePowerMonitorCommand CreateCalibratePowerMonitorCommand()
        {
            // The command's parameter supplies the control host, and CanExecute is always true;
            // the Operating handler decides whether a run may start.
            var newCommand = MarkerOperationCommands.GetInstance()
                .CreateCommand<CalibratePowerMonitorCommand>(
                    p => this.StartCalibration(p?.ControlHost),
                    p => true);

            // The tag keeps one Operating subscription; the previous one is removed before the new
            // command is hooked up.
            var tag = "StartTestMarkingCommand_Operating";
            this.RemoveTaggedDisposable(tag);
            if (newCommand != null)
            {
                this.AddTaggedDisposable(
                    tag,
                    newCommand.SubscribeOperating(this.OnCalibratePowerMonitorCommandOperating));
            }

            // May be null if CreateCommand returns none, in which case no Operating handler is
            // attached.
            return newCommand;
        }

        /// <summary>
        /// パワーメーター校正コマンド実行処理
        /// </summary>
        /// <param name="ctrlHost">実行対象ホスト</param>
        private void StartCalibration(IControlHost ctrlHost)
        {
            // Queued at ContextIdle so the dialogs open after pending UI work, and the command's
            // execute call returns first.
            DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
            {
                bool isCompleted = false;
                // The calibration date is captured before measuring so that completion can be
                // detected as a change in the date.
                var prevDate = ctrlHost?.GetLastCalibrationDate();
                // 測定中のダイアログを表示する
                using (var measuringViewModel = new PowerMeasuringViewModel())
                {
                    measuringViewModel.StartProcessing = (h) =>
                    {
                        // The measuring dialog invokes this with its host to start calibration.
                        h?.CalibratePowerMonitorForManufacture();
                    };

                    measuringViewModel.CompleteProcessing = (h) =>
                    {
                        var newDate = h?.GetLastCalibrationDate();
                        // Null dates count as 0 ticks: no date before and a date after gives 0
                        // versus nonzero, so the run counts as completed; two nulls or an
                        // unchanged date mean not completed.
                        if ((prevDate?.Ticks ?? 0) != (newDate?.Ticks ?? 0))
                        {
                            isCompleted = true;
                        }
                        // The page is rebuilt after measuring whether or not the date changed.
                        this.CreateChildren(SelectedHostHolder.SelectedHost);
                    };

                    measuringViewModel.CancelProcessing = (h) =>
                    {
                        // Cancelling the measuring dialog asks the host to cancel the power
                        // measurement.
                        h?.CancelMeasurePower();
                    };

                    var measuringMessage = new GenericInteractionMessage<object>(measuringViewModel);
                    this.RaiseMessage("MK_ShowPowerMeasurementViewer", measuringMessage);
                }

                // isCompleted is written by CompleteProcessing while the measuring dialog runs and
                // read only after it closes.
                if (isCompleted)
                {
                    // パワーモニタ校正のダイアログを表示する
                    using (var viewModel = new PowerMonitorCalibratorViewModel(null))
                    {
                        viewModel.Initialize();
                        // The calibrator dialog opens already moved to its completed step.
                        viewModel.MoveCompletedStep();

                        var message = new GenericInteractionMessage<object>(viewModel);
                        this.RaiseMessage("MK_ShowPowerMonitorCalibrator", message);
                    }
                }
            }));
        }

        /// <summary>
        /// パワーメーター校正コマンドの実行可能状態を評価します。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        private void OnCalibratePowerMonitorCommandOperating(
            object sender,
            MarkerOperationCommandOperatingEventArgs e)
        {
            // Starts as cancelled, so any sender other than a CalibratePowerMonitorCommand is
            // blocked.
            bool cancel = true;
            if (sender is CalibratePowerMonitorCommand)
            {
                var msgProxy = new MessengerProxy(MessengerHelper.RootMessenger);
                msgProxy.Register(
                    PowerMonitorCalibrationProcessToken.Confirm,
                    "MK_ShowMessage");

                var execute = new PowerMonitorCalibrationProcess(msgProxy);

                // PreStartCalibration checks the laser pump status and may show a confirmation
                // through MK_ShowMessage; the run starts only when it returns true.
                cancel = !execute.PreStartCalibration(e.HostStatus.LaserPumpStatus);
            }

            // Setting Cancel tells the command whether to stop before executing.
            e.Cancel = cancel;
        }

        /// <summary>
        /// サービス情報出力が実行可能な状態かを判定します。
        /// </summary>
        /// <returns>コマンドが実行可能な状態かどうか</returns>
        private bool CanExportServiceInfo()
        {
            var password = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
            bool isServiceMode = password?.IsServiceMode == true;
            bool isDevelopmentMode = password?.IsDevelopmentMode == true;

            // Either service mode or development mode suffices; a missing provider makes both
            // false and disables the command.
            return isServiceMode || isDevelopmentMode;
        }

        /// <summary>
        /// サービス情報をファイル出力します
        /// </summary>
        private void ExportServiceInfo()
        {
            var msgProxy = new MessengerProxy(MessengerHelper.RootMessenger);
            // Folder selection, busy indicator and confirmation tokens are routed to their dialogs
            // before the export starts.
            msgProxy.Register(ServiceInfoExportProcessToken.SelectDir, "MK_ShowFolderBrowserDialog");
            msgProxy.Register(ServiceInfoExportProcessToken.Busy, "MK_ShowBusyIndicator2");
            msgProxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");

            var execute = new ServiceInfoExportProcess(msgProxy);

            // The export process writes the collected service information as a TSV file.
            execute.ExportToTsvFile();
        }
    }
}
