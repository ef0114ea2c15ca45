/*
 * Resolves browsable flags for a GeneralSetting from the Context's flying mode and platform
 * compatibility mode and from the setting's trigger fields. ResolveDescriptor uses this rule when
 * it returns a bool and otherwise the XPropertyCollector base. TriggerDelayTime and TriggerMode
 * are shown only in STILL mode. The scan-repeat group gets a rule only in STILL mode, where it
 * needs a Continuous trigger. The Former* properties follow the platform compatibility mode.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// 全体設定の項目属性情報の解決と生成を定義します。
    /// </summary>
    internal class XGeneralSettingConverter : XPropertyCollector
    {
        /// <summary>
        /// 指定したコンポーネントに該当するプロパティ情報を解決します。
        /// </summary>
        /// <param name="component">TypeDescriptorに関連付けられたコンポーネント。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。 該当なしならnull。</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            if (component is MarkingData.GeneralSetting obj && this.ResolveBrowsable(obj, descriptor) is bool browsable) {
                return this.CreateDescriptor(descriptor, browsable);
            }

            // オブジェクトから取得した全体設定コンポーネント、プロパティに該当する属性情報がなければ基底クラスの属性情報を返す。
            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// 全体設定のプロパティの解析、設定共通の属性情報を得ます。
        /// </summary>
        /// <param name="setting">属性情報を抽出する生情報。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。</returns>
        private bool? ResolveBrowsable(MarkingData.GeneralSetting setting, PropertyDescriptor descriptor)
        {
            // STILL counts as normal marking. In any other flying mode the trigger pair is hidden
            // and the scan-repeat properties get no rule.
            var isNormalMode = this.Context.FlyingMode == FlyingModeOptions.STILL;
            bool? browsable = null;

            switch (descriptor.Name) {
                    // トリガーに関連する項目は通常マーキングの場合のみ使用可能です。
                case nameof(GeneralSetting.TriggerDelayTime):
                case nameof(GeneralSetting.TriggerMode):
                    browsable = isNormalMode;
                    break;

                    // 以前のバージョンと定義を合わせる項目です。
                case nameof(GeneralSetting.IsFormerOffsetSpecEnabled):
                case nameof(GeneralSetting.FormerTextKerning):
                    // default(PlatformCompatibleMode) is the enum's zero value, so these two are
                    // shown in every compatibility mode except that one.
                    browsable = this.Context.PlatformCompatibleMode != default(PlatformCompatibleMode);
                    break;

                // スキャン時のレーザモードとプラットフォーム互換モード機能のみ使用します。
                case nameof(GeneralSetting.FormerBarcodeDirection):
                case nameof(GeneralSetting.FormerBarcodeSkipMarking):
                    // These are shown only under LpMSZCompat.
                    browsable = this.Context.PlatformCompatibleMode == PlatformCompatibleMode.LpMSZCompat;
                    break;
                default:
                    // ここから先は通常マーキングの場合です。
                    if (isNormalMode) {
                        // Outside STILL mode these names keep browsable null, and the base decides
                        // them.
                        switch (descriptor.Name) {
                            // トリガモードへの制約入力使用時に操作が取得できる。
                            // トリガ入力ポートへの対象信号の割り込みがそのレイヤー付与の制御単位の始まり。
                            case nameof(MarkingData.GeneralSetting.AllowToStopHalfway):
                            case nameof(MarkingData.GeneralSetting.MinScanningTimes):
                            case nameof(MarkingData.GeneralSetting.IsMaxScanningTimesEnabled):
                            case nameof(MarkingData.GeneralSetting.ScanningInterval):
                                browsable = setting.TriggerMode == TriggerModeOptions.Continuous;
                                break;
                            case nameof(MarkingData.GeneralSetting.MaxScanningTimes):
                                // MaxScanningTimes also needs its enable flag. Example: STILL
                                // mode, TriggerMode Continuous and IsMaxScanningTimesEnabled false
                                // shows ScanningInterval but hides MaxScanningTimes; a
                                // non-Continuous trigger hides both.
                                browsable = setting.TriggerMode == TriggerModeOptions.Continuous && setting.IsMaxScanningTimesEnabled;
                                break;
                            default:
                                break;
                        }
                    }

                    break;
            }

            // null here means no rule, which sends ResolveDescriptor on to the base.
            return browsable;
        }
    }
}
