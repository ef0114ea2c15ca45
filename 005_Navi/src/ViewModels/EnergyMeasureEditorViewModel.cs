/*
 * Runs an editor for the marking energy thresholds of the current marking file. Initialize builds
 * three editable copies from the file's LaserBaseSetting and the selected host:
 * ThresholdParameter, EnergyMeasureParameter and GuideViewCommandParameter. A test marking goes
 * through the shared StartTestMarkingCommand, whose Operating and Operated events are hooked here.
 * Host status refreshes then feed TestMarkingProcessingWaiter until it reports completion or
 * error. The measured MarkingEnergy enables the Max, Min and ratio buttons, which write clamped
 * values into ThresholdParameter. Each change to that setting reruns CheckError and
 * UpdateCanApply, and Apply pushes a cloned LaserBaseSetting back through
 * CommonFeatures.UpdateMarkingData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

using Livet;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;

using LmCore;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using static LmData.Properties.Constants;

using Navi.Commands;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// WindowCloseRequest is how the view model asks its host to close the window; it is raised on
    /// Close and after a failed test marking. Event subscriptions are held as tagged disposables,
    /// so registering under an existing tag first drops the previous one.
    /// </summary>
    public class EnergyMeasureEditorViewModel : ViewModelBase, IWindowCloseRequester, ISupportContentActivation
    {
        //--------------------------------------------------------------------------------
        // Constants

        public static readonly int ThresholdMin = Default.ThresholdMin;
        /// <summary>
        /// Together with ThresholdMin, these are the bounds that NormalizeThreshold clamps Max and
        /// Min values to; both are read from Default once, when the type is first used.
        /// </summary>
        public static readonly int ThresholdMax = Default.ThresholdMax;


        //--------------------------------------------------------------------------------
        // Private Properties

        private bool _isActivated = false;
        /// <summary>
        /// Written only by CheckError; while it is true, CanApply returns false whatever the edited
        /// values are.
        /// </summary>
        private bool _hasError = false;
        /// <summary>
        /// Set when a test marking completes and never cleared in this class; CanSet requires it
        /// together with a non-null MarkingEnergy.
        /// </summary>
        private bool _isMeasured = false;
        private bool _isEditableGuideViewCommandParameter = false;
        /// <summary>
        /// Cached result of CanApply that ApplyCommand's CanExecute reads; only UpdateCanApply
        /// refreshes it.
        /// </summary>
        private bool _canApply = false;
        private bool _fetchAtMarking = false;
        /// <summary>
        /// True when the current file's auto-focus setting is anything but Unused; StartTestMarking
        /// only passes FetchAtMarking on while this is true.
        /// </summary>
        private bool _allowFetchAtMarking = false;

        /// <summary>
        /// Stays null until a test marking completes and the host returns a result carrying an
        /// energy value.
        /// </summary>
        private int? _markingEnergy = null;

        private string _errorMessage = string.Empty;

        private ICommand _activateCommand;
        private ICommand _startTestMarkingCommand;
        private ICommand _internalStartTestMarkingCommand;
        private ICommand _startGuideViewCommand;
        private ICommand _internalStartGuideViewCommand;
        private ICommand _closeCommand;
        private ICommand _ratioSettingCommand;
        private ICommand _setMaxCommand;
        private ICommand _setMinCommand;
        private ICommand _applyCommand;
        /// <summary>
        /// Created in Initialize; its waiting, complete and error callbacks route back into this
        /// view model.
        /// </summary>
        private TestMarkingProcessingWaiter _markingProcess;


        //--------------------------------------------------------------------------------
        // Constructor

        internal EnergyMeasureEditorViewModel()
        {
        }


        //--------------------------------------------------------------------------------
        // Event

        public event CancelEventHandler WindowCloseRequest;



        //--------------------------------------------------------------------------------
        // Properties

        #region 閉じられたかどうか

        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        #endregion


        //--------------------------------------------------------------------------------
        // Private Function

        #region 対象MarkingFile取得
        /// <summary>
        /// 対象MarkingFile取得
        /// </summary>
        /// <returns>対象MarkingFile(選択ファイルの取得に失敗した場合はnull)</returns>
        private MarkingFile GetTargetMarkingFile()
        {
            var markingDataMgr = CommonFeatures.MarkingDataManager;
            // Each call asks the manager again, so callers see whichever file is current at that
            // moment, not one captured in Initialize; the result may be null.
            var selectedFile = markingDataMgr.GetCurrentFile();

            return selectedFile;
        }
        #endregion

        //--------------------------------------------------------------------------------
        // Commnad

        #region ViewModel初期化用コマンド

        public ICommand ActivateCommand => CreateRelayCommand(ref _activateCommand, p => Activate());

        #endregion

        #region アクティブ状態

        /// <summary>
        /// Plain backing-field property; setting it raises no PropertyChanged.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return _isActivated;
            }
            set
            {
                _isActivated = value;
            }
        }

        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        internal void Initialize()
        {
            var targetFile = GetTargetMarkingFile();
            // With no current file, baseSetting is null and the ThresholdSetting below is built
            // from null.
            var baseSetting = targetFile?.LaserBaseSetting;

            // ガイド系の値
            var hostGuides = AcquireGuideParametersFromHost();

            // Speed and height come from the selected control host, or are 0 and 0 when the
            // selected host is not an IControlHost.
            GuideViewCommandParameter = GenerateGuideCommandParameter(hostGuides);
            // ParentFile is assigned after construction and may be null when no file is current.
            GuideViewCommandParameter.ParentFile = targetFile;

            // 閾値系設定値
            var threshold = new ThresholdSetting(baseSetting);

            // The listener is registered before the setting becomes ThresholdParameter; events
            // from any other instance are ignored in OnThresholdParameterPropertyChanged.
            SubscribeEditTargetPropertyChanged(threshold);

            ThresholdParameter = threshold;

            // パス指定マーキングデータ配下の情報ではなく、絶対に外れないCommonFeaturesのデータを参照しておく
            var refLaserSetting = CommonFeatures.MarkingDataManager?.GetCurrentFile()?.LaserBaseSetting;
            // CheckLaserPower starts at the file's current laser power, or 0 when there is no
            // setting.
            EnergyMeasureParameter = new EnergyMeasureParameter(refLaserSetting);

            // 閾値測定マーキング処理制御
            _markingProcess = new TestMarkingProcessingWaiter
            {
                WaitingProcessing = ctrlHost => MarkingWaitingProcessing(ctrlHost),
                CompleteProcessing = ctrlHost => MarkingCompleteProcessing(ctrlHost),
                ErrorProcessing = () => MarkingErrorProcessing()
            };

            // フォーカス取得設定
            var autoFocus = GetTargetMarkingFile()?.General?.GetAutoFocus();
            // A null result from a missing file or General section counts as Unused, so
            // AllowFetchAtMarking becomes false.
            AllowFetchAtMarking = (autoFocus ?? AutoFocusType.Unused) != AutoFocusType.Unused;
        }

        /// <summary>
        /// 現時点のMarkingFileの情報を表示対象プロパティに反映する処理
        /// </summary>
        private void Activate()
        {
            // Only raises notifications so bindings re-read the properties; the objects built in
            // Initialize are not rebuilt or refreshed from the file here.
            RaisePropertyChanged(nameof(GuideViewCommandParameter));
            RaisePropertyChanged(nameof(ThresholdParameter));
            RaisePropertyChanged(nameof(EnergyMeasureParameter));
            RaisePropertyChanged(nameof(AllowFetchAtMarking));
        }
        #endregion

        /// <summary>
        /// ThresholdParameterの値が変化した時の動作を登録する処理
        /// </summary>
        /// <param name="setting">閾値用項目</param>
        private void SubscribeEditTargetPropertyChanged(ThresholdSetting setting)
        {
            // The tag "ThresholdParameter_PropertyChanged" keys the single listener, so calling
            // this again replaces the previous subscription.
            var name = nameof(ThresholdParameter) + "_" + nameof(ThresholdParameter.PropertyChanged);

            // 過去に登録した内容を削除し、disposableリストに格納しておく
            RemoveTaggedDisposable(name);
            
            // Passing null only removes the old listener and adds none.
            if (setting != null)
            {
                var disposable = EventListenerFactory.CreatePropertyChangedEventListener(setting, OnThresholdParameterPropertyChanged, true);
                AddTaggedDisposable(name, disposable);
            }

            return;
        }

        /// <summary>
        /// ThresholdParameterの値が変化した時の動作処理
        /// </summary>
        /// <param name="sender">検知発信元</param>
        /// <param name="e">イベントの内容</param>
        private void OnThresholdParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var setting = sender as ThresholdSetting;

            // Drops events from a setting that is no longer ThresholdParameter, so a replaced
            // instance cannot change the error state or the Apply button.
            if (ThresholdParameter != setting) { return; }

            // 設定が更新された際の動作
            CheckError(setting);
            // Runs after CheckError so that CanApply reads the _hasError value for this same
            // change.
            UpdateCanApply(setting);
        }

        #region マーキングの完了などに対するリアクション
        /// <summary>
        /// マーキング完了待機
        /// </summary>
        private void MarkingWaitingProcessing(IControlHost ctrlHost)
        {
            // Starts watching host status refreshes; OnHostStatusRefreshed forwards each one to
            // _markingProcess.
            if (ctrlHost != null)
            {
                SubscribeHostStatusRefreshed(ctrlHost);
            }
        }

        /// <summary>
        /// マーキング完了
        /// </summary>
        private void MarkingCompleteProcessing(IControlHost ctrlHost)
        {
            if (ctrlHost == null) { return; }

            // エネルギー値をセットする
            var testResult = ctrlHost.GetTestMarkingResult();
            // A null result leaves MarkingEnergy null, which keeps the Max, Min and ratio buttons
            // disabled even though the marking counts as measured.
            MarkingEnergy = testResult?.MarkingEnergy;

            // 測定済みフラグを立てる
            _isMeasured = true;
            
            // 監視を解除
            SubscribeHostStatusRefreshed(null);

            // Fetches the test result from the host again, on its own, to fill the dialog.
            ShowTestMarkingResult(ctrlHost);
        }

        /// <summary>
        /// Opens the test result dialog only when the app config exists and has IsTestDialogOpen
        /// set, and the host returns a result; otherwise it returns without showing anything.
        /// </summary>
        private void ShowTestMarkingResult(IControlHost ctrlHost)
        {

            if (ctrlHost == null)
            {
                return;
            }

            // Read before the dialog is built, so the dialog gets the checkbox state current at
            // completion time.
            var fetchAtMarking = FetchAtMarking;

            // アプリ設定を取得をし、パラメータ設定ダイアログの表示開始とする
            var config = BasicAppConfigHelper.GetInstance().GetCurrent();
            // A missing config is treated the same as the dialog being switched off.
            if (config == null || config.IsTestDialogOpen == false)
            {
                return;
            }

            // 測定結果の取得
            var testResult = ctrlHost.GetTestMarkingResult();
            if (testResult == null)
            {
                return;
            }

            // 閾値測定結果ダイアログを開く
            using (var dlgVm = new TestMarkingResultViewModel(testResult, fetchAtMarking))
            {
                var generalSetting = CommonFeatures.MarkingDataManager?.GetCurrentFile()?.General;               
                // generalSetting is null when no file is current.
                dlgVm.Initialize(generalSetting);

                // 次回から表示しないが選択された場合の処理を登録
                dlgVm.ApplyDoNotShowAgainAction = () =>
                {
                    // Clones the config captured above rather than editing it in place, clears the
                    // flag on the clone and stores the clone as current through SetCurrent.
                    using (var newConfig = config.CreateClone<BasicAppConfig>())
                    {
                        if (newConfig != null)
                        {
                            newConfig.IsTestDialogOpen = false;
                            BasicAppConfigHelper.GetInstance().SetCurrent(newConfig);
                        }
                    }
                };

                var result = new GenericInteractionMessage<object>(dlgVm);
                // The key must match the messenger key the view listens on for this dialog; dlgVm
                // is disposed once RaiseMessage returns.
                RaiseMessage("MK_ShowTestMarkingResultOnEnergyMeasureEditor", result);
            }
        }

        /// <summary>
        /// マーキング異常完了
        /// </summary>
        private void MarkingErrorProcessing()
        {
            // Stops watching host status before asking for the close, so no further refreshes
            // reach the waiter.
            SubscribeHostStatusRefreshed(null);

            // The CancelEventArgs is created with Cancel false.
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }
        #endregion

        /// <summary>
        /// 終了時の動作
        /// </summary>
        internal Action EndApplyAction { private get; set; }

        #region 適用
        /// <summary>
        /// 適用コマンドインスタンス
        /// </summary>
        public ICommand ApplyCommand => CreateRelayCommand(ref _applyCommand, _ => Apply(), _ => _canApply);

        /// <summary>
        /// 適用
        /// </summary>
        private void Apply()
        {
            var currentSetting = ThresholdParameter;

            // Rechecked here because the command can run with a cached _canApply that is out of
            // date.
            if (CanApply(currentSetting) == false)
            {
                return;
            }

            // The target file is looked up again, so Apply works on whatever file is current now.
            var targetFile = GetTargetMarkingFile();

            // orgSetting is the live instance in the file and is not edited here; the edit goes
            // onto a clone, and the pair of original and clone is handed to
            // CommonFeatures.UpdateMarkingData.
            var orgSetting = targetFile?.LaserBaseSetting;

            // undo用に比較元を複製しておく
            var copySetting = orgSetting?.CreateClone<LaserBaseSetting>();

            // If any of the three is null, Apply returns with no change and EndApplyAction is not
            // called.
            if (currentSetting == null || orgSetting == null || copySetting == null)
            {
                return;
            }

            // 閾値パラメータをMarkingFileに反映
            currentSetting.SetToLaserSetting(copySetting);

            // Undo用にマーキングデータを調整しておく
            var markingDataPairs = new Dictionary<MarkingDataBase, MarkingDataBase>
            {
                { orgSetting, copySetting }
            };

            // パス変更を行わない + 閾値基本設定を反転させるコマンドを登録する
            CommonFeatures.UpdateMarkingData(markingDataPairs, false, true, false);

            // CanExecuteを反映しておく
            UpdateCanApply(currentSetting);

            // 呼び出し側の都合による終了時の動作をここで行う
            EndApplyAction?.Invoke();

            return;
        }

        /// <summary>
        /// 選択状態によって反映可能かどうかを判定し、結果をCanApplyに反映
        /// </summary>
        /// <param name="setting">閾値項目</param>
        private void UpdateCanApply(ThresholdSetting setting)
        {
            // Saves the old value so the requery below fires only on a change.
            var lastCanApply = _canApply;
            _canApply = CanApply(setting);

            // 値が変わったらコマンドの状態更新を発火する
            if (lastCanApply != _canApply)
            {
                // Fires only on a flip; for example, the first edit that makes the setting differ
                // turns false into true and fires once, while later edits that keep it different
                // fire nothing.
                CommandManagerHelper.RaiseRequerySuggested();
            }
        }

        /// <summary>
        /// 反映可能かどうか判定
        /// </summary>
        /// <param name="setting">閾値項目</param>
        /// <returns></returns>
        private bool CanApply(ThresholdSetting setting)
        {
            // 編集中なら不可
            if (MarkingDataCondition.GetInstance().IsEditing == true)
            {
                // Any edit in progress elsewhere, as reported by MarkingDataCondition, blocks
                // Apply.
                return false;
            }
            
            // ViewModel用に再検出して作成したパラメータに対する操作であったら不適
            if (setting == null || setting != ThresholdParameter)
            {
                // Only the exact ThresholdParameter instance can be applied; a null or older
                // instance is refused.
                return false;
            }
            
            // エラーがある場合は反映できない
            if (_hasError == true)
            {
                // Validation errors found by CheckError block Apply.
                return false;
            }

            var targetFile = GetTargetMarkingFile();

            // 比較を行う場合の相手を取得
            var orgSetting = targetFile?.LaserBaseSetting;
            // Past this check, Apply is possible only when the setting differs from the file's
            // laser base setting, so an unchanged edit keeps the button disabled.
            if (orgSetting == null)
            {
                return false;
            }

            // 比較結果が同一でない場合に反映可能とする
            return (setting.IsSameToLaserSetting(orgSetting) == false);
        }
        #endregion

        #region 閉じる
        /// <summary>
        /// 閉じるコマンドインスタンス
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new OperatingDialogCloseCommand(p => Close()));

        /// <summary>
        /// 閉じる
        /// </summary>
        private void Close()
        {
            // Closing uses the same request path as a failed test marking.
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// WindowのCloseイベントを親に対して要求
        /// </summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント内容</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            // With no subscriber, nothing happens.
            WindowCloseRequest?.Invoke(sender, e);
            return;
        }
        #endregion

        #region 閾値測定マーキング

        /// <summary>
        /// 閾値測定マーキング開始
        /// </summary>
        public ICommand StartTestMarkingCommand => CreateRelayCommand(ref _startTestMarkingCommand, p => StartTestMarking(), p => CanStartTestMarking());

        /// <summary>
        /// 内部用閾値測定マーキング開始
        /// </summary>
        private ICommand InternalStartTestMarkingCommand => _internalStartTestMarkingCommand ?? (_internalStartTestMarkingCommand = CreateStartTestMarkingCommand());

        /// <summary>
        /// 閾値測定マーキング中止
        /// </summary>
        public ICommand StopTestMarkingCommand => MarkerOperationCommands.GetInstance().GetCommand<StopTestMarkingCommand>();

        #region マーキングコマンド
        /// <summary>
        /// 閾値測定マーキングコマンド生成
        /// </summary>
        /// <returns></returns>
        private StartTestMarkingCommand CreateStartTestMarkingCommand()
        {
            // The command is the shared instance from MarkerOperationCommands and is not created
            // per view model; only this view model's handlers are attached to it.
            var command = MarkerOperationCommands.GetInstance().GetCommand<StartTestMarkingCommand>();

            var disposableName1 = nameof(StartTestMarkingCommand) + "_" + nameof(command.Operating);
            var disposableName2 = nameof(StartTestMarkingCommand) + "_" + nameof(command.Operated);

            // Both tags are cleared first, so rebuilding the command never leaves duplicate
            // handlers.
            RemoveTaggedDisposable(disposableName1);
            RemoveTaggedDisposable(disposableName2);

            // Operating decides whether the marking may start; Operated starts watching for
            // completion.
            AddTaggedDisposable(disposableName1, command.SubscribeOperating(OnStartTestMarkingCommandOperating));
            AddTaggedDisposable(disposableName2, command.SubscribeOperated(OnStartTestMarkingCommandOperated));

            return command;
        }

        /// <summary>
        /// 閾値測定マーキングの開始前の動作処理
        /// </summary>
        /// <param name="sender">コマンド発信元</param>
        /// <param name="e">イベント内容</param>
        private void OnStartTestMarkingCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Defaults to cancelling, so any sender other than StartTestMarkingCommand stops the
            // marking.
            var cancel = true;

            // The parameter is read first as the tuple built in StartTestMarking, then as a bare
            // MarkingFile, and failing both as the manager's current file.
            if (sender is StartTestMarkingCommand)
            {
                // マーキングファイルの取得
                var markingFile = (e.Parameter as Tuple<MarkingFile, bool, int>)?.Item1 ?? e.Parameter as MarkingFile ?? CommonFeatures.MarkingDataManager.GetCurrentFile();

                // The proxy maps process tokens to this editor's view message keys, so
                // confirmations and the rename prompt open over this window.
                var messenger = CreateMessengerProxy();
                messenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnEnergyMeasureEditor");
                messenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnEnergyMeasureEditor");
                messenger.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnEnergyMeasureEditor");
                messenger.Register(TestMarkingProcessToken.Confirm, "MK_ShowMessageOnEnergyMeasureEditor");

                // PreStartTestMarking checks the file and the host status; it returns false, which
                // cancels the marking, when a check fails or a prompt is declined.
                var process = new TestMarkingProcess(messenger);

                // 入力内容(引数、装置状態など)に問題はないか
                cancel = !process.PreStartTestMarking(markingFile, e.HostStatus);
            }

            // e.Cancel = true にするとマーキング挙動には移らなくなる
            e.Cancel = cancel;
        }

        /// <summary>
        /// 閾値測定マーキングの開始後の動作処理
        /// </summary>
        /// <param name="sender">コマンド発信元</param>
        /// <param name="e">イベント内容</param>
        private void OnStartTestMarkingCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
        {
            // Without a selected control host the waiter is never started, so no completion or
            // error callback follows.
            var ctrlHost = SelectedHostHolder.SelectedControlHost;
            if (ctrlHost != null)
            {
                // The waiter begins from the host's status at start time; later status comes
                // through OnHostStatusRefreshed.
                _markingProcess?.StartMarking(ctrlHost.Status);
            }
        }
        #endregion

        /// <summary>
        /// 閾値測定マーキング開始
        /// </summary>
        private void StartTestMarking()
        {
            // Rechecked because Execute can be reached without a fresh CanExecute.
            if (CanStartTestMarking() == false)
            {
                return;
            }

            var markingFile = GetTargetMarkingFile();

            if (markingFile == null)
            {
                return;
            }

            // NOTE: Copyした変更前イメージに対して更新を行い、このインスタンスを各エディタ内で使う仕様
            var tempMarkingFile = MarkingFile.GetDeepCopyFile(markingFile);    

            // A failed copy aborts silently.
            if (tempMarkingFile == null)
            {
                return;
            }

            var tempBaseSetting = tempMarkingFile.LaserBaseSetting;

            // A copy without a LaserBaseSetting cannot carry the check power, so the marking is
            // not started.
            if (tempBaseSetting == null)
            {
                return;
            }

            // Kept as the fallback for when EnergyMeasureParameter is null.
            var lastCheckLaserPower = tempBaseSetting.LaserPower;

            // このビューモデル上に存在する値に変更する
            tempBaseSetting.LaserPower = EnergyMeasureParameter?.CheckLaserPower ?? lastCheckLaserPower;

            // 自動採番は使わないので0にしておく
            var fileIndex = 0;

            // 閾値測定マーキングコマンド発行
            var fetchAtMarking = (AllowFetchAtMarking && FetchAtMarking); // 撮影切り替えを有効とし、かつレ打ちがされていたら、レ打ちマーキングとして処理する
          
            // The tuple shape (file copy, fetch flag, 0) matches the Tuple<MarkingFile, bool, int>
            // that OnStartTestMarkingCommandOperating unpacks. For example, with
            // AllowFetchAtMarking false, the flag sent is false even when FetchAtMarking is
            // checked.
            InternalStartTestMarkingCommand?.Execute(Tuple.Create(tempMarkingFile, fetchAtMarking, fileIndex));

            return;
        }

        /// <summary>
        /// 閾値測定マーキング開始可能かどうか
        /// </summary>
        /// <returns>true:開始可能、false:開始不可能</returns>
        private bool CanStartTestMarking()
        {
            // CanMarkingコマンド
            if (InternalStartTestMarkingCommand?.CanExecute(null) != true)
            {
                // The shared command is asked with a null parameter, not with the tuple used on
                // Execute.
                return false;
            }

            // 対象ファイルが見つからなければNG
            var targetMarkingFile = GetTargetMarkingFile();
           
            // Also needs a current file, since StartTestMarking copies it.
            return (targetMarkingFile != null);
        }
        #endregion

        #region エネルギー値測定項目

        /// <summary>
        /// Stored through the base class's GetChildren and SetChildren, not in a field of this
        /// class.
        /// </summary>
        public EnergyMeasureParameter EnergyMeasureParameter
        {
            get
            {
                return GetChildren<EnergyMeasureParameter>();
            }
            set
            {
                SetChildren(value, nameof(EnergyMeasureParameter), true);
            }
        }
        #endregion

        #region ガイド系
        #region ガイド系設定値の操作可否
        /// <summary>
        /// ガイド系設定値の操作可否
        /// </summary>
        public bool IsEditableGuideViewCommandParameter
        {
            // Updated as a side effect of CanStartGuideView, so it changes whenever the start
            // command's CanExecute is evaluated.
            get
            {
                return _isEditableGuideViewCommandParameter;
            }
            private set
            {
                // SetPropertyValue raises the change notification that binds the guide fields'
                // editability.
                SetPropertyValue(value, ref _isEditableGuideViewCommandParameter);
            }
        }
        #endregion

        #region CVガイドマーキング
        /// <summary>
        /// ガイド開始
        /// </summary>
        public ICommand StartGuideViewCommand => CreateRelayCommand(ref _startGuideViewCommand, p => StartGuideView(), p => CanStartGuideView());

        /// <summary>
        /// 内部用ガイド開始
        /// </summary>
        private ICommand InternalStartGuideViewCommand => _internalStartGuideViewCommand ?? (_internalStartGuideViewCommand = CreateStartGuideViewCommand());

        /// <summary>
        /// ガイド停止
        /// </summary>
        public ICommand StopGuideViewCommand => MarkerOperationCommands.GetInstance().GetCommand<StopGuideViewCommand>();

        #region マーキングコマンド
        /// <summary>
        /// CVガイドマーキングコマンド生成
        /// </summary>
        /// <returns></returns>
        private StartGuideViewCommand CreateStartGuideViewCommand()
        {
            // Only Operating is hooked here; the guide has no completion tracking like the test
            // marking's Operated handler.
            var command = MarkerOperationCommands.GetInstance().GetCommand<StartGuideViewCommand>();

            var disposableName = nameof(StartGuideViewCommand) + "_" + nameof(command.Operating);

            RemoveTaggedDisposable(disposableName);

            AddTaggedDisposable(disposableName, command.SubscribeOperating(OnStartGuideViewCommandOperating));

            return command;
        }
        
        /// <summary>
        /// CVガイドマーキングの開始前の動作処理
        /// </summary>
        /// <param name="sender">コマンド発信元</param>
        /// <param name="e">イベント内容</param>
        private void OnStartGuideViewCommandOperating(object sender, MarkerOperationCommandOperatingEventArgs e)
        {
            // Any sender other than StartGuideViewCommand cancels the start.
            if (sender is StartGuideViewCommand == false)
            {
                e.Cancel = true;
                return;
            }

            var parameter = e.Parameter as Tuple<GuideViewCommandParameter, int>;
            // The parameter must be the Tuple<GuideViewCommandParameter, int> built in
            // StartGuideView; anything else cancels.
            if (parameter == null)
            {
                e.Cancel = true;
                return;
            }

            // Same routing as the test marking, plus camera connection confirmations.
            var messenger = CreateMessengerProxy();
            messenger.Register(SaveProcessToken.Confirm, "MK_ShowMessageOnEnergyMeasureEditor");
            messenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessageOnEnergyMeasureEditor");
            messenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditorOnEnergyMeasureEditor");
            messenger.Register(CameraConnectionProcessToken.Confirm, "MK_ShowMessageOnEnergyMeasureEditor");

            // PreStartGuideView returning false, for example when a check fails, cancels the guide
            // start.
            var guideProcess = new GuideViewProcess(messenger);

            // マーキング安全性の内容(安全スイッチなど)に問題がないか
            e.Cancel = !guideProcess.PreStartGuideView(parameter.Item1);
            return;
        }

        /// <summary>
        /// CVガイド開始可能かどうか
        /// </summary>
        /// <returns>true:開始可能、false:開始不可能</returns>
        private bool CanStartGuideView()
        {
            // Every evaluation also pushes the result into IsEditableGuideViewCommandParameter, so
            // the guide fields lock whenever the guide cannot start.
            var ret = CanInternalStartGuideView();

            // ガイド系の設定値の操作可否を更新
            IsEditableGuideViewCommandParameter = ret;

            return ret;
        }

        /// <summary>
        /// Same checks as CanStartGuideView, without the side effect on
        /// IsEditableGuideViewCommandParameter.
        /// </summary>
        private bool CanInternalStartGuideView()
        {
            var p = GuideViewCommandParameter;
            if (p == null)
            {
                return false;
            }

            // Asks with the same tuple shape and index 0 that StartGuideView executes with, so the
            // answer matches the real call.
            var canMarking = InternalStartGuideViewCommand?.CanExecute(Tuple.Create(p, 0));
            if (canMarking != true)
            {
                return false;
            }

            // A current file is also required.
            var targetMarkingFile = GetTargetMarkingFile();

            return (targetMarkingFile != null);
        }

        /// <summary>
        /// CVガイド開始
        /// </summary>
        private void StartGuideView()
        {
            // Also refreshes IsEditableGuideViewCommandParameter through CanStartGuideView.
            if (CanStartGuideView() == false)
            {
                return;
            }

            // Index 0 is passed, the same value CanInternalStartGuideView checks with.
            var paramSet = Tuple.Create(GuideViewCommandParameter, 0);
            InternalStartGuideViewCommand?.Execute(paramSet);
        }

        /// <summary>
        /// Set once in Initialize; its ParentFile is the file current at that time.
        /// </summary>
        public GuideViewCommandParameter GuideViewCommandParameter
        {
            get
            {
                return GetChildren<GuideViewCommandParameter>();
            }
            set
            {
                SetChildren(value, nameof(GuideViewCommandParameter), true);
            }
        }
        #endregion
        
        #region ガイド系パラメータを生成するための一時変数
        /// <summary>
        /// ガイド系パラメータ生成のために取得するホスト基本情報
        /// </summary>
        private struct HostGuideParameters
        {
            /// <summary>
            /// Together with height, the values read from the control host that seed the guide
            /// parameters in GenerateGuideCommandParameter.
            /// </summary>
            public readonly int speed;
            public readonly int height;

            public HostGuideParameters(int speed, int height)
            {
                this.speed = speed;
                this.height = height;
            }

        }

        /// <summary>
        /// 現在選択中のホスト取得とガイド系情報取得
        /// </summary>
        /// <returns>ガイド系パラメータを生成するための情報</returns>
        private HostGuideParameters AcquireGuideParametersFromHost()
        {
            // Only a selected host that is an IControlHost is asked for its guide scan speed and
            // height.
            if (SelectedHostHolder.SelectedHost is IControlHost ctrlHost)
            {
                // 教示系値の初期化に使用する情報取得
                ctrlHost.GetGuideScanSpeed(out int speed, out int height);
                return new HostGuideParameters(speed, height);
            }
            else
            {
                // No control host selected gives zeros for both values.
                return new HostGuideParameters(0, 0);
            }
        }

        /// <summary>
        /// CVガイドマーキング用コマンドパラメータ生成
        /// </summary>
        /// <param name="prevGuideParameter">前回実行時のガイド系パラメータ</param>
        /// <returns>CVガイド用マーキングコマンドパラメータ</returns>
        private GuideViewCommandParameter GenerateGuideCommandParameter(HostGuideParameters prevGuideParameter)
        {
            // Copies speed into GuideScanSpeed and height into Z_henni, and sets
            // IsGuideConfigRunForever to false.
            var param = new GuideViewCommandParameter
            {
                IsGuideConfigRunForever = false,
                GuideScanSpeed = prevGuideParameter.speed,
                Z_henni  = prevGuideParameter.height    // CVガイド専用
            };

            return param;
        }
        #endregion
        #endregion
        #endregion

        #region 打刻エネルギー値

        /// <summary>
        /// 打刻エネルギー値
        /// </summary>
        public int? MarkingEnergy
        {
            // Set only by MarkingCompleteProcessing.
            get
            {
                return _markingEnergy;
            }
            private set
            {
                // SetPropertyValue raises the notification the view uses to show the measured
                // value.
                SetPropertyValue(value, ref _markingEnergy);
            }
        }
        #endregion

        #region 測定時のレ打ち設定

        /// <summary>
        /// 測定時のレ打ち設定
        /// </summary>
        public bool FetchAtMarking 
        { 
            // Bound to the view checkbox; StartTestMarking uses it only while AllowFetchAtMarking
            // is true.
            get 
            { 
                return _fetchAtMarking;
            }
            set
            { 
                SetPropertyValue(value, ref _fetchAtMarking);
            }
        }

        /// <summary>
        /// 切り替え許容状態
        /// </summary>
        public bool AllowFetchAtMarking
        {
            // Set once in Initialize from the file's auto-focus setting.
            get
            {
                return _allowFetchAtMarking;
            }
            private set
            {
                SetPropertyValue(value, ref _allowFetchAtMarking);
            }
        }

        #endregion

        #region マーキング完了監視用
        /// <summary>
        /// ホストステータスリフレッシュイベント登録
        /// </summary>
        /// <param name="ctrlHost">監視対象</param>
        private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
        {
            // One status subscription exists at a time under this tag; passing null only
            // unsubscribes.
            var name = nameof(IControlHost) + "_" + nameof(IControlHost.HostStatusRefreshed);
            RemoveTaggedDisposable(name);

            if (ctrlHost != null)
            {
                // The new listener replaces any earlier host subscription removed just above.
                var disposable = EventListenerFactory.CreateHostStatusRefreshedEventListener(ctrlHost, OnHostStatusRefreshed);
                AddTaggedDisposable(name, disposable);
            }
        }

        /// <summary>
        /// ホストステータスリフレッシュイベント
        /// </summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント内容</param>
        private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // The waiter decides from each new status whether to call the complete or error
            // callback.
            _markingProcess?.RefreshStatus(e.NewStatus);
        }
        #endregion


        //--------------------------------------------------------------------------------
        #region 2つのエネルギー値ボタン群

        #region Maxボタン

        /// <summary>
        /// 測定値をmaxに切り替える
        /// </summary>
        public ICommand SetMaxCommand => CreateRelayCommand(ref _setMaxCommand, p => SetMeasuredEnergyToMax(), p => CanSetMax());

        /// <summary>
        /// 測定値をmaxにセットする処理
        /// </summary>
        private void SetMeasuredEnergyToMax()
        {
            // Rechecked because Execute can arrive with a stale CanExecute.
            if (CanSetMax() == false)
            {
                return;
            }

            var energy = MarkingEnergy;

            // Unreachable with a null energy in practice, since CanSetMax already requires one;
            // kept as a guard for the unwrap.
            if (energy.HasValue == false)
            {
                return;
            }

            SetMax(energy.Value);

            return;
        }

        /// <summary>
        /// Max設定値を指定した数値に設定
        /// </summary>
        /// <param name="energy">測定エネルギー値などの設定を行う測定値</param>
        private void SetMax(int energy)
        {
            // Without a threshold setting, nothing is written.
            var setting = ThresholdParameter;
            if (setting == null)
            {
                return;
            }

            // Writes Max only when the enable type includes a maximum; otherwise the call is a
            // no-op, which matters for ApplyRatio.
            var isMaxSetting = MarkingEnergyThresholdEnableTypeHelper.GetMax(setting.MarkingEnergyThresholdEnable);
            if (isMaxSetting == false)
            {
                return;
            }

            // For example, an energy above ThresholdMax is stored as ThresholdMax.
            setting.Max = NormalizeThreshold(energy);

            return;
        }

        /// <summary>
        /// Maxボタン押下可能かどうか
        /// </summary>
        private bool CanSetMax()
        {
            // Max can be set only when the enable type includes a maximum.
            Predicate<MarkingEnergyThresholdEnableType> predicate = enable =>
                {
                    return MarkingEnergyThresholdEnableTypeHelper.GetMax(enable);
                };

            return CanSet(predicate);
        }

        /// <summary>
        /// 測定完了を確認し、閾値項目に対する条件判定を行いTrueのときに適用可能と判定
        /// </summary>
        /// <param name="func">閾値項目に対する適用可能判定処理</param>
        /// <returns></returns>
        private bool CanSet(Predicate<MarkingEnergyThresholdEnableType> func)
        {
            // 測定に基づかない項目は変更不可能とする
            var setting = ThresholdParameter?.MarkingEnergyThresholdEnable;
            // All of these must hold: a non-null enable type, a completed measurement and a
            // measured energy; otherwise the result is false.
            if (setting != null && _isMeasured == true)
            {
                // 打刻エネルギー値が取得できている場合は
                if (MarkingEnergy != null)
                {
                    // funcの内容に則っていたら閾値の変更が可能
                    return (func?.Invoke(setting.Value) ?? false);
                }
            }
            return false;
        }

        /// <summary>
        /// 閾値を設定可能範囲内に収める
        /// </summary>
        /// <param name="value">閾値</param>
        /// <returns>範囲内に収めた閾値</returns>
        private int NormalizeThreshold(int value)
        {
            // Clamps both ends: with bounds Min..Max, a value of Max+5 returns Max and a value of
            // Min-5 returns Min; values in range pass through unchanged.
            if (value > ThresholdMax)
            {
                return ThresholdMax;
            }

            if (value < ThresholdMin)
            {
                return ThresholdMin;
            }

            return value;
        }

        #endregion

        #region Minボタン

        /// <summary>
        /// 測定値をminに切り替える
        /// </summary>
        public ICommand SetMinCommand => CreateRelayCommand(ref _setMinCommand, p => SetMeasuredEnergyToMin(), p => CanSetMin());

        /// <summary>
        /// 測定値をminにセットする処理
        /// </summary>
        private void SetMeasuredEnergyToMin()
        {
            // Same guard as the Max path, with the Min predicate.
            if (CanSetMin() == false)
            {
                return;
            }

            var energy = MarkingEnergy;

            if (energy.HasValue == false)
            {
                return;
            }

            SetMin(energy.Value);

            return;
        }

        /// <summary>
        /// Min設定値を指定した数値に設定
        /// </summary>
        /// <param name="energy">測定エネルギー値などの設定を行う測定値</param>
        private void SetMin(int energy)
        {
            // Without a threshold setting, nothing is written.
            var setting = ThresholdParameter;
            if (setting == null)
            {
                return;
            }

            // Writes Min only when the enable type includes a minimum.
            var isMinSetting = MarkingEnergyThresholdEnableTypeHelper.GetMin(setting.MarkingEnergyThresholdEnable);
            if (isMinSetting == false)
            {
                return;
            }

            // Clamped to ThresholdMin..ThresholdMax like Max.
            setting.Min = NormalizeThreshold(energy);

            return;
        }

        /// <summary>
        /// Minボタン押下可能かどうか
        /// </summary>
        private bool CanSetMin()
        {
            // Min can be set only when the enable type includes a minimum.
            Predicate<MarkingEnergyThresholdEnableType> predicate = enable =>
            {
                return MarkingEnergyThresholdEnableTypeHelper.GetMin(enable);
            };

            return CanSet(predicate);
        }
            
        #endregion

        #endregion

        #region エネルギー比設定ボタン

        /// <summary>
        /// エネルギー比設定
        /// </summary>
        public ICommand RatioSettingCommand => CreateRelayCommand(ref _ratioSettingCommand, p => RatioSetting(), p => CanRatioSetting());

        /// <summary>
        /// 閾値測定結果を選択しているエネルギー比に基づいた値に切り替える
        /// </summary>
        private void RatioSetting()
        {
            // Rechecked before opening the dialog.
            if (CanRatioSetting() == false)
            {
                return;
            }

            // ダイアログを開く
            using (var dlgVm = new EnergyRatioEditorViewModel())
            {
                // The dialog calls back with the ratio chosen there; ApplyRatio then derives Max
                // and Min from the measured energy.
                dlgVm.ApplyEnergyRatioAction = r => ApplyRatio(r);

                var result = new GenericInteractionMessage<object>(dlgVm);
                // The key must match the view's messenger key; dlgVm is disposed once RaiseMessage
                // returns.
                RaiseMessage("MK_ShowEnergyRatioEditorOnEnergyMeasureEditor", result);
            }
        }

        /// <summary>
        /// エネルギー比設定可能かどうか
        /// </summary>
        private bool CanRatioSetting()
        {
            // Any enable type except Disabled allows the ratio button, because SetMax and SetMin
            // each skip the side that is not enabled.
            Predicate<MarkingEnergyThresholdEnableType> predicate = enable =>
                {
                    return (enable != MarkingEnergyThresholdEnableType.Disabled);
                };

            return CanSet(predicate);
        }

        #region エネルギー比の適用

        /// <summary>
        /// エネルギー比を適用
        /// </summary>
        /// <param name="energyRatio">エネルギー比[千分比:‰]</param>
        private void ApplyRatio(int energyRatio)
        {
            // Read again at callback time; a null energy means nothing is changed.
            var markingEnergy = MarkingEnergy;
            if (markingEnergy.HasValue == false)
            {
                return;
            }

            var m = markingEnergy.Value;
            // The ratio is per mille; for example, 50 becomes 0.05.
            var r = energyRatio / 1000.0;

            var max = (1.0 + r) * m;
            var min = (1.0 - r) * m;

            // Rounds halves away from zero. For example, m = 201 and ratio 50 give max 211.05 →
            // 211 and min 190.95 → 191; SetMax and SetMin then clamp and apply only the sides the
            // enable type allows.
            var maxInt = (int)Math.Round(max, MidpointRounding.AwayFromZero);
            var minInt = (int)Math.Round(min, MidpointRounding.AwayFromZero);

            SetMax(maxInt);
            SetMin(minInt);

            return;
        }

        #endregion

        #endregion

        #region 閾値設定内容
        /// <summary>
        /// The PropertyChanged listener is attached in Initialize through
        /// SubscribeEditTargetPropertyChanged, not by this setter.
        /// </summary>
        public ThresholdSetting ThresholdParameter
        {
            get
            {
                return GetChildren<ThresholdSetting>();
            }
            set
            {
                SetChildren(value, nameof(ThresholdParameter), true);
            }
        }
        #endregion

        #region エラーメッセージ

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage
        {
            // Empty when there is no error; set only by CheckError.
            get
            {
                return _errorMessage;
            }
            private set
            {
                SetPropertyValue(value, ref _errorMessage);
            }
        }
        /// <summary>
        /// エラーチェックおよびエラーメッセージセット
        /// </summary>
        private void CheckError(ThresholdSetting setting)
        {
            // Settings other than the current ThresholdParameter are ignored, leaving the previous
            // error state unchanged.
            if ((setting != null) && (setting == ThresholdParameter))
            {
                // エラーチェックを行う
                var errorMessage = string.Empty;
                var hasError = false;
                // Without an error, the message is reset to empty and _hasError to false, so a
                // corrected value clears the warning.
                if (setting.HasError() == true)
                {
                    errorMessage = Resources.RES_EnergyThresholdSettingWarning;
                    hasError = true;
                }

                // エラーメッセージをセット
                ErrorMessage = errorMessage;
                // Set after the message, and read by CanApply in the UpdateCanApply call that
                // follows.
                _hasError = hasError;
            }

            return;
        }
        #endregion
    }
}
