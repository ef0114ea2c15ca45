using System.Windows;
using System.Windows.Data;

namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// プロパティエディタに必要な値、参照元バインディング駆動に、適切な参照元のインスタンスを適用するのに必要な最低限のメンバを定義します。
    /// </summary>
    public interface IPropertyValueEditor : IControlTemplate
    {
        // プロパティ値エディタで保持されているプロパティのバインドするオブジェクト
        object BindingSource { get; }
        
        // プロパティ値エディタで保持されている変換器。
        IValueConverter Converter { get; }
    }

}
