/*
 * Holds the week-switch timing and first-week rule of a setting scope, and records the name of
 * each property changed once recording is enabled. Every change notice passes through
 * InternalRaisePropertyChanged, which adds the name before the base notice, and Overrided reports
 * whether any name has been recorded. Deserialization rebuilds an empty list with recording
 * switched on. A small extension tells whether a lot unit type is one of the two year kinds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;
using System.Diagnostics.CodeAnalysis;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 週設定情報
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [LocalizedDisplayName("WeekSetName")]
    public class WeekSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// Sets the grid order, RefreshTiming first and FirstWeek second.
        /// </summary>
        private enum DisplayOrder
        {
            RefreshTiming = 0,
            FirstWeek = 1,
        }
        /// <summary>
        /// 週切替設定
        /// </summary>
        private RefreshTimingType refreshTiming = RefreshTimingType.SUNDAY;

        /// <summary>
        /// 初週判定方法
        /// </summary>
        private FirstWeekType firstWeek;

        /// <summary>
        /// 登録情報
        /// </summary>
        private static WeekSetting currentWeekSetting;

        /// <summary>
        /// 登録情報常駐可能判定
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// 変更プロパティ名情報
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        /// <summary>
        /// 登録情報
        /// </summary>
        public static WeekSetting CurrentWeekSetting
        {
            // A single static instance shared across the process, separate from any per-object
            // settings; it is null until assigned.
            set { currentWeekSetting = value; }
            get { return currentWeekSetting; }
        }

        /// <summary>
        /// オーバーライド中
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get
            {
                // True once any property name has been recorded; this class never removes names,
                // so only a caller editing the list from ChangedProperty can make it false again.
                return ((changedProperty.Count != 0));
            }
        }

        /// <summary>
        /// 変更プロパティ名情報
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            // Returns the live list rather than a copy, so changes made through it affect
            // Overrided.
            get { return changedProperty; }
        }

        /// <summary>
        /// 常駐可能判定
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            // False on a constructed object, so its changes go unrecorded until this is set;
            // OnDeserialized switches it on.
            set { canResist = value; }
            get { return canResist; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public WeekSetting(MarkingDataBase scope)
            : base(scope, SettingType.WeekSetting)
        {
        }

        /// <summary>
        /// 週切替設定
        /// </summary>
        [LocalizedCategoryName("BaseCat")]
        [PropertyOrder((int)DisplayOrder.RefreshTiming)]
        [LocalizedDisplayName("WeekRefreshName")]
        [LocalizedDescription("")]
        public RefreshTimingType RefreshTiming
        {
            get { return refreshTiming; }
            set
            {
                refreshTiming = value;
                RaisePropertyChanged("RefreshTiming");
            }
        }

        /// <summary>
        /// 初週判定方法
        /// </summary>
        [LocalizedCategoryName("BaseCat")]
        [PropertyOrder((int)DisplayOrder.FirstWeek)]
        [LocalizedDisplayName("FirstWeekName")]
        [LocalizedDescription("")]
        public FirstWeekType FirstWeek
        {
            get
            {
                return firstWeek;
            }
            set
            {
                firstWeek = value;
                RaisePropertyChanged("FirstWeek");
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Returns an empty string for every instance.
            return (string.Empty);
        }

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        /// <param name="sender">イベント発火先</param>
        /// <param name="e">変更プロパティ情報</param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is recorded before the base call, so anything that call triggers already
            // finds it in ChangedProperty.
            ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// プロパティ名設定
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void ResistName(string name)
        {
            if (canResist)
            {
                // Repeated changes to one property add its name only once.
                if (!changedProperty.Contains(name))
                {
                    changedProperty.Add(name);
                }
            }
        }

        /// <summary>
        /// デシリアライズ後処理
        /// </summary>
        /// <param name="context">文脈情報</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Field initializers do not run on deserialization and the field is NonSerialized, so
            // the list would otherwise be null; it is rebuilt empty here.
            changedProperty = new List<string>();
            // Recording starts right away, so any change after loading makes Overrided true.
            canResist = true;
        }
    }

    /// <summary>
    /// <see cref="LotUnitType"/>の拡張メソッドを提供するクラスです。
    /// </summary>
    internal static class LotUnitTypeExtension
    {
        /// <summary>
        /// 指定された<see cref="LotUnitType"/>の値が Year 系（暦周期が年系）かどうかを返します。
        /// </summary>
        /// <param name="value"><see cref="LotUnitType"/>の値。</param>
        /// <returns>Year 系の場合は<c>true</c>、それ以外の場合は<c>false</c>。</returns>
        public static bool IsYearKind(this LotUnitType value)
        {
            // Only YEAR and WEEK_BASED_YEAR count as year kinds; every other value gives false.
            return (LotUnitType.YEAR == value || LotUnitType.WEEK_BASED_YEAR == value);
        }
    }
}
