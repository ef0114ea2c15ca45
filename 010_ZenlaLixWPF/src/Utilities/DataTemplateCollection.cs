using System.Collections.Generic;
using System.Windows;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>DataTemplateのコレクションクラスです。</summary>
    public class DataTemplateCollection : List<DataTemplate>
    {
        ///<summary>DataTemplateCollectionクラスの新しいインスタンスを初期化します。</summary>
        public DataTemplateCollection()
        {
        }
    }
}
