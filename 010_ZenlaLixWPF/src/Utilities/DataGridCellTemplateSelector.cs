/*
 * Chooses a cell template for each row item by building one through DataGridCellTemplateFactory
 * from the column setting given at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>DataGridのセルテンプレートを選択するクラスです。</summary>
    ///<remarks>XAMLの記述を可能な限り減らし、ダイナミックに生成します。</remarks>
    internal class DataGridCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; every call then falls through to
        /// the base selector, which returns null.
        /// </summary>
        private readonly DataGridColumnSetting setting = null;

        ///<summary>DataGridCellTemplateSelectorクラスの新しいインスタンスを初期化します。</summary>
        internal DataGridCellTemplateSelector()
        {
        }

        ///<summary>DataGridCellTemplateSelectorクラスの新しいインスタンスを初期化します。</summary>
        ///<param name="setting">DataGridColumnSetting クラスのインスタンス。</param>
        internal DataGridCellTemplateSelector(DataGridColumnSetting setting)
        {
            this.setting = setting;
        }

        ///<summary>テンプレートを選択します。</summary>
        ///<param name="item">項目。</param>
        ///<param name="container">コンテナー。</param>
        ///<returns>選択した DataTemplate。</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            //項目、DataTemplateを選択するための情報がない場合は、親に任せる。
            if ((null != item) && (null != this.setting))
            {
                // A new factory and a new DataTemplate are created on every call, so nothing is
                // cached between rows, and a null result from the factory is returned as is.
                DataGridCellTemplateFactory factory = new DataGridCellTemplateFactory();
                return factory.CreateCellTemplate(item, this.setting);
            }

            return base.SelectTemplate(item, container);
        }
    }
}
