/*
 * Stores one step of a step-and-repeat sequence as five integer offsets, X, Y, Z, Angle and Power,
 * plus an OrderIndex hidden from the property grid. Each setter stores the value and then raises a
 * change notification named after its property, without checking the value itself. Allowed ranges
 * are declared only through ShiftableRange attributes that name min and max keys and report
 * resource message E2018. The parameterless constructor passes a null scope to the base, while the
 * other ties the step to a given MarkingDataBase; both fix the type as SettingType.StepSetting.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// ステップ＆リピートのオフセット値を定義します。
    /// </summary>
    [TypeConverter(typeof(LmCore.Utility.SortedPropertyConverter))]
    [Serializable()]
    [LocalizedDisplayName("StepRepeatStepSettingsName")]
    public class StepSetting : SettingBase, IOrderedSetting
    {
        /// <summary>
        /// <see cref="StepSetting"/>クラスのインスタンスを初期化します。
        /// </summary>
        public StepSetting()
            : base(null, SettingType.StepSetting)
        {
        }
        /// <summary>
        /// <see cref="StepSetting"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="scope"></param>
        public StepSetting(MarkingDataBase scope)
            : base(scope, SettingType.StepSetting)
        {
        }

        /// <summary>
        /// OrderIndexを取得または設定します。
        /// </summary>
        [Browsable(false)]
        public int OrderIndex {
            // Unlike the offsets, OrderIndex has no display attributes beyond being hidden, so it
            // is edited from code rather than in the grid.
            get {
                return orderIndex;
            }
            set {
                // The field is assigned before the notification so that listeners reading
                // OrderIndex see the new value.
                orderIndex = value;
                RaisePropertyChanged("OrderIndex");
            }
        }

        /// <summary>
        /// These values 0 through 4 feed PropertyOrder, so the grid lists X, Y, Z, Angle, then
        /// Power; reordering the members reorders the grid.
        /// </summary>
        private enum DisplayOrder
        {
            X,
            Y,
            Z,
            Angle,
            Power
        }
        /// <summary>
        /// X値を定義
        /// </summary>
        [TypeConverter(typeof(LmCore.Utility.FixedPointConverter))]
        [ShiftableRange(typeof(Int32), "XFineAdjustValueMin", "XFineAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LmCore.Utility.FixedPoint(3)]
        [LmCore.Utility.LocalizedCategoryName("SandRAdjustCat")]
        [LmCore.Utility.PropertyOrder((int)DisplayOrder.X), LmCore.Utility.LocalizedDisplayName("XFineAdjustValueName"), LmCore.Utility.LocalizedDescription("")]

        public int X
        {
            get
            {
                return this.x;
            }
            // No range check happens here. Any int is stored, and the X bounds named in
            // ShiftableRange apply only where that attribute is evaluated.
            set
            {
                this.x = value;
                this.RaisePropertyChanged("X");
            }
        }
        /// <summary>
        /// Y値を定義
        /// </summary>
        [TypeConverter(typeof(LmCore.Utility.FixedPointConverter))]
        [ShiftableRange(typeof(Int32), "YFineAdjustValueMin", "YFineAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LmCore.Utility.FixedPoint(3)]
        [LmCore.Utility.LocalizedCategoryName("SandRAdjustCat")]
        [LmCore.Utility.PropertyOrder((int)DisplayOrder.Y), LmCore.Utility.LocalizedDisplayName("YFineAdjustValueName"), LmCore.Utility.LocalizedDescription("")]
        public int Y
        {
            get
            {
                return this.y;
            }
            // Same pattern as X: store the value, then notify with the name "Y", using the Y
            // bounds keys.
            set
            {
                this.y = value;
                this.RaisePropertyChanged("Y");
            }
        }
        /// <summary>
        /// Z値を定義
        /// </summary>
        [TypeConverter(typeof(LmCore.Utility.FixedPointConverter))]
        [ShiftableRange(typeof(Int32), "ZFineAdjustValueMin", "ZFineAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LmCore.Utility.FixedPoint(3)]
        [LmCore.Utility.LocalizedCategoryName("SandRAdjustCat")]
        [LmCore.Utility.PropertyOrder((int)DisplayOrder.Z), LmCore.Utility.LocalizedDisplayName("ZFineAdjustValueName"), LmCore.Utility.LocalizedDescription("")]
        public int Z
        {
            get
            {
                return this.z;
            }
            // Same pattern as X, using the Z bounds keys.
            set
            {
                this.z = value;
                this.RaisePropertyChanged("Z");
            }
        }
        /// <summary>
        /// 回転値を定義
        /// </summary>
        [TypeConverter(typeof(LmCore.Utility.FixedPointConverter))]
        [ShiftableRange(typeof(Int32), "RotateAdjustValueMin", "RotateAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LmCore.Utility.FixedPoint(3)]
        [LmCore.Utility.LocalizedCategoryName("SandRAdjustCat")]
        [LmCore.Utility.PropertyOrder((int)DisplayOrder.Angle), LmCore.Utility.LocalizedDisplayName("RotateAdjustValueName"), LmCore.Utility.LocalizedDescription("")]
        public int Angle
        {
            get
            {
                return this.angle;
            }
            // Angle is checked against the rotate adjustment bounds keys rather than a positional
            // pair, but it is otherwise stored like X.
            set
            {
                this.angle = value;
                this.RaisePropertyChanged("Angle");
            }
        }
        /// <summary>
        /// OptionPower値を定義
        /// </summary>
        [TypeConverter(typeof(LmCore.Utility.FixedPointConverter))]
        [ShiftableRange(typeof(Int32), "LaserPowerAdjustValueMin", "LaserPowerAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LmCore.Utility.FixedPoint(1)]
        [LmCore.Utility.LocalizedCategoryName("SandRAdjustCat")]
        [LmCore.Utility.PropertyOrder((int)DisplayOrder.Power), LmCore.Utility.LocalizedDisplayName("LaserPowerAdjustValueName"), LmCore.Utility.LocalizedDescription("")]
        public int Power
        {
            // Power is marked FixedPoint(1), while the other four offsets are marked
            // FixedPoint(3), so both use FixedPointConverter with different arguments.
            get
            {
                return this.power;
            }
            // Power follows the same store-then-notify order, with the laser power adjustment
            // bounds keys.
            set
            {
                this.power = value;
                this.RaisePropertyChanged("Power");
            }
        }

        /// <summary>
        /// X値を定義
        /// </summary>
        private Int32 x;
        /// <summary>
        /// Y値を定義
        /// </summary>
        private Int32 y;
        /// <summary>
        /// Z値を定義
        /// </summary>
        private Int32 z;
        /// <summary>
        /// 回転値を定義
        /// </summary>
        private Int32 angle;
        /// <summary>
        /// OptionPower値を定義
        /// </summary>
        private Int32 power;
        /// <summary>
        /// The index defaults to 0, so newly created steps share index 0 until one is assigned.
        /// </summary>
        private int orderIndex;
    }
}
