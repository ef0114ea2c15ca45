/*
 * View model for the tool operation settings dialog. Initialize loads the monitor refresh settings
 * and the current basic app config into one ToolOperationSettings object, exposed as
 * CurrentSettings. It keeps a copy as the PreviousSettings baseline. Apply is enabled while the
 * two differ under the != comparison; it writes the current values back to both stores and
 * rebuilds the baseline. Close asks the view to close the window through WindowCloseRequest.
 */
using System.ComponentModel;
using System.Windows.Input;
using LmCore;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>ツールの表示・操作に関する各種設定の設定画面です。</summary>
    public class ToolOperationSettingDialogViewModel : ViewModelBase, IWindowCloseRequester
    {
        private ICommand applyCommand;
        private ICommand closeCommand;

        /// <summary>コンストラクタです。</summary>
        public ToolOperationSettingDialogViewModel()
        {
        }

        /// <summary>対象ウィンドウを閉じるよう要求するイベントです。</summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ページ遷移に応じて対象ウィンドウが閉じられるかどうかの判定値を取得します。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            // Always true.
            get
            { return true; }
        }

        /// <summary>設定値を適用するコマンド取得プロパティです。</summary>
        public ICommand ApplyCommand
        {
            get
            {
                return this.CreateRelayCommand(ref applyCommand,
                                               p => Apply(),
                                               p => CanApply());
            }
        }

        /// <summary>ウインドウを閉じるコマンド取得プロパティです。</summary>
        public ICommand CloseCommand
        {
            get
            {
                return CreateRelayCommand(ref closeCommand,
                                          p => CloseWindow(),
                                          p => CanCloseWindow());
            }
        }

        /// <summary>操作可能なツールの設定ViewModelを取得するプロパティです。</summary>
        public ToolOperationSettings CurrentSettings
        {
            get { return this.GetChildren<ToolOperationSettings>(); }
            private set { this.SetChildren(value, nameof(CurrentSettings), true); }
        }

        /// <summary>設定適用前の情報を保持した設定ViewModelを取得するプロパティです。</summary>
        private ToolOperationSettings PreviousSettings
        {
            get { return this.GetChildren<ToolOperationSettings>(); }
            set { this.SetChildren(value, nameof(PreviousSettings), false); }
        }

        /// <summary>初期化処理を行います。</summary>
        public void Initialize()
        {
            ToolOperationSettings settings = this.Read();
            if (null == settings)
            { settings = new ToolOperationSettings(); }

            this.CurrentSettings = settings;
            // The baseline comes from CreatePreviousSettings and is what CanApply compares
            // CurrentSettings against.
            this.PreviousSettings = CreatePreviousSettings(settings);
        }

        /// <summary>設定値の適用が可能かどうかを判定します。</summary>
        /// <returns>設定値の適用が可能な場合はtrue。それ以外はfalse。</returns>
        private bool CanApply()
        {
            // Apply is enabled whenever the current settings and the baseline differ under the !=
            // operator.
            return (this.CurrentSettings != this.PreviousSettings);
        }

        /// <summary>設定値の適用を行います。</summary>
        private void Apply()
        {
            if (this.CanApply() == false)
            { return; }

            this.Save(this.CurrentSettings);
            // After saving, the baseline is rebuilt from the saved values, so later comparisons
            // are made against what was just written.
            this.PreviousSettings = CreatePreviousSettings(this.CurrentSettings);
        }

        /// <summary>
        /// 入力データの複製を作成します。
        /// </summary>
        /// <param name="source">複製対象データ。</param>
        /// <returns>複製データ。</returns>
        private ToolOperationSettings CreatePreviousSettings(ToolOperationSettings source)
        {
            // A null source or a null clone falls back to a new default ToolOperationSettings, so
            // the baseline is never null.
            ToolOperationSettings newInstance = source?.CreateClone<ToolOperationSettings>();
            if (null == newInstance)
            { newInstance = new ToolOperationSettings(); }

            return newInstance;
        }

        /// <summary>設定値の読み込みを行います。</summary>
        private ToolOperationSettings Read()
        {
            ToolOperationSettings settings = new ToolOperationSettings();
            try
            {
                // Either source may be absent because of the null-conditional call. Each clone
                // passed to SetFrom is disposed when its using block ends, and using on a null
                // value does nothing.
                using (var monitorRefreshSetting = CommonFeatures.MonitorRefreshSettings?.CreateClone<MonitorRefreshSettings>())
                {
                    settings.SetFrom(monitorRefreshSetting);
                }

                using (var appConfig = BasicAppConfigHelper.GetInstance().GetCurrent()?.CreateClone<BasicAppConfig>())
                {
                    settings.SetFrom(appConfig);
                }
            }
            catch
            {
                // On any failure the partly filled settings object is disposed before the
                // exception propagates, so Initialize gets either a filled object or an exception.
                settings?.Dispose();
                throw;
            }

            return settings;
        }

        /// <summary>設定値の書き込みを行います。</summary>
        /// <param name="newData">保存するための設定値。書き込み用の新しい設定値。</param>
        private void Save(ToolOperationSettings newData)
        {
            // Values are written into a fresh MonitorRefreshSettings, merged into the live
            // instance held by CommonFeatures when one exists, and then saved through the helper.
            // The temporary object is disposed afterwards.
            using (var monitorRefreshSetting = new MonitorRefreshSettings())
            {
                newData.SetTo(monitorRefreshSetting);

                var currentMonitorRefreshSettings = CommonFeatures.MonitorRefreshSettings;
                if (null != currentMonitorRefreshSettings)
                { currentMonitorRefreshSettings.Merge(monitorRefreshSetting); }

                MonitorRefreshSettingsHelper.GetInstance().SaveMonitorRefreshSetting(monitorRefreshSetting);
            }

            // The app config is handled after the monitor settings; it is built from the new data
            // and made current through BasicAppConfigHelper.
            using (var appConfig = new BasicAppConfig())
            {
                newData.SetTo(appConfig);
                BasicAppConfigHelper.GetInstance().SetCurrent(appConfig);
            }
        }

        /// <summary>現在ウィンドウを閉じることが可能であるかどうかを判定します。</summary>
        /// <returns>現在ウィンドウを閉じることが可能な場合はtrue。それ以外はfalse</returns>
        private bool CanCloseWindow()
        {
            return true;
        }

        /// <summary>ウィンドウを閉じる事を要求します。</summary>
        private void CloseWindow()
        {
            // Cancel starts as false; with no subscriber, nothing is raised.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>現在のViewにウィンドウを閉じる事を要求します。</summary>
        /// <param name="sender">イベントを送信したコントロール。</param>
        /// <param name="e">キャンセルイベントの引数。</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
