/*
 * Decides Browsable for QRCodeObject components by trying the shared MarkingObjectBase rules, then
 * the shared IPlatformCompatibleObject rules, then the QR code rules. The first non-null answer
 * produces a CreateDescriptor copy.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;

    using System.ComponentModel;

    /// <summary>
    /// QRCodeObjectの動的プロパティ抑制クラス
    /// </summary>
    internal class XQRCodeConverter : XMarkObjectPropertyCollector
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

            // The QR code rules run only if neither shared rule set had an answer for the property
            // name.
            if (component is QRCodeObject datum3)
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
        /// QRCodeObjectのBrowsable属性を解決する
        /// </summary>
        /// <param name="obj">QRCodeObject</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(QRCodeObject obj, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // SkipMarking is hidden only in LpMSZCompat compatibility mode. NotUsed, Lp400Compat and any
                // other mode show it.
                case nameof(QRCodeObject.SkipMarking):
                    // The compatibility mode comes from Context, so this rule can only be
                    // evaluated inside GetPropertyDescriptors.
                    browsable = this.Context.PlatformCompatibleMode != PlatformCompatibleMode.LpMSZCompat;
                    break;

                // nameof yields only the member name, so these cases match descriptors named
                // TextOffsetX or TextOffsetY whichever class declares them. They are shown only
                // with UseHumanReadable true and IsHumanReadableAutoAdjust false.
                case nameof(BarcodeObject.TextOffsetX):
                case nameof(BarcodeObject.TextOffsetY):
                    browsable = obj.UseHumanReadable && !obj.IsHumanReadableAutoAdjust;
                    break;
            }

            return browsable;
        }
    }
}
