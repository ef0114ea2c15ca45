/*
 * Holds a bank of boolean soft DIP switch flags in the Enables list and exposes them as Dip1 to
 * Dip8. The constructor sizes the list to the number of SoftDipAddr members, two, so only Dip1 and
 * Dip2 have slots from the start. Dip3 to Dip8 read false past the end of the list and grow it
 * through SetEnable when turned on. Clone gives the copy its own list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Microsoft.Win32;

using LmCore.Utility;

namespace LmCore.MarkingData
{
    [Serializable]
    [TypeConverter(typeof(SoftDipSettingConverter))]
    [LocalizedDisplayName("EnvironmentOptionSettingName")] // "環境設定\nパラメータ"
    public class SoftDipSetting : SettingBase
    {
        /// <summary>
        /// ソフトディップスイッチ　設定値
        /// </summary>
        public enum SoftDipAddr
        {
            BuzzerSt,   //ブザー
            RemoteSt,   //リモートブート設定
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        internal SoftDipSetting(MarkingDataBase scope)
            : base(scope, SettingType.SoftDipSetting)
        {
            Enables = new List<bool>();
            for (int i = 0; i < this.DipSwitchNum; ++i)
            {
                Enables.Add(false);
            }
        }
        //ディップスイッチ数
        [Browsable(false)]
        public int DipSwitchNum
        {
            // The count comes from the enum's names on each call, so adding a SoftDipAddr member
            // changes how many slots a new instance starts with.
            get { return Enum.GetNames(typeof(SoftDipAddr)).Length; }
        }
        [Browsable(false)]
        public List<bool> Enables { get; set; }

        /// <summary>
        /// ブザー　設定値
        /// </summary>
        [LocalizedDisplayName("BuzzerSettingName")] //"ブザー\n＊ブザーメロディ設定"
        [LocalizedDescription("SftDipBuzzerSetting2")]
        public bool Dip1
        {
            // Reads go through ElementAtOrDefault, so an index past the end of the list returns
            // false rather than throwing.
            get { return Enables.ElementAtOrDefault((int)SoftDipAddr.BuzzerSt); }
            // The write uses the index directly and relies on the slot the constructor created for
            // each SoftDipAddr member.
            set { Enables[(int)SoftDipAddr.BuzzerSt] = value; }
        }
        /// <summary>
        /// リモートブート　設定値
        /// </summary>
        [LocalizedDisplayName("RemoteBootSettingName")] //"リモートブート\n＊ユーザーマクロモード設定"
        [LocalizedDescription("SftDipRemSetting2")]
        public bool Dip2
        {
            get { return Enables.ElementAtOrDefault((int)SoftDipAddr.RemoteSt); }
            set { Enables[(int)SoftDipAddr.RemoteSt] = value; }
        }
        /// <summary>
        /// 未定義１　設定値
        /// </summary>
        public bool Dip3
        {
            // Index 2 lies past the two constructor slots, so this reads false until SetEnable has
            // grown the list.
            get { return Enables.ElementAtOrDefault(2); }
            set { SetEnable(2, value); }
        }
        /// <summary>
        /// 未定義２　設定値
        /// </summary>
        public bool Dip4
        {
            get { return Enables.ElementAtOrDefault(3); }
            set { SetEnable(3, value); }
        }
        /// <summary>
        /// 未定義３　設定値
        /// </summary>
        public bool Dip5
        {
            get { return Enables.ElementAtOrDefault(4); }
            set { SetEnable(4, value); }
        }
        /// <summary>
        /// 未定義４　設定値
        /// </summary>
        public bool Dip6
        {
            get { return Enables.ElementAtOrDefault(5); }
            set { SetEnable(5, value); }
        }
        /// <summary>
        /// 未定義５　設定値
        /// </summary>
        public bool Dip7
        {
            get { return Enables.ElementAtOrDefault(6); }
            set { SetEnable(6, value); }
        }
        /// <summary>
        /// 未定義６　設定値
        /// </summary>
        public bool Dip8
        {
            get { return Enables.ElementAtOrDefault(7); }
            set { SetEnable(7, value); }
        }
        #region Methods

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public override object Clone()
        {
            var result = (SoftDipSetting)base.Clone();
            // The copy gets a new list, so toggling a switch on one object does not change the
            // other.
            result.Enables = new List<bool>(this.Enables);
            return result;
        }
        public override string ToString()
        {
            // Returns an empty string, so no summary text appears wherever this setting is
            // converted with ToString.
            return string.Empty;
        }
        private void SetEnable(int index, bool value)
        {
            // Writing false past the end is skipped because reads there already give false.
            // Writing true pads the list with false first. For example, Dip6 = true on a two-item
            // list adds indices 2 to 5, leaving Count at 6 with only index 5 true.
            if (!value && index >= Enables.Count)
            {
                return;
            }
            while (Enables.Count <= index)
            {
                Enables.Add(false);
            }
            Enables[index] = value;
        }
        #endregion
    }
}
