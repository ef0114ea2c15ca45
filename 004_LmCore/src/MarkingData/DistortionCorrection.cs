using System;
using System.ComponentModel;
using LmCore.Utility;
using LmData.Properties;
using System.Runtime.CompilerServices;
using System.Windows;

namespace LmCore.MarkingData
{
    /// <summary>
    /// ディストーション補正.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class DistortionCorrection : SettingBase
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="scope">所属するドキュメント</param>
        internal DistortionCorrection(MarkingDataBase scope) : base(scope, SettingType.DistortionCorrection)
        {
        }

        /// <summary>
        /// インクリメンタル駆動機構JACKUP処理.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup_mode)]
        public int jackup_mode
        {
            // Each property reads and writes an entry in the parent SystemReserveSetting keyed by
            // its own member name, so renaming a property points it at a different entry.
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構JACKUP終了待ち時間.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup_time)]
        public int jackup_time
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構その２ 有効無効.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup2_ena)]
        public int jackup2_ena
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構その２ ジャンプ量.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup2_act)]
        public int jackup2_act
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構その２ 充電上限量.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup2_max)]
        public int jackup2_max
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構その２ 充電クリア量.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup2_charge_clr)]
        public int jackup2_charge_clr
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構その２ 充電時最大量.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup2_charge_max)]
        public int jackup2_charge_max
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構その２ 充電インクリメント量.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup2_charge_inc)]
        public int jackup2_charge_inc
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// インクリメンタル駆動機構その２ 充電デクリメント量.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.jackup2_charge_dec)]
        public int jackup2_charge_dec
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// 矩形座標系歪曲 X2.
        /// </summary> 
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.rect_x)]
        public int rect_x
        {
            // Display position comes from the member's position in DisplayOrder, not from its
            // place in this file. Reordering the enum reorders the grid.
            get { return GetValue(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// 矩形座標系歪曲 Y2.
        /// </summary>         
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.rect_y)]
        public int rect_y
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// XY座標系歪曲 X2.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.dai_x)]
        public int dai_x
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// XY座標系歪曲 Y2.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.dai_y)]
        public int dai_y
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// XY座標系補正スケール X.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.yumi_x)]
        public int yumi_x
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// XY座標系補正スケール Y.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.yumi_y)]
        public int yumi_y
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// スパイラル演算 X.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.ito_x)]
        public int ito_x
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// スパイラル演算 Y.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.ito_y)]
        public int ito_y
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// スパイラル演算 比率.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.ito_scale)]
        public int ito_scale
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// レンズ歪み X.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.kxe)]
        public int kxe
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
        /// <summary>
        /// レンズ歪み Y.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.kye)]
        public int kye
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 出力限界値（高） ※未使用の引数.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.power_lmt_hi)]
        public int power_lmt_hi
        {
            // Every entry sits under the SystemReserveCat category, so the whole block appears as
            // one group.
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 出力限界値（低） ※未使用の引数.
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.power_lmt_lo)]
        public int power_lmt_lo
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// プロパティの表示順序を定義するenum.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// インクリメンタル駆動機構JACKUP処理.
            /// </summary>
            jackup_mode,

            /// <summary>
            /// インクリメンタル駆動機構JACKUP終了待ち時間.
            /// </summary>
            jackup_time,

            /// <summary>
            /// インクリメンタル駆動機構その２ 有効無効.
            /// </summary>
            jackup2_ena,

            /// <summary>
            /// インクリメンタル駆動機構その２ ジャンプ量.
            /// </summary>
            jackup2_act,

            /// <summary>
            /// インクリメンタル駆動機構その２ 充電上限量.
            /// </summary>
            jackup2_max,

            /// <summary>
            /// インクリメンタル駆動機構その２ 充電クリア量.
            /// </summary>
            jackup2_charge_clr,

            /// <summary>
            /// インクリメンタル駆動機構その２ 充電時最大量.
            /// </summary>
            jackup2_charge_max,

            /// <summary>
            /// インクリメンタル駆動機構その２ 充電インクリメント量.
            /// </summary>
            jackup2_charge_inc,

            /// <summary>
            /// インクリメンタル駆動機構その２ 充電デクリメント量.
            /// </summary>
            jackup2_charge_dec,
            /// <summary>
            /// 矩形座標系歪曲 X2.
            /// </summary>
            rect_x,
            /// <summary>
            /// 矩形座標系歪曲 Y2.
            /// </summary>
            rect_y,

            /// <summary>
            /// XY座標系歪曲 X2.
            /// </summary>
            dai_x,
            /// <summary>
            /// XY座標系歪曲 Y2.
            /// </summary>
            dai_y,

            /// <summary>
            /// XY座標系補正スケール X.
            /// </summary>
            yumi_x,
            /// <summary>
            /// XY座標系補正スケール Y.
            /// </summary>
            yumi_y,

            /// <summary>
            /// スパイラル演算 X.
            /// </summary>
            ito_x,
            /// <summary>
            /// スパイラル演算 Y.
            /// </summary>
            ito_y,
            /// <summary>
            /// スパイラル演算 比率.
            /// </summary>
            ito_scale,

            /// <summary>
            /// レンズ歪み X.
            /// </summary>
            kxe,
            /// <summary>
            /// レンズ歪み Y.
            /// </summary>
            kye,

            /// <summary>
            /// 出力限界値（高） ※未使用の引数.
            /// </summary>
            power_lmt_hi,

            /// <summary>
            /// 出力限界値（低） ※未使用の引数.
            /// </summary>
            power_lmt_lo,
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
            // Only a SystemReserveSetting parent holds these values. With no parent or any other
            // parent type, every property reads as 0.
            var parent = this.Parent as SystemReserveSetting;
            // A missing parent yields 0 rather than an exception, so the property grid can still
            // show a detached instance.
            if (parent == null) return 0;
            // The key is the caller's member name from CallerMemberName, for example "jackup_mode"
            // or "kxe". It must match the name the parent stores, so callers must not pass the
            // name explicitly.
            return parent.GetValue(propertyName);
        }

        /// <summary>
        /// 値を設定.
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="propertyName">値の名前</param>
        private void SetValue(int value, [CallerMemberName] string propertyName = "")
        {
            // Writes follow the same parent lookup as reads, so the two stay symmetric.
            var parent = this.Parent as SystemReserveSetting;
            // Without a SystemReserveSetting parent the value is dropped silently. A later read
            // then returns 0, not the value just set.
            if (parent == null) return;
            // The key comes from CallerMemberName, as in GetValue. This instance keeps no copy, so
            // the parent is the only store.
            parent.SetValue(value, propertyName, true);
        }
    }
}
