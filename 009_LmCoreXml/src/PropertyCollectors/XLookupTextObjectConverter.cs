/*
 * Decides Browsable for LookupTextObject components. The shared MarkingObjectBase and
 * IPlatformCompatibleObject rules are tried first and the LookupTextObject rules last. The first
 * rule set with an answer wins, and no answer leaves the descriptor unchanged.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;
    using LmCore.Utility;
    using System.ComponentModel;
    using LmCore.Xml.Utilities;

    /// <summary>
    /// LookupTextObjectの動的プロパティ抑制クラス
    /// </summary>
    internal class XLookupTextObjectConverter : XMarkObjectPropertyCollector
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

            if (component is LookupTextObject datum3)
            {
                var bool3 = this.ResolveBrowsable(datum3, descriptor);

                if (bool3.HasValue)
                {
                    return this.CreateDescriptor(descriptor, bool3.Value);
                }
            }

            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// LookupTextObjectのBrowsable属性を解決する
        /// </summary>
        /// <param name="obj">LookupTextObject</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(LookupTextObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                case nameof(TextObject.SpaceWidth):
                    // The mode comes from Context, which is set only during
                    // GetPropertyDescriptors. NotUsed shows SpaceWidth only for the Proportional1
                    // layout. Every other mode, including unlisted values through default, needs a
                    // proportional layout and a marking file at kerning level 1. Example:
                    // Lp400Compat with a proportional layout but MarkFile not at kerning level 1
                    // gives false.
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

                // Both row indexes are forced browsable. This returns a new descriptor, so the
                // base loop adds them even when the converter does not list them.
                case nameof(LookupTextObject.StartRowIndex):
                case nameof(LookupTextObject.EndRowIndex):
                    browsable = true;
                    break;
            }

            return browsable;
        }
    }
}
