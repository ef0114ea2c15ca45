/*
 * Shows version, DIP switch and oscillator information taken from the environment setting, each
 * section through its own refresh method called by InternalRefreshContents. Each refresh keeps the
 * previous value, stores the new one, and raises a view refresh message when NeedsForceRefresh
 * reports it is needed. A null environment or a missing section clears the matching property. The
 * oscillator section is also gated by AllowOscillatorInfo, which UpdateLimitations sets, so limits
 * must be updated before a refresh for the gate to apply.
 */
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// バージョン情報画面の表示内容の管理機能を提供します。
    /// </summary>
    public class HiddenVersionInfoViewModel : EnvironmentSettingViewModelBase
    {
        /// <summary>
        /// Written only through the private property setters, which raise change notifications for
        /// the bound view.
        /// </summary>
        private VersionInfo versionInfoSetting;

        private DipSwitchInfo dipSwitchInfoSetting;

        private OscillatorInfo oscillatorInfoSetting;

        private bool allowOscillatorInfo;

        /// <summary>
        /// HiddenVersionInfoViewModel の新しいインスタンスを初期化します。
        /// </summary>
        public HiddenVersionInfoViewModel()
        {
        }

        /// <summary>
        /// 現在表示しているバージョン情報
        /// </summary>
        public VersionInfo CurrentVersionInfo
        {
            get
            {
                return this.versionInfoSetting;
            }

            private set
            {
                this.SetPropertyValue(value, ref this.versionInfoSetting, "CurrentVersionInfo");
            }
        }

        /// <summary>
        /// 現在表示しているレーザヘッドメーカの DIP スイッチ情報
        /// </summary>
        public DipSwitchInfo CurrentDipSwitchInfo
        {
            get
            {
                return this.dipSwitchInfoSetting;
            }

            private set
            {
                this.SetPropertyValue(value, ref this.dipSwitchInfoSetting, "CurrentDipSwitchInfo");
            }
        }

        /// <summary>
        /// 現在表示しているレーザヘッドメーカの発振器情報
        /// </summary>
        public OscillatorInfo CurrentOscillatorInfo
        {
            get
            {
                return this.oscillatorInfoSetting;
            }

            private set
            {
                this.SetPropertyValue(value, ref this.oscillatorInfoSetting, "CurrentOscillatorInfo");
            }
        }

        /// <summary>
        /// レーザヘッドメーカの発振器情報タブ表示可否
        /// </summary>
        public bool AllowOscillatorInfo
        {
            get
            {
                return this.allowOscillatorInfo;
            }

            private set
            {
                this.SetPropertyValue(value, ref this.allowOscillatorInfo, "AllowOscillatorInfo");
            }
        }

        /// <summary>
        /// 利用制限を更新します。
        /// </summary>
        internal override void UpdateLimitations()
        {
            var limitation = FunctionLimitChecker.Current;
            // The new value is read from the current function limits and is used by the next
            // RefreshOscillatorInfo; setting it does not by itself clear an oscillator value
            // already shown.
            this.AllowOscillatorInfo = limitation.IsSupported(FunctionLimitKeys.FLK_OSCILLATOR_INFO);
        }

        /// <summary>
        /// 指定された環境設定を使用して UI 表示を更新します。
        /// </summary>
        /// <param name="env">
        /// 使用する環境設定。
        /// </param>
        protected override void InternalRefreshContents(EnvironmentSetting env)
        {
            // The three sections are refreshed independently, so a missing section clears only its
            // own property.
            this.RefreshVersionInfo(env);
            this.RefreshDipSwitchInfo(env);
            this.RefreshOscillatorInfo(env);
        }

        /// <summary>
        /// バージョン情報を更新します。
        /// </summary>
        /// <param name="env">
        /// 使用する環境設定。
        /// </param>
        private void RefreshVersionInfo(EnvironmentSetting env)
        {
            var vi = env?.VersionInfoSetting;
            if (vi != null)
            {
                // The old value is captured before assignment so that NeedsForceRefresh can
                // compare old against new. The message asks the view to redraw the version
                // display, whereas a null section only clears the property and sends no message.
                var oldVersionInfo = this.CurrentVersionInfo;
                this.CurrentVersionInfo = vi;
                if (NeedsForceRefresh(oldVersionInfo, this.CurrentVersionInfo))
                {
                    this.RaiseMessage("MK_RefreshVersionInfo", new GenericInteractionMessage<bool>(true));
                }
            }
            else
            {
                this.CurrentVersionInfo = null;
            }
        }

        /// <summary>
        /// ディップスイッチ情報を更新します。
        /// </summary>
        /// <param name="env">
        /// 使用する環境設定。
        /// </param>
        private void RefreshDipSwitchInfo(EnvironmentSetting env)
        {
            var di = env?.DipSwitchInfo;
            if (di != null)
            {
                // Follows the same pattern as the version section, with its own message key.
                var oldDipSwitchInfo = this.CurrentDipSwitchInfo;
                this.CurrentDipSwitchInfo = di;
                if (NeedsForceRefresh(oldDipSwitchInfo, this.CurrentDipSwitchInfo))
                {
                    this.RaiseMessage("MK_RefreshDipSwitchInfo", new GenericInteractionMessage<bool>(true));
                }
            }
            else
            {
                this.CurrentDipSwitchInfo = null;
            }
        }

        /// <summary>
        /// 発振器情報を更新します。
        /// </summary>
        /// <param name="env">
        /// 使用する環境設定。
        /// </param>
        private void RefreshOscillatorInfo(EnvironmentSetting env)
        {
            var oi = env?.OscillatorInfo;
            // When oscillator info is not allowed, any value in the environment is ignored and the
            // property is cleared, so the tab shows nothing even if data exists.
            if (this.AllowOscillatorInfo && oi != null)
            {
                var oldOscillatorInfo = this.CurrentOscillatorInfo;
                this.CurrentOscillatorInfo = oi;
                if (NeedsForceRefresh(oldOscillatorInfo, this.CurrentOscillatorInfo))
                {
                    this.RaiseMessage("MK_RefreshOscillatorInfo", new GenericInteractionMessage<bool>(true));
                }
            }
            else
            {
                this.CurrentOscillatorInfo = null;
            }
        }
    }
}
