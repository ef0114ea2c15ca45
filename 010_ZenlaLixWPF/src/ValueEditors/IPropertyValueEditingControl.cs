using System.Windows;

namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// 実際にプロパティへの入力を受け付け、入力値を参照元を通して返却するコントロールが提供するインタフェースを提供します。
    /// </summary>
    public interface IPropertyValueEditingControl : IControlTemplate
    {
        /// <summary>
        /// 現在プロパティエディタの対象となっている値を編集するコントロールを取得します。
        /// </summary>
        FrameworkElement TargetObject { get; }
        
        /// <summary>
        /// 現在のエディタコントロールが編集している値を保持する依存関係プロパティを取得します。
        /// </summary>
        DependencyProperty TargetProperty { get; }

        /// <summary>
        /// ターゲットとなっているコントロールの現在の値をエディタコントロールを通じて設定します。（例：GUIからこのエディタコントロールの操作でターゲットとなるコントロールに値が変更されたときに呼び出す)
        /// </summary>
        void UpdateTarget();
    }
}
