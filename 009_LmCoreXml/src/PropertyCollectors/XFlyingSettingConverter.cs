/*
 * Resolves browsable flags for a FlyingSetting from the Context's flying mode and flying trigger
 * mode and from the setting's own OverrideFlags. ResolveDescriptor uses this class's rule when it
 * returns a bool and otherwise the XPropertyCollector base. Mode is always hidden. In STILL mode
 * no other property gets a rule here. In any other mode the fixed flying parameters are hidden and
 * the overridable ones follow their override flag bits.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// フライング設定の項目属性情報の解決と生成を定義します。
    /// </summary>
    internal class XFlyingSettingConverter : XPropertyCollector
    {
        /// <summary>
        /// 指定したコンポーネントに該当するプロパティ情報を解決します。
        /// </summary>
        /// <param name="component">TypeDescriptorに関連付けられたコンポーネント。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。 該当なしならnull。</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            // Any component other than a FlyingSetting, or a null rule, goes straight to the base.
            if (component is FlyingSetting obj && this.ResolveBrowsable(obj, descriptor) is bool browsable) {
                return this.CreateDescriptor(descriptor, browsable);
            }

            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// フライング設定のプロパティの解析、設定共通の属性情報を得ます。
        /// </summary>
        /// <param name="setting">属性情報を抽出する生情報。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。</returns>
        private bool? ResolveBrowsable(FlyingSetting setting, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            // Mode is checked first, so it is hidden in every flying mode, STILL included.
            if (descriptor.Name == nameof(FlyingSetting.Mode)) {
                // フライングモードのプロパティは常に使用不可です。
                browsable = false;
            } else if (this.Context.FlyingMode != FlyingModeOptions.STILL) {
                // The trigger mode is read once here and is used only by the MarkingInterval case.
                var trigger = this.Context.FlyingTriggerMode;

                switch (descriptor.Name) {
                    // フライングモード決定があるのでこの関連のオーバーライドプロパティは使用不可です。
                    case nameof(FlyingSetting.Direction):
                    case nameof(FlyingSetting.DelayDistance):
                    case nameof(FlyingSetting.Trigger):
                    case nameof(FlyingSetting.EncoderSignal):
                    case nameof(FlyingSetting.EncoderPulse):
                    case nameof(FlyingSetting.AutoEncoderDistance):
                        browsable = false;
                        break;
                    case nameof(FlyingSetting.MarkingInterval):
                        // With any other trigger mode, browsable stays null and the base decides
                        // MarkingInterval.
                        if (trigger == FlyingTriggerOptions.EQUAL_INTERVAL) {
                            browsable = setting.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.MarkingInterval);
                        }

                        break;
                    case nameof(FlyingSetting.LineSpeed):
                        // Each overridable property is shown only when its own bit is set. For
                        // example, OverrideFlags holding just LineSpeed shows LineSpeed and hides
                        // WorkReferencePosition, MarkingStartPosition and QualityAdjustment.
                        browsable = setting.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.LineSpeed);
                        break;
                    case nameof(FlyingSetting.WorkReferencePosition):
                        browsable = setting.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.WorkReferencePosition);
                        break;
                    case nameof(FlyingSetting.MarkingStartPosition):
                        browsable = setting.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.MarkingStartPosition);
                        break;
                    case nameof(FlyingSetting.QualityAdjustment):
                        browsable = setting.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.QualityAdjustment);
                        break;
                }
            }

            return browsable;
        }
    }
}
