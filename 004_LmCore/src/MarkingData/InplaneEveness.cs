/*
 * Exposes six integer settings as a view over a parent SystemReserveSetting, holding no values
 * itself. Each getter and setter passes through the private GetValue and SetValue, which use the
 * calling property's name as the key into the parent. Without such a parent, reads return 0 and
 * writes are discarded, so values only persist once the instance is attached. ToString returns an
 * empty string, leaving display text to resources.
 */
using System;
using LmCore.Utility;
using System.ComponentModel;
using LmData.Properties;
using System.Runtime.CompilerServices;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 面内均一化.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class InplaneEveness : SettingBase
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="scope">所属するドキュメント</param>
        internal InplaneEveness(MarkingDataBase scope) : base(scope, SettingType.InplaneEveness)
        {
        }

        /// <summary>
        /// a.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(0)]
        public int da
        {
            // The key is the property name "da", not the summary text, so renaming a property
            // changes which parent entry it reads and writes.
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// b.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(1)]
        public int db
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// c.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(2)]
        public int dc
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// d.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(3)]
        public int dd
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// du.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(4)]
        public int ds
        {
            // Keyed as "ds"; each property here maps to the parent by its C# name alone.
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// sp.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(5)]
        public int ss
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 文字列を返却.
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            //リソースからしか文字が表示されないため
            return string.Empty;
        }

        /// <summary>
        /// 値を取得.
        /// </summary>
        /// <param name="propertyName">値の名前</param>
        /// <returns>値</returns>
        private int GetValue([CallerMemberName] string propertyName = "")
        {
            // A missing or differently typed parent gives null here, and 0 is returned instead of
            // an exception.
            var parent = this.Parent as SystemReserveSetting;
            if (parent == null) return 0;
            return parent.GetValue(propertyName);
        }

        /// <summary>
        /// 値を設定.
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="propertyName">値の名前</param>
        private void SetValue(int value, [CallerMemberName] string propertyName = "")
        {
            var parent = this.Parent as SystemReserveSetting;
            if (parent == null) return;
            // Forwards with a fixed third argument of true for every property in this class.
            parent.SetValue(value, propertyName, true);
        }
    }
}
