/*
 * Describes one custom sort rule for a DataGrid column: the member path to sort on, a non-generic
 * IComparer, and whether empty data is excluded. All three are dependency properties, so each can
 * be set or bound in XAML.
 */
using System.Collections;
using System.Dynamic;
using System.Windows;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>DataGrid のユーザー定義のソートを行うためのクラスです。</summary>
    public class DataGridCustomSortSetting : DependencyObject
    {
        /// <summary>SortMemberPath プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty SortMemberPathProperty 
            = DependencyProperty.Register("SortMemberPath", typeof(string), typeof(DataGridCustomSortSetting), new PropertyMetadata(string.Empty));

        /// <summary>SortComparer プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty SortComparerProperty 
            = DependencyProperty.Register("SortComparer", typeof(IComparer), typeof(DataGridCustomSortSetting), new PropertyMetadata(null));

        /// <summary>IsIgnoreEmptyData プロパティの識別子を表します。</summary>
        public static readonly DependencyProperty IsIgnoreEmptyDataProperty 
            = DependencyProperty.Register("IsIgnoreEmptyData", typeof(bool), typeof(DataGridCustomSortSetting), new PropertyMetadata(false));

        ///<summary>DataGridCustomSortSettingクラスの新規インスタンスを初期化します。</summary>
        public DataGridCustomSortSetting()
        {
        }

        ///<summary>ソートの基準にするValueMemberPathを取得または設定します。</summary>
        public string SortMemberPath
        {
            // Defaults to an empty string.
            get { return (string)GetValue(SortMemberPathProperty); }
            set { SetValue(SortMemberPathProperty, value); }
        }

        ///<summary>このクラスで行うソート比較を判定する IComparer を取得または設定します。</summary>
        public IComparer SortComparer
        {
            // Being the non-generic IComparer, it receives values as object, so one comparer can
            // handle members of any type; defaults to null.
            get { return (IComparer)GetValue(SortComparerProperty); }
            set { SetValue(SortComparerProperty, value); }
        }

        ///<summary>空のデータを除外するかどうかを取得または設定します。</summary>
        public bool IsIgnoreEmptyData
        {
            // Defaults to false.
            get { return (bool)GetValue(IsIgnoreEmptyDataProperty); }
            set { SetValue(IsIgnoreEmptyDataProperty, value); }
        }
    }
}
