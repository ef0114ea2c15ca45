/*
 * Decides Browsable for ObjectGroup components from the property name and from the 3D mode of the
 * marking file held in Context. Properties without a rule are returned unchanged.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;
    using LmCore.Xml.PropertyCollectors.Core;
    using System.ComponentModel;
    using LmCore.Xml.Utilities;

    /// <summary>
    /// ObjectGroupの動的プロパティ抑制クラス
    /// </summary>
    internal class XObjectGroupConverter : XPropertyCollector
    {
        /// <summary>
        /// プロパティ記述子をコンテキスト情報に応じて変換する
        /// </summary>
        /// <param name="component">記述子の元となっているコンポーネント</param>
        /// <param name="descriptor">オリジナルのプロパティ記述子</param>
        /// <returns>コンテキスト情報を反映したプロパティ記述子</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            // A component of any other type falls straight through to the unchanged descriptor.
            if (component is ObjectGroup datum)
            {
                var bool1 = this.ResolveBrowsable(datum, descriptor);

                if (bool1.HasValue)
                {
                    return this.CreateDescriptor(descriptor, bool1.Value);
                }
            }

            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// ObjectGroupのBrowsable属性を解決する
        /// </summary>
        /// <param name="c">ObjectGroup</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(ObjectGroup c, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // Type is forced browsable, so it appears even when the converter does not list
                // it.
                case nameof(ObjectGroup.Type):
                    browsable = true;
                    break;

                // PositionZ and RelatedThreeDimensionalShapeId are exclusive: in 3D mode only the
                // shape id is shown, otherwise only PositionZ.
                case nameof(ObjectGroup.PositionZ):
                    browsable = !this.Context.MarkFile.Is3DMode();
                    break;

                case nameof(ObjectGroup.RelatedThreeDimensionalShapeId):
                    browsable = this.Context.MarkFile.Is3DMode();
                    break;
            }

            return browsable;
        }
    }
}
