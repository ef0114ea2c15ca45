/*
 * Decides Browsable for TrueTypeObject components, first by the shared MarkingObjectBase rules and
 * then by a fixed split of position and angle properties. All other names come back unchanged.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;

    using System.ComponentModel;

    /// <summary>
    /// TrueTypeObjectの動的プロパティ抑制クラス
    /// </summary>
    internal class XTrueTypeObjectConverter : XMarkObjectPropertyCollector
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

            // The IPlatformCompatibleObject rules are not consulted for this type.
            if (component is TrueTypeObject datum2)
            {
                var bool2 = this.ResolveBrowsable(datum2, descriptor);

                if (bool2.HasValue)
                {
                    return this.CreateDescriptor(descriptor, bool2.Value);
                }
            }

            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// TrueTypeObjectのBrowsable属性を解決する
        /// </summary>
        /// <param name="c">TrueTypeObject</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(TrueTypeObject c, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // nameof(LogoObject...) contributes only the names PositionX, PositionY and Angle.
                // These are forced browsable on the TrueType object and are therefore included
                // even if the converter does not list them.
                case nameof(LogoObject.PositionX):
                case nameof(LogoObject.PositionY):
                case nameof(LogoObject.Angle):
                    browsable = true;
                    return browsable;

                // TextCenterX, TextCenterY and BaseAngle are always hidden: the new descriptor is
                // non-browsable, so the base loop drops it whether or not the converter lists the
                // name.
                case nameof(TrueTypeObject.TextCenterX):
                case nameof(TrueTypeObject.TextCenterY):
                case nameof(TrueTypeObject.BaseAngle):
                    browsable = false;
                    return browsable;

                default:
                    return browsable;
            }
        }
    }
}
