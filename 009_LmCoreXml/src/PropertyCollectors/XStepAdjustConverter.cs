namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;
    using System.ComponentModel;
    using LmCore.Xml.Utilities;

    /// <summary>
    /// StepAdjustSettingクラスの動的プロパティ抑制クラス
    /// </summary>
    internal class XStepAdjustConverter : LmCore.Xml.PropertyCollectors.Core.XPropertyCollector
    {
        /// <summary>
        /// プロパティ記述子をコンテキスト情報に応じて変換する
        /// </summary>
        /// <param name="component">記述子の元となっているコンポーネント</param>
        /// <param name="descriptor">オリジナルのプロパティ記述子</param>
        /// <returns>コンテキスト情報を反映したプロパティ記述子</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            // Components of any other type go straight to the base handling.
            if (component is StepAdjustSetting setting)
            {
                var bool1 = this.ResolveBrowsable(setting, descriptor);

                if (bool1.HasValue)
                {
                    return this.CreateDescriptor(descriptor, bool1.Value);
                }
            }

            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// StepAdjustSettingのBrowsable属性を解決する
        /// </summary>
        /// <param name="setting">StepAdjustSetting</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(StepAdjustSetting setting, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // Only the Adjust kind hides Z, and only in 3D mode. For MarkOff and any
                // other kind browsable stays null, so Z keeps its default handling.
                case nameof(StepAdjustSetting.Z):
                    switch (setting.AdjustKind)
                    {
                        case StepAdjustKind.Adjust:
                            browsable = !this.Context.MarkFile.Is3DMode();
                            break;

                        case StepAdjustKind.MarkOff:
                            break;
                    }

                    break;
            }

            return browsable;
        }
    }
}
