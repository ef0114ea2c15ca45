/*
 * Exposes three integer settings, sza, szb and szc, that read and write through a parent
 * SystemReserveSetting instead of storing values. The private helpers receive the property name
 * through CallerMemberName and use it as the key, so the C# name is the storage key. A detached
 * instance reads 0 and ignores writes.
 */
using System;
using LmCore.Utility;
using System.ComponentModel;
using LmCore.MarkingData;
using LmData.Properties;
using System.Runtime.CompilerServices;

namespace LmCore.MarkingData
{
    /// <summary>
    /// スペース均一化.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class SpaceEveness : SettingBase
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="scope">所属するドキュメント</param>
        internal SpaceEveness(MarkingDataBase scope) : base(scope, SettingType.SpaceEveness)
        {
        }

        /// <summary>
        /// a.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(0)]
        public int sza
        {
            // The compiler supplies "sza" as propertyName; changing the property name changes the
            // stored key.
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// b.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(1)]
        public int szb
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// c.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(2)]
        public int szc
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
            // The as-cast gives null for a missing parent or a parent of another type, handled by
            // the return below.
            var parent = this.Parent as SystemReserveSetting;
            // A caller sees the same 0 here as for a stored zero, so the two cases cannot be told
            // apart.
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
            // Without a SystemReserveSetting parent the assignment is dropped with no error.
            var parent = this.Parent as SystemReserveSetting;
            if (parent == null) return;
            parent.SetValue(value, propertyName, true);
        }
    }
}
