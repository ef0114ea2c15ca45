/*
 * Display model for the first variant of the system reservation settings dialog. The model name
 * given to the constructor selects, through SystemReservationViewPropertyNamesFactory, which
 * properties of the manufacture info each parameter group shows. RefreshDerivedContents, called
 * from the base RefreshContents, rebuilds every group as a NameFilteredObject view over the same
 * info. It then updates the spot uniformity warning, subscribes to warning changes and reads the
 * license limits. The Z module commands zero or reapply Z parameters on the current info and send
 * them to the selected LaserMarker. Dialog commands are assigned through internal setters; the
 * guide pointer commands come from the shared MarkerOperationCommands instance.
 */
using System;
using System.Windows.Input;

using Livet;
using Livet.EventListeners.WeakEvents;

using Navi.Commands;

using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;

using Navi.Utilities;

namespace Navi.ViewModels
{
    public class SystemReservationSettingViewModelType1 : SystemReservationSettingViewModelBase
    {
        #region Flags
        /// <summary>
        /// Step1 starts selected and the others do not; each setter raises change notification
        /// through SetPropertyValue.
        /// </summary>
        private bool _isSelectedStep1Region = true;
        private bool _isSelectedStep2Region = false;
        private bool _isSelectedStep3Region = false;
        private bool _isSelectedStep4Region = false;
        #endregion

        #region Some settings
        /// <summary>
        /// Passed to every factory lookup and fixed for the life of the instance.
        /// </summary>
        private readonly string _modelName;
        #endregion

        #region Messages
        /// <summary>
        /// Stays empty until RefreshSpotUniformWarningMessage finds a warning.
        /// </summary>
        private string _spotUniformWarningMessage = string.Empty;
        #endregion

        #region コンストラクタ

        public SystemReservationSettingViewModelType1(string modelName)
            : base()
        {
            this._modelName = modelName;
        }

        #endregion

        #region 撤去!!
        /// <summary>
        /// Step1のページ選択状態<para/>
        /// Step1の表示をON/OFFするために使用します。
        /// </summary>
        public bool IsSelectedStep1Region
        {
            get { return this._isSelectedStep1Region; }
            set { this.SetPropertyValue(value, ref this._isSelectedStep1Region); }
        }

        /// <summary>
        /// Step2のページ選択状態<para/>
        /// Step2の表示をON/OFFするために使用します。
        /// </summary>
        public bool IsSelectedStep2Region
        {
            get { return this._isSelectedStep2Region; }
            set { this.SetPropertyValue(value, ref this._isSelectedStep2Region); }
        }

        /// <summary>
        /// Step3のページ選択状態<para/>
        /// Step3の表示をON/OFFするために使用します。
        /// </summary>
        public bool IsSelectedStep3Region
        {
            get { return this._isSelectedStep3Region; }
            set { this.SetPropertyValue(value, ref this._isSelectedStep3Region); }
        }

        /// <summary>
        /// Step4のページ選択状態<para/>
        /// Step4の表示をON/OFFするために使用します。
        /// </summary>
        public bool IsSelectedStep4Region
        {
            get { return this._isSelectedStep4Region; }
            set { this.SetPropertyValue(value, ref this._isSelectedStep4Region); }
        }
        #endregion

        // システムライセンスによる機能制限に係る表示可否制御領域
        #region システムライセンスによる機能制限に係る表示可否制御プロパティ
        private bool _allowFinder;
        /// <summary>
        /// The four license flags below have private setters and are written only by
        /// UpdateLimitations.
        /// </summary>
        public bool AllowFinder
        {
            get { return this._allowFinder; }
            private set { this.SetPropertyValue(value, ref this._allowFinder); }
        }

        private bool _allowInnerAutoFocus;
        public bool AllowInnerAutoFocus
        {
            get { return this._allowInnerAutoFocus; }
            private set { this.SetPropertyValue(value, ref this._allowInnerAutoFocus); }
        }

