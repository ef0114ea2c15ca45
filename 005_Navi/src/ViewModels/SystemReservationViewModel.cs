/*
 * Hosts a system-reservation settings page. It wraps a child content view model and adds a
 * current-file header, a power-correction editor command, a factory-defaults restore command and
 * step-region selection. Initialize supplies the content, and InternalRefreshContents forwards
 * each environment to it; the step methods act only when the content is
 * SystemReservationSettingViewModelType1. Feature availability is read from FunctionLimitChecker
 * in UpdateLimitations, and it gates the power-correction command and the axis-transform notice.
 * While a host is selected, a listener on the marking data manager keeps the header in step with
 * the current file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Livet.EventListeners;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Navi.Process;

namespace Navi.ViewModels
{
  /// <summary>
  /// システム上位設定のViewModelです。
  /// </summary>
  public class SystemReservationViewModel : EnvironmentSettingViewModelBase
  {
    #region Constructors

    /// <summary>
    /// <see cref="SystemReservationViewModel"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public SystemReservationViewModel()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// <see cref="SystemReserveSetting"/>の内容を表すコンテンツビューを保持します。
    /// </summary>
    public ViewModelBase Content
    {
      // Stored through the base class's child mechanism rather than in a field of this class.
      get { return this.GetChildren<ViewModelBase>(); }
      private set
      {
        SetChildren(value);
      }
    }

    public string CurrentFileData
    {
      get { return this._currentFileData; }
      private set { SetPropertyValue(value, ref this._currentFileData); }
    }

    public bool AllowPowerCorrection
    {
      get
      {
        return this.allowPowerCorrection;
      }

      private set
      {
        // Set by UpdateLimitations; CanShowPowerCorrectionEditor also requires it.
        this.SetPropertyValue(value, ref this.allowPowerCorrection);
      }
    }
    /// <summary> NAVI-II BS Phase 31 </summary>
    private bool AllowAxisTransform
    {
      get
      {
        return this.allowAxisTransform;
      }

      // Plain assignment with no change notification; only ConfirmAxisTransformType reads it.
      set
      {
        this.allowAxisTransform = value;
      }
    }
    /// <summary> NAVI2-BS Phase 34 </summary>
    public bool AllowCalibratePowerMonitor
    {
      get
      {
        return this.allowCalibratePowerMonitor;
      }

      private set
      {
        this.SetPropertyValue(value, ref this.allowCalibratePowerMonitor);
      }
    }
    #endregion

    #region Commands

    /// <summary>
    /// パワー補正編集画面の表示要求を行うコマンドです。
    /// </summary>
    public ICommand ShowPowerCorrectionEditorCommand
    {
      get
      {
        // Cached on first access; whether it can run is re-evaluated through
        // CanShowPowerCorrectionEditor.
        return this.CreateRelayCommand(
          ref this.showPowerCorrectionEditorCommand,
          _p => this.ShowPowerCorrectionEditor(),
          _p => this.CanShowPowerCorrectionEditor());
      }
    }

    /// <summary> NAVI-II BS Phase 4:
    /// <see cref="SystemBackupProcess.SystemRestore"/>の復元処理後に実行される動作を設定
    /// </summary>
    internal Action? PostSystemRestoreAction { private get; set; }

    /// <summary>
    /// 全てのシステム上限設定を工場出荷時状態に再び復元するコマンドを取得します。
    /// </summary>
    /// <value>
    /// 全てのシステム上限設定を工場出荷時状態に再び復元するコマンド。
    /// </value>
    public ICommand RestoreManufacturedDefaultsCommand
    {
      get
      {
        // The execute path checks availability again, so the restore runs only when
        // SystemBackupProcess allows it for SystemReserve.
        return this.CreateRelayCommand(
            ref this.restoreManufacturedDefaultsCommand,
            _p => this.RestoreManufacturedDefaults(),
            _p => this.CanRestoreManufacturedDefaults());
      }
    }

    /// <summary>
    /// テストマーキング表示要求するコマンドです。
    /// </summary>
    public ICommand ShowTestMarkingViewerCommand
    {
      // Not created here; it is assigned from outside through the internal setter.
      get
      {
        return this.showTestMarkingViewerCommand;
      }

      internal set
      {
        this.SetPropertyValue(value, ref this.showTestMarkingViewerCommand);
      }
    }

    public ICommand ShowGuideViewerCommand
    {
      get
      {
        return this.showGuideViewerCommand;
      }

      internal set
      {
        this.SetPropertyValue(value, ref this.showGuideViewerCommand);
      }
    }

    #endregion

    #region Internal Operation

    /// <summary>
    /// 入力規制の確認と、制約を反映させます。
    /// </summary>
    internal override void UpdateLimitations()
    {
      // Reads each function flag from the current FunctionLimitChecker. This must run before the
      // power-correction command and the axis-transform notice reflect the current limits.
      this.AllowPowerCorrection = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_POWERCORRECTION);
      this.AllowAxisTransform = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_AXISTRANSFORM);
      this.AllowCalibratePowerMonitor = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.NaviBsCalibratePowerMonitor);
    }
    /// <summary>
    /// 外部から更新タイミングが到達した際、内部表示に反映を行います。
    /// </summary>
    /// <param name="env">表示対象の <see cref="EnvironmentSetting"/> です。</param>
    protected override void InternalRefreshContents(EnvironmentSetting env)
    {
      // Content of another type, or no content at all, is skipped, and only the header update
      // below runs.
      var baseVM = this.Content as SystemReservationSettingViewModelBase;
      baseVM?.InternalRefreshContents(env);

      var dest = SelectedHostHolder.SelectedHost;
      var mgr = CommonFeatures.MarkingDataManager;

      // With no selected host, neither CurrentFileData nor the listener is touched, so the
      // previous header stays.
      if (dest is not null)
      {
        this.CurrentFileData = FileEditorPageViewModel.BuildCurrentFileHeader(dest, mgr.GetCurrentFile()?.FileInfo);
        // Subscribing on every refresh does not pile up handlers, because the tagged listener
        // replaces any earlier one.
        this.SubscribeCurrentFileChanged(mgr);
      }
    }

    /// <summary>
    /// システム上位設定を初期化し、利用可能な状態にします。
    /// </summary>
    /// <param name="content">表示するシステム上位設定の ViewModel です。</param>
    public void Initialize(SystemReservationSettingViewModelBase content)
    {
      this.Content = content;
    }

    /// <summary>
    /// システム反映領域の表示対象Stepを指定ステップにする
    /// </summary>
    /// <param name="oldStep">表示対象Stepのフラグ</param>
    public void SetSelectedSysReserveStep(int? oldStep)
    {
      // Only the Type1 content has step regions. Other content, or a null step, leaves the
      // selection as it is.
      if (this.Content is not SystemReservationSettingViewModelType1 bViewModel)
      {
        return; //nop
      }
      if (oldStep is null)
      {
        return;
      }

      // All four flags are cleared first so that exactly one region ends up selected.
      bViewModel.IsSelectedStep1Region = false;
      bViewModel.IsSelectedStep2Region = false;
      bViewModel.IsSelectedStep3Region = false;
      bViewModel.IsSelectedStep4Region = false;

      switch (oldStep)
      {
        case 2:
          bViewModel.IsSelectedStep2Region = true;
          break;
        case 3:
          bViewModel.IsSelectedStep3Region = true;
          break;
        case 4:
          bViewModel.IsSelectedStep4Region = true;
          break;
        // Any value other than 2, 3 or 4, for example 0 or 7, selects step 1.
        default: // 1の場合
          bViewModel.IsSelectedStep1Region = true;
          break;
      }
    }

    /// <summary>
    /// システム反映領域の表示対象Stepを取得する
    /// </summary>
    /// <returns>表示対象Stepの番号。該当しない場合は <c>null</c></returns>
    public int? GetSelectedSysReserveStep()
    {
      if (this.Content is not SystemReservationSettingViewModelType1 bViewModel)
      {
        return null; //nop
      }
      // Checked in ascending order, so if several flags are set the lowest step wins. If none is
      // set, the result is null.
      if (bViewModel.IsSelectedStep1Region)
      {
        return 1;
      }

      if (bViewModel.IsSelectedStep2Region)
      {
        return 2;
      }

      if (bViewModel.IsSelectedStep3Region)
      {
        return 3;
      }

      if (bViewModel.IsSelectedStep4Region)
      {
        return 4;
      }

      return null;
    }

    #endregion

    #region Private Functions

    private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
    {
      const string tag = "DataManagerCurrentFileChanged";

      // Disposes the previous listener before adding a new one, keeping a single subscription
      // under this tag.
      this.RemoveTaggedDisposable(tag);

      if (mgr is not null)
      {
        var dataManagerCurrentFileChangedListener = EventListenerFactory.CreateCurrentFileChangedEventListener(
            mgr,
            this.OnDataManagerCurrentFileChanged);
        this.AddTaggedDisposable(tag, dataManagerCurrentFileChangedListener);
      }
    }

    private void OnDataManagerCurrentFileChanged(object? sender, FileChangedEventArgs e)
    {
      // The header is rebuilt here whatever the selected host is. It uses the manager's current
      // file at event time rather than the event arguments.
      var dest = SelectedHostHolder.SelectedHost;
      var file = CommonFeatures.MarkingDataManager.GetCurrentFile();
      var fileInfo = file?.FileInfo;

      this.CurrentFileData = FileEditorPageViewModel.BuildCurrentFileHeader(dest, fileInfo);
    }

    /// <summary>
    /// パワー補正編集画面を表示できるか。
    /// </summary>
    private bool CanShowPowerCorrectionEditor()
    {
      // The editor needs the editing target, its SystemReserveSetting, its PowerCorrection and the
      // FLK_POWERCORRECTION function to be available.
      return this.EditingTarget is not null && this.EditingTarget.SystemReserveSetting != null &&
              this.EditingTarget.PowerCorrection is not null && this.AllowPowerCorrection;
    }

    /// <summary>
    ///  パワー補正編集画面を表示します。
    /// </summary>
    private void ShowPowerCorrectionEditor()
    {
      // The editor receives a clone of the parameters together with the owning
      // PowerCorrectionSetting, not the live parameter object.
      PowerCorrectionSetting powerCorrection = this.EditingTarget.PowerCorrection;
      PowerCorrectionParameterSetting parameter = powerCorrection.ParameterSetting.CreateClone<PowerCorrectionParameterSetting>();

      // If the notice is not confirmed, the clone is discarded and no editor is shown.
      if (!this.ConfirmAxisTransformType(LmData.Properties.Resources.PowerCorrectionName))
      {
        return;
      }

      // The view model is disposed as soon as RaiseMessage returns, so the handler of
      // MK_ShowPowerCorrectionEditor must finish with it before returning.
      using (var vm = new PowerCorrectionViewModel(this.EditingTarget.SystemReserveSetting))
      {
        vm.PowerCorrectionParameter = parameter;
        vm.Owner = powerCorrection;
        var msg = new GenericInteractionMessage<object>(vm);
        this.RaiseMessage("MK_ShowPowerCorrectionEditor", msg);
      }
    }

    /// <summary>
    /// 読み込みラベルの座標変換なしを使っているかの確認
    /// </summary>
    /// <param name="settingName">エラーメッセージに使う名称</param>
    /// <returns>再設定するならtrue</returns>
    private bool ConfirmAxisTransformType(string settingName)
    {
      // Without the axis-transform function there is nothing to warn about, and the caller
      // proceeds.
      if (!this.AllowAxisTransform)
      {
        return true; // nop
      }
      var message = StringHelper.GetErrorMessage("AxisTransformWarningMessage", settingName);
      var box = Resources.Information;
      var icon = MessageBoxImage.None;
      var bType = MessageBoxButton.OK;
      var bDefault = MessageBoxResult.OK;
      var msg = new ConfirmationMessage2(message, box, icon, bType, bDefault);

      // Shows an OK-only information box built from the AxisTransformWarningMessage text. A
      // missing response or a null result counts as false and stops the caller.
      var response = MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", msg);
      return response?.Response ?? false;
    }

    /// <summary>
    /// NAVI2-BS Phase 11:全ての<see cref="ManufacturedDefaultsRestoreTarget.SystemReserve"/>工場出荷時状態に再び復元できるかを取得します。
    /// </summary>
    /// <returns>工場出荷時状態に再び復元できる場合は<c>true</c> なら<c>false</c></returns>
    private bool CanRestoreManufacturedDefaults()
    {
      const ManufacturedDefaultsRestoreTarget target = ManufacturedDefaultsRestoreTarget.SystemReserve;
      return SystemBackupProcess.CanRestoreManufacturedDefaults(target);
    }

    /// <summary>
    /// <see cref="ManufacturedDefaultsRestoreTarget.SystemReserve"/>データを工場出荷時状態に再び復元します。
    /// </summary>
    private void RestoreManufacturedDefaults()
    {
      // Checked again at execution, so a direct call cannot skip the availability test.
      if (!this.CanRestoreManufacturedDefaults())
      {
        return;
      }
      const ManufacturedDefaultsRestoreTarget target = ManufacturedDefaultsRestoreTarget.SystemReserve;
      SystemBackupProcess process = this.CreateSystemBackupProcess();
      // PostSystemRestoreAction is forwarded unchanged and may be null.
      process.RestoreManufacturedDefaults(target, this.PostSystemRestoreAction);
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Header text for the current file. It stays empty until a refresh finds a selected host.
    /// </summary>
    private string _currentFileData = string.Empty;
    private ICommand? showPowerCorrectionEditorCommand;
    private bool allowPowerCorrection;
    /// <summary>
    /// NAVI-II BS Phase 8:座標変換を使用できるか
    /// </summary>
    private bool allowAxisTransform;
    /// <summary>
    /// NAVI-II BS Phase 34:切断制御のパワー監視校正が実行できるか
    /// </summary>
    private bool allowCalibratePowerMonitor;

    /// <summary>
    /// 工場出荷時状態への復元を行うコマンド。
    /// </summary>
    private ICommand? restoreManufacturedDefaultsCommand;

    private ICommand? showTestMarkingViewerCommand;
    private ICommand? showGuideViewerCommand;
    #endregion

  }
}
