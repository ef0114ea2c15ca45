/*
 * Resolves browsable flags for EAN code objects, first through the base collector's
 * MarkingObjectBase and IPlatformCompatibleObject rules and then through this class's EAN rules.
 * The first bool wins and is passed to CreateDescriptor; if all return null, the base
 * ResolveDescriptor is used. The EAN rules cover Bidirection, the main and composite text offsets,
 * and the CC-C composite row count. They read the Context's platform compatibility mode and the
 * object's own flags.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// EAN Codeの項目属性情報の解決と生成を定義します。
    /// </summary>
    internal class XEanObjectConverter : XMarkObjectPropertyCollector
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

            if (component is IPlatformCompatibleObject platformObj && this.ResolveBrowsable(platformObj, descriptor) is bool platformI) {
                return this.CreateDescriptor(descriptor, platformI);
            }

            // バーコード固有のコンポーネントが取得できれば属性情報を弄る。
            if (component is EANCodeObject barcode && this.ResolveBrowsable(barcode, descriptor) is bool innerI) {
                return this.CreateDescriptor(descriptor, innerI);
            }

            // オブジェクトから取得したEANコード属性情報、プロパティに該当する属性情報がなければベースの属性情報を返す。
            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// 一次元バーコードのプロパティの解析、設定共通の属性情報を得ます。
        /// </summary>
        /// <param name="obj">テキストの属性情報を抽出する生情報。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。</returns>
        private bool? ResolveBrowsable(EANCodeObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            // A property outside these cases keeps browsable null, which makes ResolveDescriptor
            // fall back to the base.
            switch (descriptor.Name) {
                // Bidirectionは通信互換性がレーザ部型式の場合は無効です。
                case nameof(EANCodeObject.Bidirection):
                    // Only LpMSZCompat hides Bidirection.
                    browsable = this.Context.PlatformCompatibleMode != PlatformCompatibleMode.LpMSZCompat ? (bool?)true : false;
                    break;
                    // テキスト（人可読）オフセットX/Yは人可読が有効かつ、ISSN時以外の自動調整でない場合は有効です。
                    // 自動調整で場合はオフセットを入力では使用状況表示になります。
                case nameof(EANCodeObject.TextOffsetX):
                case nameof(EANCodeObject.TextOffsetY):
                    // Example: UseHumanReadable true with Kind Jan gives false whatever the
                    // auto-adjust flag is; any other Kind with auto adjust off gives true.
                    browsable = obj.UseHumanReadable && obj.Kind != BarcodeKind.Jan && !obj.IsHumanReadableAutoAdjust;
                    break;

                    // シンボル（複合部）人可読テキスト（複合部）はGS1-128CC-Cの場合有効。
                case nameof(EANCodeObject.CompositeTextOffsetX):
                case nameof(EANCodeObject.CompositeTextOffsetY):
                    // The composite offsets need a composite symbol with composite human-readable
                    // text on. They also depend on the main IsHumanReadableAutoAdjust flag, so
                    // auto adjust on hides both offset pairs.
                    browsable = (obj.IsComposite && obj.CompositeUseHumanReadable) && !obj.IsHumanReadableAutoAdjust;
                    break;

                // シンボル（複合部列数）人可読テキスト（複合部）はGS1-128CC-Cの場合有効。
                case nameof(EANCodeObject.CompositeRowsCCC):
                    // The row count is shown only for GS1-128 CC-C with CompositeMinimizeRow off;
                    // minimizing rows hides it.
                    browsable = obj.IsGS1_128_CC_C && !obj.CompositeMinimizeRow;
                    break;
            }

            return browsable;
        }
    }
}
