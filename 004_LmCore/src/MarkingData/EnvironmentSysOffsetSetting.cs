/*
 * Holds the environment's system offset values (laser power offset, X/Y/Z offsets, angle offset
 * and X/Y scale offsets) as integers for a property grid, with category, order, range and
 * converter attributes on each property. Every setter stores its field and then calls
 * RaisePropertyChanged with the property name. When a change event reaches the
 * InternalRaisePropertyChanged override, its property name goes to ResistName before the base
 * handling runs. ResistName adds the name to changedProperty only while canResist is true, so
 * nothing is recorded until CanResist is switched on; OnDeserialized switches it on after a load.
 * Overrided reports whether any name has been recorded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using LmCore.Utility;

using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// システムオフセット、システムスケール
    /// </summary>
    [Serializable()]
    [LocalizedDisplayName("EnvironmentSysOffsetSettingName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class EnvironmentSysOffsetSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// 表示順
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// These values feed PropertyOrder, so LaserPowerOffset (0) is listed first and
            /// SysScaleOffsetY (6) last, whatever order the fields are declared in.
            /// </summary>
            LaserPowerOffset,
            SysOffsetX,
            SysOffsetY,
            SysOffsetZ,
            SysAngleOffset,
            SysScaleOffsetX,
            SysScaleOffsetY,
        }

        /// <summary>
        /// システム角度。
        /// </summary>
        private int sysAngleOffset = default;
        /// <summary>
        /// システムオフセットX。
        /// </summary>
        private int sysOffsetX = default;
        /// <summary>
        /// システムオフセットY。
        /// </summary>
        private int sysOffsetY = default;
        /// <summary>
        /// システムオフセットZ。
        /// </summary>
        private int sysOffsetZ = default;

        /// <summary>
        /// Marked non-serialized, so it is not read back from stored data. A newly constructed
        /// instance starts with recording off until CanResist is set, and a deserialized one has it
        /// turned on by OnDeserialized.
        /// </summary>
        [NonSerialized]
        private bool canResist = false;

        /// <summary>
        /// システム位置変更レーザパワーオフセット
        /// </summary>
        private int laserPowerOffset = 1000;

        /// <summary>
        /// システムスケールオフセットX値
        /// </summary>
        private int sysScaleOffsetX = 100000;

        /// <summary>
        /// システムスケールオフセットY値
        /// </summary>
        private int sysScaleOffsetY = 100000;

        /// <summary>
        /// 変更されたプロパティ名一覧
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="scope">スコープ</param>
        public EnvironmentSysOffsetSetting(MarkingDataBase scope) : base(scope, SettingType.EnvSysOffsetSetting)
        {
        }

        #region IChagedProperty

        /// <summary>
        /// 値に変更があるか？
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            // True as soon as one name is in changedProperty. For example, after CanResist is set
            // and SysOffsetX is assigned twice, the list holds one entry and this returns true.
            get { return changedProperty.Count > 0; }
        }

        /// <summary>
        /// 変更されたプロパティ名一覧
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            // Returns the list itself, so a caller that adds or clears entries changes what
            // Overrided reports.
            get { return changedProperty; }
        }

        /// <summary>
        /// 変更された要素の記録を行の有無
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get { return canResist; }
            // Only controls whether later changes are recorded; turning it off does not clear
            // names already in the list.
            set { canResist = value; }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// システム位置変更レーザパワーオフセット
        /// </summary>
        [ShiftableRange(typeof(int), "SysLaserPowerOffsetMin", "SysLaserPowerOffsetMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("OffsetCat")]
        [PropertyOrder((int)DisplayOrder.LaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        public int LaserPowerOffset
        {
            get { return laserPowerOffset; }
            set
            {
                // The setter itself does no range check: any value is stored before the
                // notification goes out.
                laserPowerOffset = value;
                RaisePropertyChanged("LaserPowerOffset");
            }
        }

        /// <summary>
        /// システムオフセットX
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "SysOffsetXMin", "SysOffsetXMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("OffsetCat")]
        [PropertyOrder((int)DisplayOrder.SysOffsetX)]
        [LocalizedDisplayName("SysOffsetXName")]
        [LocalizedDescription("")]
        public int SysOffsetX
        {
            get { return sysOffsetX; }
            set
            {
                sysOffsetX = value;
                RaisePropertyChanged("SysOffsetX");
            }
        }

        /// <summary>
        /// システムオフセットY
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "SysOffsetYMin", "SysOffsetYMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("OffsetCat")]
        [PropertyOrder((int)DisplayOrder.SysOffsetY)]
        [LocalizedDisplayName("SysOffsetYName")]
        [LocalizedDescription("")]
        public int SysOffsetY
        {
            get { return sysOffsetY; }
            set
            {
                sysOffsetY = value;
                RaisePropertyChanged("SysOffsetY");
            }
        }

        /// <summary>
        /// システムオフセットZ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [MachineSpecificRange("PositionZMin", "PositionZMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("OffsetCat")]
        [PropertyOrder((int)DisplayOrder.SysOffsetZ)]
        [LocalizedDisplayName("SysOffsetZName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FOCALOFFSET)]
        public int SysOffsetZ
        {
            // SysOffsetZ alone is bounded through MachineSpecificRange with PositionZMin and
            // PositionZMax and carries a TargetFunctionLimits attribute, instead of the
            // ShiftableRange used by the other offsets.
            get { return sysOffsetZ; }
            set
            {
                sysOffsetZ = value;
                RaisePropertyChanged("SysOffsetZ");
            }
        }

        /// <summary>
        /// システム角度
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "SysAngleOffsetMin", "SysAngleOffsetMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("OffsetCat")]
        [PropertyOrder((int)DisplayOrder.SysAngleOffset)]
        [LocalizedDisplayName("SysAngleOffsetName")]
        [LocalizedDescription("")]
        public int SysAngleOffset
        {
            get { return sysAngleOffset; }
            set
            {
                sysAngleOffset = value;
                RaisePropertyChanged("SysAngleOffset");
            }
        }

        /// <summary>
        /// システムスケールオフセットXの値。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "SysScaleOffsetXMin", "SysScaleOffsetXMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("OffsetCat")]
        [PropertyOrder((int)DisplayOrder.SysScaleOffsetX)]
        [LocalizedDisplayName("SysScaleOffsetXName")]
        [LocalizedDescription("")]
        public int SysScaleOffsetX
        {
            get { return sysScaleOffsetX; }
            set
            {
                sysScaleOffsetX = value;
                // The scale offsets start at 100000 while the position and angle offsets start at
                // 0; the setters treat all of them alike.
                RaisePropertyChanged("SysScaleOffsetX");
            }
        }

        /// <summary>
        /// システムスケールオフセットYの値。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "SysScaleOffsetYMin", "SysScaleOffsetYMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("OffsetCat")]
        [PropertyOrder((int)DisplayOrder.SysScaleOffsetY)]
        [LocalizedDisplayName("SysScaleOffsetYName")]
        [LocalizedDescription("")]
        public int SysScaleOffsetY
        {
            get { return sysScaleOffsetY; }
            set
            {
                sysScaleOffsetY = value;
                RaisePropertyChanged("SysScaleOffsetY");
            }
        }
        #endregion

        /// <summary>
        /// Propertyチェンジイベント時の処理内容を指定する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is recorded before the base handling runs, so anything the base triggers
            // already sees the property listed in ChangedProperty.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// 対象のプロパティ名を記録するかを判定する。
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void ResistName(string name)
        {
            // The Contains check keeps each name at most once, however often the same property
            // changes; with canResist false nothing is added at all.
            if (canResist && !changedProperty.Contains(name))
            {
                changedProperty.Add(name);
            }
        }

        /// <summary>
        /// Runs once deserialization completes. The non-serialized list is not restored, so it is
        /// rebuilt empty, and recording is then switched on so that only edits made after loading
        /// count as changes.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            changedProperty = new List<string>();
            this.CanResist = true;
        }
    }
}
