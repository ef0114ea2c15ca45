/*
 * Decides Browsable for TextObject components with two rule sets in order: the shared
 * MarkingObjectBase rules, then the TextObject rule for SpaceWidth. The IPlatformCompatibleObject
 * rules used by other mark-object collectors are not consulted here, so FormerObjectNumber1,
 * FormerObjectNumber2 and LayerId keep default handling.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;
    using LmCore.Utility;
    using System.ComponentModel;
    using LmCore.Xml.Utilities;

    /// <summary>
    /// TextObjectの動的プロパティ抑制クラス
    /// </summary>
    internal class XTextConverter : XMarkObjectPropertyCollector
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

            // Reached only when the MarkingObjectBase rules return null for the name.
            if (component is TextObject datum2)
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
        /// TextObjectのBrowsable属性を解決する
        /// </summary>
        /// <param name="obj">TextObject</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(TextObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                case nameof(TextObject.SpaceWidth):
                    // NotUsed shows SpaceWidth only for the Proportional1 layout. Lp400Compat,
                    // LpMSZCompat and any other value need a proportional layout and MarkFile at
                    // kerning level 1. Example: NotUsed with any layout other than Proportional1
                    // gives false and hides it.
                    switch (this.Context.PlatformCompatibleMode)
                    {
                        case PlatformCompatibleMode.NotUsed:
                            browsable = obj.Layout == TextLayout.Proportional1;
                            return browsable;

                        case PlatformCompatibleMode.Lp400Compat:
                        case PlatformCompatibleMode.LpMSZCompat:
                        default:
                            browsable = obj.Layout.IsProportional()
                               && this.Context.MarkFile.IsKerningLevel1();
                            return browsable;
                    }

                default:
                    // Every property other than SpaceWidth returns null and keeps default
                    // handling.
                    return browsable;
            }
        }
    }
}
