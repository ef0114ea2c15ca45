/*
 * Decides Browsable for properties of LogoObject components. ResolveDescriptor asks three rule
 * sets in a fixed order: the shared MarkingObjectBase rules, then the shared
 * IPlatformCompatibleObject rules, then the LogoObject rules below. The first set that returns a
 * value produces a copy through CreateDescriptor. When none does, the descriptor goes back
 * unchanged.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;

    using System.ComponentModel;

    /// <summary>
    /// LogoObjectの動的プロパティ抑制クラス
    /// </summary>
    internal class XLogoConverter : XMarkObjectPropertyCollector
    {
        /// <summary>
        /// プロパティ記述子をコンテキスト情報に応じて変換する
        /// </summary>
        /// <param name="component">記述子の元となっているコンポーネント</param>
        /// <param name="descriptor">オリジナルのプロパティ記述子</param>
        /// <returns>コンテキスト情報を反映したプロパティ記述子</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            if (component is MarkingObjectBase datum1)
            {
                var bool1 = this.ResolveBrowsable(datum1, descriptor);

                if (bool1.HasValue)
                {
                    return this.CreateDescriptor(descriptor, bool1.Value);
                }
            }

            if (component is IPlatformCompatibleObject datum2)
            {
                var bool2 = this.ResolveBrowsable(datum2, descriptor);

                if (bool2.HasValue)
                {
                    return this.CreateDescriptor(descriptor, bool2.Value);
                }
            }

            if (component is LogoObject datum3)
            {
                var bool3 = this.ResolveBrowsable(datum3, descriptor);

                if (bool3.HasValue)
                {
                    return this.CreateDescriptor(descriptor, bool3.Value);
                }
            }

            // An unchanged descriptor is kept by the base loop only if the converter lists the
            // property.
            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// LogoのBrowsable属性を解決する
        /// </summary>
        /// <param name="obj">Logo</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(LogoObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // FileType is hidden in every case, because the base loop always drops a new
                // non-browsable descriptor.
                case nameof(LogoObject.FileType):
                    browsable = false;
                    break;

                case nameof(LogoObject.DxfLayers):
                    // DxfLayers gets a rule only for file types that
                    // IsIntermediateDataSupportedType accepts, and is then shown only while
                    // IsFixedVecConvertParameterResolved is false. Other file types leave it null
                    // with default handling. Example: a supported type with the parameter resolved
                    // gives false, so DxfLayers is hidden.
                    if (LogoFileTypeExtention.IsIntermediateDataSupportedType(obj.FileType))
                    {
                        browsable = !obj.IsFixedVecConvertParameterResolved;
                    }

                    break;
            }

            return browsable;
        }
    }
}
