using System;

namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// コントロールテンプレートが適用されたことを通知するインタフェースを定義します。
    /// </summary>
    public interface IControlTemplate
    {
        /// <summary>
        /// テンプレートが適用された時に発生します。
        /// </summary>
        event EventHandler TemplateApplied;
    }
}
