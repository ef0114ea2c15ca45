/*
 * Picks a DataTemplate for an item from a list filled in XAML, matching by each template's
 * DataType and falling back to a template with no DataType.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>XAML位置に応じて、DataTemplateSelectorに登録されたDataTemplateを取得する機能を提供します。</summary>
    public class DynamicTemplateSelector : DataTemplateSelector
    {
        ///<summary>DynamicTemplateSelectorクラスの新しいインスタンスを初期化します。</summary>
        public DynamicTemplateSelector() : base()
        {
            // Starts with an empty list so XAML can add templates directly; the setter can still
            // replace it, even with null, which sends every call to the base selector.
            this.Templates = new DataTemplateCollection();
        }
        
        ///<summary>テンプレートを管理するコレクションを取得または設定します。</summary>
        public DataTemplateCollection Templates
        {
            get;
            set;
        }

        ///<summary>指定された項目とデータ テンプレートの要素に基づいて選択されたデータ テンプレートを返します。</summary>
        ///<param name="item">項目。</param>
        ///<param name="container">コンテナー。</param>
        ///<returns>データ テンプレート。</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            //container、Templatesがnullの場合は親に処理を任せる。
            if (container is UIElement && null != this.Templates && 0 <= this.Templates.Count)
            {
                //項目のクラスが、テンプレートに関連付けられたクラスである場合、そのテンプレートを返す。
                foreach (DataTemplate template in this.Templates.Where(t => (null != t.DataType && t.DataType is System.Type)))
                {
                    // Templates are tried in list order and IsInstanceOfType also matches
                    // subclasses. For example, with an Animal template listed before a Dog
                    // template, a Dog item gets the Animal template; a null item matches none, and
                    // a DataType that is not a Type is skipped.
                    if (((System.Type)template.DataType).IsInstanceOfType(item))
                        return template;
                }

                //関連付けられたテンプレートがない場合は、dataTypeがnullのテンプレートを返す。
                DataTemplate default_DataTemplate = this.Templates.FirstOrDefault(t => (null == t.DataType));
                // Only the first template with no DataType serves as the fallback; if there is
                // none, the base selector returns null.
                if (null != default_DataTemplate)
                    return default_DataTemplate;
            }

            //DataTemplateが見つからないため、親に任せる。
            return base.SelectTemplate(item, container);
        }
    }
}
