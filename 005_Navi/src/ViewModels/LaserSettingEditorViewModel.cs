/*
 * Drives the output-settings property grid. It shows the current file's LaserBaseSetting and gates
 * two dialog commands, smart setting and energy measurement. UpdateSelectedObject sets the object
 * and sets the two Allow flags from the function limits. Each command also needs a current file
 * and admin edit rights. After data manager processing that touched flying or general settings,
 * and after an energy measurement apply, a message asks the view to refresh the selected object.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LmCore;
using LmCore.Extensions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Livet.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    // Inside the namespace, so the CommonFeatures.MarkingDataManager property wins over the type of that name.
    using static LmCore.CommonFeatures;
    /// <summary>
    /// データ編集の出力設定タブ内にある設定項目の表示、編集画面のビューモデルクラスです。<br/>
    /// </summary>
    public class LaserSettingEditorViewModel : SettingPropertyGridViewModel
    {
        #region コマンド

        private ICommand _showSmartSettingEditorCommand;

        /// <summary>
        /// スマートセットを行うためのコマンドを取得します。<br/>
        /// </summary>
        public ICommand ShowSmartSettingEditorCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref _showSmartSettingEditorCommand,
                    p => this.ShowSmartSettingEditor(),
                    p => this.CanShowSmartSettingEditor());
            }
        }

        #endregion

        /// <summary>
        /// マーキングデータの所有オブジェクトを取得します。<br/>
        /// </summary>
        private object _selectedObject;

        /// <summary>
        /// プロパティの一覧を表示しているプロパティグリッドに対する
        /// オブジェクトを取得します。<br/>
        /// </summary>
        public override object SelectedObject
        {
            get { return _selectedObject; }
            protected set { SetPropertyValue(value, ref _selectedObject); }
        }

        protected override void UpdateSelectedObject(MarkingFile file)
        {
            // A null file, or a file without LaserBaseSetting, clears the object and both flags.
            var obj = file?.LaserBaseSetting;

            if (obj != null)
            {
                SelectedObject = obj;
                this.AllowSmartSetting = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_SMARTLASERSETTING);
                var hostStatus = HostStatusMonitor.GetInstance().HostStatus;
                // Energy measurement is enabled only for an online host. Otherwise
                // AllowEnergyMeasurement keeps whatever value it had.
                if (hostStatus != null && hostStatus.ConnectionType == HostConnectionType.Online)
                {
                    this.AllowEnergyMeasurement = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.MeasureEnergyDensityConfig);
                }
            }
            else
            {
                SelectedObject = null;
                AllowSmartSetting = false;
                AllowEnergyMeasurement = false;
            }
        }

        protected override void OnDataManagerEndProcessInternal(object sender, EndProcessEventArgs e)
        {
            // The base handling runs first, then the refresh check below.
            base.OnDataManagerEndProcessInternal(sender, e);

            // Nothing is shown, so there is nothing to refresh.
            if (SelectedObject == null)
            {
                return;
            }

            var targets = e.Targets;
            if (targets == null || targets.Count == 0)
            {
                return;
            }

            // 外部で設定ファイルを読み込んだ場合があるため、
            // 画面上部の出力設定に関連する部品を更新する
            bool needsUpdate = false;
            // Matches FlyingSettingBase and any type derived from it, and the is test below
            // matches GeneralSetting the same way. Any match leads to a single refresh.
            if (e.Targets.Any((t) => typeof(FlyingSettingBase).IsAssignableFrom(t.GetType())))
            {
                needsUpdate = true;
            }

            if (e.Targets.Any((t) => t is GeneralSetting))
            {
                needsUpdate = true;
            }

            if (needsUpdate)
            {
                this.ForceRefreshObject();
            }
        }

        #region コマンド

        private ICommand showEnergyMeasureEditorCommand;

        /// <summary>
        /// 照射量測定を行うためのコマンドを取得します。<br/>
        /// </summary>
        public ICommand ShowEnergyMeasureEditorCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref showEnergyMeasureEditorCommand,
                    p => this.ShowEnergyMeasureEditor(),
                    p => this.CanShowEnergyMeasureEditor());
            }
        }
        #endregion

        private bool _allowSmartSetting;

        public bool AllowSmartSetting
        {
            get { return _allowSmartSetting; }
            private set { SetPropertyValue(value, ref _allowSmartSetting); }
        }

        private bool _allowEnergyMeasurement;

        public bool AllowEnergyMeasurement
        {
            get { return _allowEnergyMeasurement; }
            private set { SetPropertyValue(value, ref _allowEnergyMeasurement); }
        }

        public LaserSettingEditorViewModel()
        {
        }

        private bool CanShowSmartSettingEditor()
        {
            // The flag set by UpdateSelectedObject is checked before the file, so a disallowed
            // feature never queries the data manager.
            if (!this.AllowSmartSetting)
            {
                return false;
            }

            var targetFile = MarkingDataManager.GetCurrentFile();

            return CanEditFileContents(targetFile);
        }

        private bool CanShowEnergyMeasureEditor()
        {
            if (!this.AllowEnergyMeasurement)
            {
                return false;
            }

            var targetFile = MarkingDataManager.GetCurrentFile();

            return CanEditFileContents(targetFile);
        }

        /// <summary>
        /// Both dialogs need a current file and need CommonFeatures.CanEditByAdmin to be true.
        /// </summary>
        private bool CanEditFileContents(MarkingFile targetFile)
        {
            if (targetFile == null)
            {
                return false;
            }

            if (!CommonFeatures.CanEditByAdmin)
            {
                return false;
            }

            return true;
        }

        private void ShowSmartSettingEditor()
        {
            // Checked again because Execute can run without a prior CanExecute check.
            if (!this.CanShowSmartSettingEditor())
            {
                return;
            }

            // The view model is disposed as soon as RaiseMessage returns, so the view must be
            // finished with it within that call.
            using (var viewModel = new SmartSettingEditorViewModel())
            {
                var message = new GenericInteractionMessage<object>(viewModel);
                RaiseMessage("MK_ShowSmartSettingEditor", message);
            }
        }

        private void ShowEnergyMeasureEditor()
        {
            if (!this.CanShowEnergyMeasureEditor())
            {
                return;
            }

            using (var viewModel = new EnergyMeasureEditorViewModel())
            {
                // Initialize runs before the view receives the view model.
                viewModel.Initialize();
                // After the dialog applies its values, the grid is refreshed the same way as after
                // external setting loads.
                viewModel.EndApplyAction = () => this.ForceRefreshObject();
                var message = new GenericInteractionMessage<object>(viewModel);
                RaiseMessage("MK_ShowEnergyMeasureEditor", message);
            }
        }

        private void ForceRefreshObject()
        {
            // The payload is just true. The view listening on MK_RefreshSelectedObject does the
            // refresh.
            var message = new GenericInteractionMessage<bool>(true);
            RaiseMessage("MK_RefreshSelectedObject", message);
        }
    }
}