        private bool _allowLighting;
        public bool AllowLighting
        {
            get { return this._allowLighting; }
            private set { this.SetPropertyValue(value, ref this._allowLighting); }
        }

        private bool _allowPowerMonitor;
        public bool AllowPowerMonitor
        {
            get { return this._allowPowerMonitor; }
            private set { this.SetPropertyValue(value, ref this._allowPowerMonitor); }
        }
        #endregion

        // システム予約情報に係る明示的な初期化領域
        #region SystemReservationControl相当
        /// <summary>
        /// 出力調整
        /// </summary>
        public NameFilteredObject CurrentPowerLimit
        {
            // Parameter groups live in the base class's child storage, not in fields.
            // RefreshSystemReserveRelated reassigns each group as a whole, and ClearZModuleParam
            // also reassigns the Z group. A group is null when there is no info or
            // ResolveDisplayableObject returns null.
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentPowerLimit), true); }
        }

        /// <summary>
        /// Z補正パラメータ設定
        /// </summary>
        public NameFilteredObject CurrentZModuleCorrection
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentZModuleCorrection), true); }
        }

        /// <summary>
        /// ガルバノ補正
        /// </summary>
        public NameFilteredObject CurrentGalvanoAlignment
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentGalvanoAlignment), true); }
        }

        /// <summary>
        /// 歪み補正データ設定 (フィルタ処理情報)
        /// </summary>
        public NameFilteredObject CurrentAreaCorrection
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentAreaCorrection), true); }
        }
        #endregion

        #region 視野ミラー調整
        /// <summary>
        /// 視野ミラー設定
        /// </summary>
        public NameFilteredObject CurrentGuideConfig
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentGuideConfig), true); }
        }

        /// <summary>
        /// マーキング倍率
        /// </summary>
        public NameFilteredObject CurrentMarkingScale
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentMarkingScale), true); }
        }
        /// <summary>
        /// 視野倍率
        /// </summary>
        public NameFilteredObject CurrentGuideScale
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentGuideScale), true); }
        }

        /// <summary>
        /// 2眼視野設定
        /// </summary>
        public NameFilteredObject CurrentDualConfig
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentDualConfig), true); }
        }

        /// <summary>
        /// マーキング位置合わせパラメータ
        /// </summary>
        public NameFilteredObject CurrentMarkingAlignment
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentMarkingAlignment), true); }
        }

        /// <summary>
        /// レーザチップルパラメータ
        /// </summary>
        public NameFilteredObject CurrentLaserTickle
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentLaserTickle), true); }
        }

        /// <summary>
        /// 視野位置合わせパラメータ
        /// </summary>
        public NameFilteredObject CurrentGuideAlignment
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentGuideAlignment), true); }
        }
        #endregion

        #region Energy Check
        /// <summary>
        /// スポットユニフォーミティ
        /// </summary>
        public NameFilteredObject CurrentSpotUniform
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.CurrentSpotUniform), true); }
        }

        /// <summary>
        /// Held in the same child storage as the Current groups and refreshed with them.
        /// </summary>
        public NameFilteredObject PowerMonitorCalibration
        {
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { this.SetChildren(value, nameof(this.PowerMonitorCalibration), true); }
        }
        #endregion

        /// <summary>
        /// Bound warning text for spot uniformity; empty when there is no warning or the group is
        /// hidden.
        /// </summary>
        public string SpotUniformWarningMessage
        {
            get { return this._spotUniformWarningMessage; }
            private set { this.SetPropertyValue(value, ref this._spotUniformWarningMessage); }
        }

        #region システムライセンスによる機能制限に係る表示可否制御プロパティ

        /// <summary>
        /// キャリブレートパワーモニタ可否フラグ
        /// </summary>
        private bool allowCalibratePowerMonitor;
        public bool AllowCalibratePowerMonitor
        {
            get { return this.allowCalibratePowerMonitor; }
            private set { this.SetPropertyValue(value, ref this.allowCalibratePowerMonitor); }
        }

        /// <summary>
        /// 変位センサキャリブレーション可否フラグ
        /// </summary>
        private bool allowDisplacementSensorCalibration;
        public bool AllowDisplacementSensorCalibration
        {
            get { return this.allowDisplacementSensorCalibration; }
            private set { this.SetPropertyValue(value, ref this.allowDisplacementSensorCalibration); }
        }
        #endregion

        #region コマンド実体・ハンドラ

        private ICommand clearZModuleParamCommand;
        public ICommand ClearZModuleParamCommand
        {
            // CreateRelayCommand is given the field by ref, so the command is cached in
            // clearZModuleParamCommand.
            get { return this.CreateRelayCommand(ref this.clearZModuleParamCommand, p => this.ClearZModuleParam()); }
        }

        private ICommand applyZModuleZdValueCommand;
        public ICommand ApplyZModuleZdValueCommand
        {
            get { return this.CreateRelayCommand(ref this.applyZModuleZdValueCommand, p => this.ApplyZdValue()); }
        }

        public ICommand StartGuidePointerCommand
        {
            // Both guide pointer commands come from the shared MarkerOperationCommands instance,
            // not from this view model.
            get { return MarkerOperationCommands.GetInstance().GetCommand<StartGuidePointerCommand>(); }
        }

        public ICommand StopGuidePointerCommand
        {
            get { return MarkerOperationCommands.GetInstance().GetCommand<StopGuidePointerCommand>(); }
        }

        private ICommand calibratePowerMonitorCommand;
        public ICommand CalibratePowerMonitorCommand
        {
            // Stays null until code in the same assembly assigns it; the setter raises change
            // notification, so bindings pick up a command assigned after the view is shown.
            get { return this.calibratePowerMonitorCommand; }
            internal set { this.SetPropertyValue(value, ref this.calibratePowerMonitorCommand); }
        }

        #region Finder

        private ICommand showFinderCameraCalibrationDialogCommand;
        public ICommand ShowFinderCameraCalibrationDialogCommand
        {
            get { return this.showFinderCameraCalibrationDialogCommand; }
            internal set { this.SetPropertyValue(value, ref this.showFinderCameraCalibrationDialogCommand); }
        }

        private ICommand showFinderMarkingAreaMappingCorrectionDialogCommand;
        public ICommand ShowFinderMarkingAreaMappingCorrectionDialogCommand
        {
            get { return this.showFinderMarkingAreaMappingCorrectionDialogCommand; }
            internal set { this.SetPropertyValue(value, ref this.showFinderMarkingAreaMappingCorrectionDialogCommand); }
        }
        #endregion

        private ICommand showLightAdjustmentDialogCommand;
        public ICommand ShowLightAdjustmentDialogCommand
        {
            get { return this.showLightAdjustmentDialogCommand; }
            internal set { this.SetPropertyValue(value, ref this.showLightAdjustmentDialogCommand); }
        }

        private ICommand showDisplacementSensorCalibrationDialogCommand;
        public ICommand ShowDisplacementSensorCalibrationDialogCommand
        {
            get { return this.showDisplacementSensorCalibrationDialogCommand; }
            internal set { this.SetPropertyValue(value, ref this.showDisplacementSensorCalibrationDialogCommand); }
        }

        private ICommand showMarkingEnergyCalibrationDialogCommand;
        public ICommand ShowMarkingEnergyCalibrationDialogCommand
        {
            get { return this.showMarkingEnergyCalibrationDialogCommand; }
            internal set { this.SetPropertyValue(value, ref this.showMarkingEnergyCalibrationDialogCommand); }
        }

        private ICommand showFinderMarkingAreaMappingCorrectionDialoForFinalCheckingCommand;
        public ICommand ShowFinderMarkingAreaMappingCorrectionDialogForFinalCheckingCommand
        {
            // The backing field name differs slightly in spelling from the property; both refer to
            // this one command.
            get { return this.showFinderMarkingAreaMappingCorrectionDialoForFinalCheckingCommand; }
            internal set { this.SetPropertyValue(value, ref this.showFinderMarkingAreaMappingCorrectionDialoForFinalCheckingCommand); }
        }
        #endregion

        // 抽象メソッドの実装
        #region SystemReservationSettingViewModelBase 実装
        // RefreshContents(ManufactureSystemReserveInfo info) の実装クラス
        protected override void RefreshDerivedContents(ManufactureSystemReserveInfo info)
        {
            // The groups are rebuilt first, and this also handles null info by clearing all of
            // them.
            RefreshSystemReserveRelated(info);

            var sysReserve = info?.ReferencingSetting;
            // Without a referencing setting, the warning text, the warning subscription and the
            // license flags stay as they were.
            if (sysReserve is null)
            {
                return;
            }

            this.RefreshSpotUniformWarningMessage(sysReserve);

            // Warning changes are watched only while the spot uniformity group is displayed.
            if (this.CurrentSpotUniform is not null)
            {
                this.SubscribeSysReserveInstanceWarningChanged(sysReserve);
            }

            // License flags are re-read on every refresh that has a setting.
            this.UpdateLimitations();
        }
        #endregion

        #region 表示制御 (撤去予定)

        /// <summary>
        /// システムライセンスによる機能制限
        /// </summary>
        internal void UpdateLimitations()
        {
            // Each flag asks FunctionLimitChecker.Current whether a single function key is
            // supported.
            this.AllowFinder = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_FINDER_CAMERA_VIEW);
            this.AllowInnerAutoFocus = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_INTERNAL_AUTOFOCUS);
            this.AllowLighting = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_FINDER_LIGHTING_CONTROL);
            this.AllowPowerMonitor = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_POWERMONITOR);
        }
        #endregion

        #region スポットユニフォーミティ警告のメッセージ整備
        private void SubscribeSysReserveInstanceWarningChanged(SystemReserveSetting sysReserve)
        {
            string tag = "SysReserveInstanceWarningChanged";
            // Removing the tagged listener first leaves one subscription across refreshes and
            // releases the one on the previous setting.
            this.RemoveTaggedDisposable(tag);

            if (sysReserve is not null)
            {
                // Livet's weak event listener, so the setting's event does not keep this view
                // model reachable; it is disposed through the tagged storage.
                var subscription = new LivetWeakEventListener<EventHandler, EventArgs>(
                    h => new EventHandler(h),
                    h => sysReserve.InstanceWarningChanged += h,
                    h => sysReserve.InstanceWarningChanged -= h,
                    this.OnSysReserveInstanceWarningChanged);

                this.AddTaggedDisposable(tag, subscription);
            }
        }

        private void OnSysReserveInstanceWarningChanged(object sender, EventArgs e)
        {
            // Senders that are not a SystemReserveSetting are ignored; the text update is posted
            // to the UI dispatcher at ContextIdle.
            if (sender is SystemReserveSetting sysReserve)
            {
                Livet.DispatcherHelper.UIDispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.ContextIdle,
                    new Action(() =>
                    {
                        this.RefreshSpotUniformWarningMessage(sysReserve);
                    }));
            }
        }

        private void RefreshSpotUniformWarningMessage(SystemReserveSetting sysReserve)
        {
            // 引数が null の場合は呼び出し元で排除する

            var text = string.Empty;

            // The text is set only when the spot uniformity group is displayed and the setting
            // reports an instance warning under this fixed code. For example, with the group null
            // the text is emptied even if the warning exists.
            if ((this.CurrentSpotUniform is not null)
                && sysReserve.TryGetInstanceWarning("E2930", out var message))
            {
                text = message;
            }

            this.SpotUniformWarningMessage = text;
        }
        #endregion

        #region システム予約情報の表示データ更新
        private void RefreshSystemReserveRelated(ManufactureSystemReserveInfo info)
        {
            if (info is null)
            {
                // With no info, all thirteen groups are cleared so the view shows none of them.
                this.CurrentPowerLimit = null;
                this.CurrentZModuleCorrection = null;
                this.CurrentGalvanoAlignment = null;
                this.CurrentAreaCorrection = null;
                this.CurrentGuideConfig = null;
                this.CurrentMarkingScale = null;
                this.CurrentGuideScale = null;
                this.CurrentDualConfig = null;
                this.CurrentMarkingAlignment = null;
                this.CurrentLaserTickle = null;
                this.CurrentGuideAlignment = null;
                this.CurrentSpotUniform = null;
                this.PowerMonitorCalibration = null;
                return;
            }

            // Each group wraps the same info with the model's property name list and passes it
            // through ResolveDisplayableObject, whose result may be null.
            var factory = SystemReservationViewPropertyNamesFactory.GetInstance();

            this.CurrentPowerLimit = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetPowerLimitPropertyNames(this._modelName)));
            this.CurrentZModuleCorrection = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetZModuleCorrectionPropertyNames(this._modelName)));
            this.CurrentGalvanoAlignment = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetGalvanoAlignPropertyNames(this._modelName)));
            this.CurrentAreaCorrection = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetAreaCorrectionPropertyNames(this._modelName)));
            this.CurrentGuideConfig = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetGuideConfigPropertyNames(this._modelName)));
            this.CurrentMarkingScale = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetMarkingScalePropertyNames(this._modelName)));
            this.CurrentGuideScale = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetGuideScalePropertyNames(this._modelName)));
            this.CurrentDualConfig = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetDualConfigPropertyNames(this._modelName)));
            this.CurrentMarkingAlignment = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetMarkingAlignPropertyNames(this._modelName)));
            this.CurrentLaserTickle = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetLaserTicklePropertyNames(this._modelName)));
            this.CurrentGuideAlignment = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetGuideAlignPropertyNames(this._modelName)));
            this.CurrentSpotUniform = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetSpotUniformPropertyNames(this._modelName)));
            // Only the spot uniformity group is initialized, right after it is assigned.
            this.CurrentSpotUniform?.Initialize();
            this.PowerMonitorCalibration = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetPowerMonitorCalibrationPropertyNames(this._modelName)));
        }
        #endregion

        #region Zモジュール
        private void ClearZModuleParam()
        {
            var param = this.CurrentManufactureParameters;
            if (param is null)
            {
                // With no parameters, the Z group is only cleared and nothing is sent to the
                // marker.
                this.CurrentZModuleCorrection = null;
                return;
            }

            // Ten Z fields are zeroed directly on the shown info, the same object the other groups
            // wrap.
            param.guide_config_zd = 0;
            param.zmo_correction_za = 0;
            param.zmo_correction_zb = 0;
            param.zmo_correction_zc = 0;
            param.zmo_correction_zd = 0;
            param.zmo_correction_zs = 0;
            param.zmo_setting_base_zd_value = 0;
            param.zmo_setting_far_zd_value = 0;
            param.zmo_setting_near_zd_value = 0;
            param.zmo_setting_fare_zd_value = 0;

            var factory = SystemReservationViewPropertyNamesFactory.GetInstance();
            // The Z group is rebuilt over the zeroed object so the display shows the new values.
            this.CurrentZModuleCorrection = this.ResolveDisplayableObject(new NameFilteredObject(param, factory.GetZModuleCorrectionPropertyNames(this._modelName)));

            // The parameters are sent only when the selected host is a LaserMarker, with false as
            // the second argument; ApplyZdValue passes true.
            if (SelectedHostHolder.SelectedHost is LaserMarker marker)
            {
                marker.ApplyZModuleParam(param.ReferencingSetting, false);
            }
        }

        private void ApplyZdValue()
        {
            // Nothing happens without a selected LaserMarker; with no current parameters, null is
            // passed as the setting.
            if (SelectedHostHolder.SelectedHost is LaserMarker marker)
            {
                var param = this.CurrentManufactureParameters;
                marker.ApplyZModuleParam(param?.ReferencingSetting, true);
            }
        }
        #endregion
    }
}
