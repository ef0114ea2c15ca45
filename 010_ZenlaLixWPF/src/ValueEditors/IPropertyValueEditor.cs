using System.Windows;

namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// プロパティ値エディタの基底インタフェースを定義します。
    /// </summary>
    /// <typeparam name="THolder">プロパティエディタを複数起動した場合に、どのUIからの通知かを識別するための型</typeparam>
    /// <typeparam name="TEditingControl">プロパティ値エディタで返却する有効なエディタのコントロールの型</typeparam>
    public interface IPropertyValueEditor<THolder, TEditingControl> : IPropertyValueEditor
            where TEditingControl : IPropertyValueEditingControl
    {
        /// <summary>
        /// このエディタで保持されいる、プロパティを編集する対象を被参照側をバインドしたオブジェクトインスタンスを保持するDependencyObject型のプロパティ
        /// </summary>
        THolder Holder { get; }
        
        /// <summary>
        /// このエディタで保持されている、プロパティ値を直接編集するエディタコントロールを返します。
        /// </summary>
        TEditingControl EditingControl { get; }
    }
}
