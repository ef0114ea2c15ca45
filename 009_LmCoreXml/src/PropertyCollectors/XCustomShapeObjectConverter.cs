/*
 * Resolves browsable flags for custom shape objects using only the base collector's shared rules.
 * The MarkingObjectBase rules are tried first, then the IPlatformCompatibleObject rules, and the
 * first bool is passed to CreateDescriptor. When both return null, or the component is neither
 * type, the base ResolveDescriptor decides.
 */
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// カスタム形状の項目属性情報の解決と生成を定義します。
    /// </summary>
    internal class XCustomShapeObjectConverter : XMarkObjectPropertyCollector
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

            // Reached only when the MarkingObjectBase rules had no answer for this property.
            if (component is IPlatformCompatibleObject platformObj && this.ResolveBrowsable(platformObj, descriptor) is bool platformI) {
                return this.CreateDescriptor(descriptor, platformI);
            }

            // オブジェクトから取得したカスタム形状コンポーネント、プロパティに該当する属性情報がなければベースの属性情報を返す。
            return base.ResolveDescriptor(component, descriptor);
        }
    }
}
