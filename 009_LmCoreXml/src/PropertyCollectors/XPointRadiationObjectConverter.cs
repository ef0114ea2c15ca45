/*
 * Applies only the shared MarkingObjectBase and IPlatformCompatibleObject Browsable rules, in that
 * order, to components whose TypeConverter type is named PointRadiationObjectConverter. It has no
 * rules for the object's own properties.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;

    using System.ComponentModel;

    /// <summary>
    /// XPointRadiationObjectの動的プロパティ抑制クラス
    /// </summary>
    internal class XPointRadiationObjectConverter : XMarkObjectPropertyCollector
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

            // Properties that neither rule set covers come back unchanged, so they stay only if
            // the converter lists them.
            return base.ResolveDescriptor(component, descriptor);
        }
    }
}
