/*
 * Exposes two integer settings, f_theta and f_offset, as a view over a parent
 * SystemReserveSetting, so the object holds no values of its own. Each getter and setter calls the
 * private GetValue or SetValue, which use the calling property's name as the key into the parent.
 * When Parent is not a SystemReserveSetting, reads return 0 and writes are dropped.
 */
using System;
using LmCore.Utility;
using System.ComponentModel;
using LmData.Properties;
using System.Runtime.CompilerServices;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 周辺歪み補正(fθオフセット).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class FThetaOffset : SettingBase
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="scope">所属するドキュメント</param>
        internal FThetaOffset(MarkingDataBase scope) : base(scope, SettingType.FThetaOffset)
        {
        }

        /// <summary>
        /// fθ.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(0)]
        public int f_theta
        {
            // The compiler fills the hidden propertyName argument with "f_theta", and that name
            // becomes the lookup key in the parent.
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// オフセット.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder(1)]
        public int f_offset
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
            // Parent comes from SettingBase; the as-cast yields null rather than throwing when the
            // parent is some other type.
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
            // Writes go straight to the parent, so a detached instance silently loses any value
            // assigned to it.
            var parent = this.Parent as SystemReserveSetting;
            if (parent == null) return;
            parent.SetValue(value, propertyName, true);
        }
    }
}
