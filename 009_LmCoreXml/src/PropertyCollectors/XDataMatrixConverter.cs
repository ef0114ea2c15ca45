/*
 * Resolves browsable flags for DataMatrix objects by trying, in order, the base collector's
 * MarkingObjectBase rules, its IPlatformCompatibleObject rules and this class's DataMatrix rules.
 * The first rule set that returns a bool has its value passed to CreateDescriptor; if all return
 * null, the base ResolveDescriptor is used. The DataMatrix rules read the Context's platform
 * compatibility mode and the object's human-readable flags.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// DataMatrixの項目属性情報の解決と生成を定義します。
    /// </summary>
    internal class XDataMatrixConverter : XMarkObjectPropertyCollector
    {
        /// <summary>
        /// 指定したコンポーネントに該当するプロパティ情報を解決します。
        /// </summary>
        /// <param name="component">TypeDescriptorに関連付けられたコンポーネント。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。 該当なしならnull。</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            // 共通のプロパティの可能性検討を先に判断する。
            if (component is MarkingObjectBase obj && this.ResolveBrowsable(obj, descriptor) is bool propI) {
                return this.CreateDescriptor(descriptor, propI);
            }

            // Earlier rule sets win, so a DataMatrix-specific rule below never overrides a
            // property that the shared rules have already decided.
            if (component is IPlatformCompatibleObject platformObj && this.ResolveBrowsable(platformObj, descriptor) is bool platformI) {
                return this.CreateDescriptor(descriptor, platformI);
            }

            // バーコード固有のコンポーネントが取得できれば属性情報を弄る。
            if (component is DataMatrixObject dm && this.ResolveBrowsable(dm, descriptor) is bool innerI) {
                return this.CreateDescriptor(descriptor, innerI);
            }

            // オブジェクトから取得したDataMatrix属性情報、プロパティに該当する属性情報がなければベースの属性情報を返す。
            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// DataMatrixのプロパティの解析、設定共通の属性情報を得ます。
        /// </summary>
        /// <param name="obj">テキストの属性情報を抽出する生情報。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。</returns>
        private bool? ResolveBrowsable(DataMatrixObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            // SkipMarking always gets true or false, because the conditional never yields null.
            // Names outside the three cases stay null.
            switch (descriptor.Name) {
                case nameof(DataMatrixObject.SkipMarking):
                    // Only LpMSZCompat hides SkipMarking. Every other compatibility mode shows it.
                    browsable = this.Context.PlatformCompatibleMode != PlatformCompatibleMode.LpMSZCompat ? (bool?)true : false;

                    break;
                // テキスト（人可読）オフセットX/Yは人可読が有効かつ、自動調整でない場合は有効です。
                // 自動調整で場合はオフセットを入力では使用状況表示になります。
                case nameof(DataMatrixObject.TextOffsetX):
                case nameof(DataMatrixObject.TextOffsetY):
                    // Unlike the one-dimensional barcode rule, there is no Kind check.
                    // Human-readable on with auto adjust off is enough: UseHumanReadable true and
                    // IsHumanReadableAutoAdjust false gives true.
                    browsable = obj.UseHumanReadable && !obj.IsHumanReadableAutoAdjust;

                    break;
            }

            return browsable;
        }
    }
}
