/*
 * Builds the descriptor for the ID property of a CustomShapeElement with a browsable value of
 * true. Every other property, and every other component type, is resolved by the
 * XPropertyCollector base.
 */
using System.ComponentModel;
using LmCore.Xml.PropertyCollectors.Core;

namespace LmCore.Xml.PropertyCollectors
{
    /// <summary>
    /// カスタム形状の要素項目属性情報の解決と生成を定義します。 カスタム要素IDの廃止をXMLファイル解析段で反映させます。
    /// </summary>
    internal class XCustomShapeElementConverter : XPropertyCollector
    {
        /// <summary>
        /// 指定したコンポーネントに該当するプロパティ情報を解決します。
        /// </summary>
        /// <param name="component">TypeDescriptorに関連付けられたコンポーネント。</param>
        /// <param name="descriptor">属性情報を抽出するプロパティ。</param>
        /// <returns>属性情報を抽出したプロパティ情報。 該当なしならnull。</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            // Only a CustomShapeElement whose property has a rule gets a built descriptor; other
            // component types, and a null from ResolveBrowsable, fall through to the base.
            if (component is MarkingData.CustomShapeElement obj && this.ResolveBrowsable(obj, descriptor) is bool isResolving) {
                return this.CreateDescriptor(descriptor, isResolving);
            }

            // オブジェクトから取得したカスタム形状要素コンポーネント、プロパティに該当する属性情報がなければ基底クラスの属性情報を返す。
            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// カスタム要素プロパティの廃止情報を宣言します。
        /// </summary>
        /// <param name="c">プロパティをもつコンポーネント。</param>
        /// <param name="descriptor">提供するプロパティ記述子。</param>
        /// <returns>解析用記述子のプロパティ展開許可の情報。</returns>
        private bool? ResolveBrowsable(MarkingData.CustomShapeElement c, PropertyDescriptor descriptor)
        {
            bool? browsable = null;
            // ID is the single name with a rule, and its value is always true; every other name
            // returns null.
            switch (descriptor.Name) {
                case nameof(MarkingData.CustomShapeElement.ID):
                    browsable = true;
                    break;
            }

            return browsable;
        }
    }
}
