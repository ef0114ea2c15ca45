/*
 * Resolves browsable flags for a LaserBaseSetting from the machine parameters on the Context, the
 * marking file's seamless-loop permission, and the setting's own point and loop flags.
 * ResolveDescriptor uses this rule when it returns a bool and otherwise the XPropertyCollector
 * base. Frequency and pulse properties follow the machine parameters. Start, end and preparation
 * properties are hidden once a seamless loop is both allowed and turned on.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// レーザ基本設定の項目属性情報の解決と生成を定義します。
    /// </summary>
    internal class XLaserBaseSettingConverter : XPropertyCollector
    {
        /// <summary>
        /// 指定したコンポーネントに該当するプロパティ情報を解決します。
        /// </summary>
        /// <param name="component">TypeDescriptorに関連付けられたコンポーネント。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。 該当なしならnull。</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            if (component is LaserBaseSetting obj && this.ResolveBrowsable(obj, descriptor) is bool browsable) {
                return this.CreateDescriptor(descriptor, browsable);
            }

            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// レーザ基本設定のプロパティの解析、設定共通の属性情報を得ます。
        /// </summary>
        /// <param name="setting">属性情報を抽出する生情報。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。</returns>
        /// <exception cref="NotSupportedException">機種情報が未挿入です。</exception>
        private bool? ResolveBrowsable(LaserBaseSetting setting, PropertyDescriptor descriptor)
        {
            // Machine parameters must be on the Context before any LaserBaseSetting property is
            // resolved. The check runs before the switch, so even a name with no rule throws when
            // they are absent.
            var mp = this.Context.MachineParams ?? throw new NotSupportedException("機種情報を確定した上で呼び出してください");
            bool? browsable = null;

            switch (descriptor.Name) {
                case nameof(LaserBaseSetting.StartPointBarcode):
                case nameof(LaserBaseSetting.EndPointBarcode):
                    // Example: AllowSeamlessLoop true and IsSeamlessLoop true hides both barcode
                    // points even with PointDetailBarcode on; with the loop off, they follow
                    // PointDetailBarcode.
                    browsable = setting.PointDetailBarcode && (!this.AllowSeamlessLoop() || !setting.IsSeamlessLoop);
                    break;
                case nameof(LaserBaseSetting.LaserFrequency):
                    // LaserFrequency and PulseCycle3 are exclusive: exactly one of them is shown,
                    // chosen by IsDefinedLaserFrequencies.
                    browsable = mp.IsDefinedLaserFrequencies;
                    break;
                case nameof(LaserBaseSetting.PulseCycle3):
                    browsable = !mp.IsDefinedLaserFrequencies;
                    break;
                case nameof(LaserBaseSetting.PulseWidth):
                    browsable = mp.IsDefinedArrayOfPulseWidth;
                    break;
                case nameof(LaserBaseSetting.IsSeamlessLoop):
                    browsable = this.AllowSeamlessLoop();
                    break;
                case nameof(LaserBaseSetting.StartPoint):
                case nameof(LaserBaseSetting.EndPoint):
                case nameof(LaserBaseSetting.PrepRun):
                case nameof(LaserBaseSetting.PointDetailBarcode):
                    // シームレスループ時は使用不可です。
                    browsable = !this.AllowSeamlessLoop() || !setting.IsSeamlessLoop;
                    break;
            }

            return browsable;
        }

        /// <summary>
        /// 現在の文脈情報でシームレスループ時の制限項目を有効化にするべきか確認します。
        /// </summary>
        /// <returns>有効化しければ、true。</returns>
        private bool AllowSeamlessLoop()
        {
            // The permission comes from the MarkingFile set on the Context, so MarkFile must be
            // assigned before these rules run.
            return this.Context.MarkFile.AllowSeamlessLoop();
        }
    }
}
