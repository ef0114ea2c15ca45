/*
 * Ordered collection of DataGridColumnSetting objects; as a FreezableCollection it can be assigned
 * as a dependency property value and filled in XAML.
 */
using System.Collections.Generic;
using System.Windows;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>DataGridColumnSetting クラスのコレクションです。</summary>
    public class DataGridColumnSettings : FreezableCollection<DataGridColumnSetting>
    {
        ///<summary>DataGridColumnSettingsクラスの新しいインスタンスを初期化します。</summary>
        public DataGridColumnSettings()
        {
        }

        ///<summary>DataGridColumnSettingsクラスの新しいインスタンスを初期化します。</summary>
        public DataGridColumnSettings(IEnumerable<DataGridColumnSetting> collection) : base(collection)
        {
        }

        ///<summary>DataGridColumnSettingsクラスの新しいインスタンスを初期化します。</summary>
        public DataGridColumnSettings(int capacity) : base(capacity)
        {
        }

        /// <summary>この <see cref="System.Windows.Freezable"/> の新しい<see cref="DataGridColumnSettings"/> インスタンスを初期化します。</summary>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning calls CreateInstanceCore, so returning this derived type keeps
            // copies typed as DataGridColumnSettings instead of a plain FreezableCollection.
            return new DataGridColumnSettings();
        }
    }
}
