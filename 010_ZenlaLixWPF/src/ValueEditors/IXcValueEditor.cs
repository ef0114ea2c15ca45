namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// プロパティエディタの参照に必要で最低限して定義します
    /// </summary>
    public interface IXcValueEditor
    {
        /// <summary>
        /// 上位プロパティグリッド
        /// </summary>
        Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid ParentPropertyGrid { get; }
    }
}
