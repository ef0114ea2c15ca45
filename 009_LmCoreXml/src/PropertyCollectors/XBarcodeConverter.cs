/*
 * Resolves a browsable flag, property by property, for one-dimensional barcode objects.
 * ResolveDescriptor asks three rule sets in order: the base collector's MarkingObjectBase rules,
 * then its IPlatformCompatibleObject rules, then this class's barcode rules. The first set that
 * returns a bool has that value passed with the descriptor to CreateDescriptor. When every set
 * returns null, the base ResolveDescriptor decides.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// バーコードの項目属性情報の解決と生成を定義します。
    /// </summary>
    internal class XBarcodeConverter : XMarkObjectPropertyCollector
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

            // A null from the earlier rules fails the `is bool` pattern, so control reaches here
            // only when they had no rule for this property.
            if (component is IPlatformCompatibleObject platformObj && this.ResolveBrowsable(platformObj, descriptor) is bool platformI) {
                return this.CreateDescriptor(descriptor, platformI);
            }

            // バーコード固有のコンポーネントが取得できれば属性情報を弄る。
            if (component is OneDimBarcodeObject barcode && this.ResolveBrowsable(barcode, descriptor) is bool innerI) {
                return this.CreateDescriptor(descriptor, innerI);
            }

            // オブジェクトから取得したバーコードコンポーネント、プロパティに該当する属性情報がなければベースの属性情報を返す。
            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// 一次元バーコードのプロパティの解析、設定共通の属性情報を得ます。
        /// </summary>
        /// <param name="obj">テキストの属性情報を抽出する生情報。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。</returns>
        private bool? ResolveBrowsable(OneDimBarcodeObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            // Only three names get a value here. Any other name leaves browsable null, so the
            // caller falls through to the next rule set or to the base.
            switch (descriptor.Name) {
                // Bidirectionは通信互換性がレーザ部型式の場合は無効です。
                case nameof(OneDimBarcodeObject.Bidirection):
                    // Only LpMSZCompat hides Bidirection. Every other compatibility mode shows it.
                    browsable = this.Context.PlatformCompatibleMode != PlatformCompatibleMode.LpMSZCompat ? (bool?)true : false;
                    break;
                    // テキスト（人可読）オフセットX/Yは人可読が有効かつ、ISSN時以外の自動調整でない場合は有効です。
                    // 自動調整で場合はオフセットを入力では使用状況表示になります。
                case nameof(OneDimBarcodeObject.TextOffsetX):
                case nameof(OneDimBarcodeObject.TextOffsetY):
                    // Example: UseHumanReadable true, auto adjust off and Kind Jan gives false;
                    // the same settings with any other Kind give true.
                    browsable = obj.UseHumanReadable && obj.Kind != BarcodeKind.Jan && !obj.IsHumanReadableAutoAdjust;
                    break;
            }

            return browsable;
        }
    }
}
