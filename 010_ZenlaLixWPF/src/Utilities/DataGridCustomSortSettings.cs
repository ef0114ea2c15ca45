/*
 * Ordered collection of DataGridCustomSortSetting entries; as a FreezableCollection it can be held
 * by a dependency property and populated in XAML.
 */
using System.Collections.Generic;
using System.Windows;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>DataGridCustomSortSetting クラスのコレクションです。</summary>
    public class DataGridCustomSortSettings : FreezableCollection<DataGridCustomSortSetting>
    {
        ///<summary>DataGridCustomSortSettingsクラスの新しいインスタンスを初期化します。</summary>
        public DataGridCustomSortSettings()
        {
        }

        ///<summary>DataGridCustomSortSettingsクラスの新しいインスタンスを初期化します。</summary>
        ///<param name="collection">格納する要素のコレクション。</param>
        public DataGridCustomSortSettings(IEnumerable<DataGridCustomSortSetting> collection) : base(collection)
        {
        }

        ///<summary>DataGridCustomSortSettingsクラスの新しいインスタンスを初期化します。</summary>
        ///<param name="capacity">初期容量。</param>
        public DataGridCustomSortSettings(int capacity) : base(capacity)
        {
        }

        /// <summary>この <see cref="System.Windows.Freezable"/> の新しい<see cref="DataGridCustomSortSettings"/> インスタンスを初期化します。</summary>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable copies are made through CreateInstanceCore, so returning
            // DataGridCustomSortSettings keeps clones of this collection typed as this class
            // rather than the base collection.
            return new DataGridCustomSortSettings();
        }
    }
}
