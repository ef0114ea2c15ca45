using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using System;
using System.Collections.Generic;

#if true
using System.ComponentModel.DataAnnotations;
using System.Linq;

#endif
using System.ComponentModel;

namespace LmCore.MarkerUnitInfo
{
    [TypeConverter(typeof(FaybUnitCalibrationItemConverter))]
    public class FaybUnitCalibrationItem : ObservableObject, IDataErrorInfo
    {
        readonly Dictionary<VeltaLor.ConfigAddr, int> _values = new Dictionary<VeltaLor.ConfigAddr, int>();

        #region プロパティページ用メンバ

        #region Display Order

        private enum DisplayOrder
        {
            MarkingPositionX,

            MarkingPositionY,

            ParallelogramX,

            ParallelogramY,

            PincushionX,

            PincushionY,

            TrapezoidX,

            TrapezoidY,

            BowShapeX,

            BowShapeY,

            WdOffset
        }
        #endregion

        public FaybUnitCalibrationItem (bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            InitializeValues ();
        }

        public FaybUnitCalibrationItem (FaybUnitCalibrationItem orig)
        {
            IsReadOnly = orig.IsReadOnly;
            _values.AddRange (orig._values);
        }

        [Browsable (false)]
        public bool IsReadOnly { get; private set; }

        [Browsable (false)]
        public string Error
        {
            get
            {
                var results = new List<ValidationResult> ();
                if (Validator.TryValidateObject (this, new ValidationContext (this, null, null), results))
                    return string.Empty;

                return string.Join (Environment.NewLine, results.Select (r => r.ErrorMessage));
            }
        }

        public string this [string columnName]
        {
            get
            {
                var descriptor = PropertyNameHelper.GetPropertyDescriptor (this, columnName);
                if (descriptor == null) {
                    return null;
                }

                #region バリデーションルール

                #region 補正値

                ShiftableRangeAttribute.ShiftToLeft = descriptor.GetShiftPoint ();
                ShiftableRangeAttribute.NumberOfDecimal = descriptor.GetNumberOfDecimal ();

                #endregion

                #endregion

                var value = descriptor.GetValue (this);
                var ctx = new ValidationContext (this, null, null) {
                    MemberName = columnName,
                    DisplayName = descriptor.DisplayName
                };
                var results = new List<ValidationResult> ();
                if (Validator.TryValidateProperty (value, ctx, results))
                    return null;

                return results.First ().ErrorMessage;
            }
        }

        #region 平行補正値 (マーキング位置)

        /// <summary> マーキング位置補正値X </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (3)]
        [ShiftableRange ("MarkingPositionCalibMin", "MarkingPositionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingPositionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.MarkingPositionX)]
        [LocalizedDisplayName ("RES_MarkingPositionX")]
        [LocalizedDescription ("")]
        public int MarkingPositionX
        {
            get { return GetDirectly (VeltaLor.ConfigAddr.machine_user_offset_x); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.machine_user_offset_x, value, MarkingPositionX,
                    SetDirectly, "MarkingPositionX");
            }
        }

        /// <summary> マーキング位置補正値Y </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (3)]
        [ShiftableRange ("MarkingPositionCalibMin", "MarkingPositionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingPositionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.MarkingPositionY)]
        [LocalizedDisplayName ("RES_MarkingPositionY")]
        [LocalizedDescription ("")]
        public int MarkingPositionY
        {
            get { return GetDirectly (VeltaLor.ConfigAddr.machine_user_offset_y); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.machine_user_offset_y, value, MarkingPositionY,
                    SetDirectly, "MarkingPositionY");
            }
        }
        #endregion

        #region 歪み補正値

        /// <summary> 平行四辺形補正値X </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.ParallelogramX)]
        [LocalizedDisplayName ("RES_ParallelogramX")]
        [LocalizedDescription ("")]
        public int ParallelogramX
        {
            get { return GetLowWord (VeltaLor.ConfigAddr.area_user_correction_rect); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_rect, value, ParallelogramX,
                    SetLowWord, "ParallelogramX");
            }
        }

        /// <summary> 平行四辺形補正値Y </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.ParallelogramY)]
        [LocalizedDisplayName ("RES_ParallelogramY")]
        [LocalizedDescription ("")]
        public int ParallelogramY
        {
            get { return GetHighWord (VeltaLor.ConfigAddr.area_user_correction_rect); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_rect, value, ParallelogramY,
                    SetHighWord, "ParallelogramY");
            }
        }

        /// <summary> 糸巻き補正値X </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.PincushionX)]
        [LocalizedDisplayName ("RES_PincushionX")]
        [LocalizedDescription ("")]
        public int PincushionX
        {
            get { return GetLowWord (VeltaLor.ConfigAddr.area_user_correction_ito); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_ito, value, PincushionX,
                    SetLowWord, "PincushionX");
            }
        }

        /// <summary> 糸巻き補正値Y </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.PincushionY)]
        [LocalizedDisplayName ("RES_PincushionY")]
        [LocalizedDescription ("")]
        public int PincushionY
        {
            get { return GetHighWord (VeltaLor.ConfigAddr.area_user_correction_ito); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_ito, value, PincushionY,
                    SetHighWord, "PincushionY");
            }
        }

        /// <summary> 台形補正値X </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.TrapezoidX)]
        [LocalizedDisplayName ("RES_TrapezoidX")]
        [LocalizedDescription ("")]
        public int TrapezoidX
        {
            get { return GetLowWord (VeltaLor.ConfigAddr.area_user_correction_dai); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_dai, value, TrapezoidX,
                    SetLowWord, "TrapezoidX");
            }
        }

        /// <summary> 台形補正値Y </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.TrapezoidY)]
        [LocalizedDisplayName ("RES_TrapezoidY")]
        [LocalizedDescription ("")]
        public int TrapezoidY
        {
            get { return GetHighWord (VeltaLor.ConfigAddr.area_user_correction_dai); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_dai, value, TrapezoidY,
                    SetHighWord, "TrapezoidY");
            }
        }

        /// <summary> 弓型補正値X </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.BowShapeX)]
        [LocalizedDisplayName ("RES_BowShapeX")]
        [LocalizedDescription ("")]
        public int BowShapeX
        {
            get { return GetLowWord (VeltaLor.ConfigAddr.area_user_correction_yumi); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_yumi, value, BowShapeX,
                    SetLowWord, "BowShapeX");
            }
        }

        /// <summary> 弓型補正値Y </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (0)]
        [ShiftableRange ("MarkingDistortionCalibMin", "MarkingDistortionCalibMax")]
        [LocalizedCategoryName ("RES_MarkingDistortionCalibCat")]
        [PropertyOrder ((int)DisplayOrder.BowShapeY)]
        [LocalizedDisplayName ("RES_BowShapeY")]
        [LocalizedDescription ("")]
        public int BowShapeY
        {
            get { return GetHighWord (VeltaLor.ConfigAddr.area_user_correction_yumi); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.area_user_correction_yumi, value, BowShapeY,
                    SetHighWord, "BowShapeY");
            }
        }
        #endregion

        #region ラッパープロパティ

        internal int Parallelogram
        {
            get { return MakeInt32 (ParallelogramX, ParallelogramY); }
            set
            {
                ParallelogramX = GetLowWord (value);
                ParallelogramY = GetHighWord (value);
            }
        }

        internal int Pincushion
        {
            get { return MakeInt32 (PincushionX, PincushionY); }
            set
            {
                PincushionX = GetLowWord (value);
                PincushionY = GetHighWord (value);
            }
        }

        internal int Trapezoid
        {
            get { return MakeInt32 (TrapezoidX, TrapezoidY); }
            set
            {
                TrapezoidX = GetLowWord (value);
                TrapezoidY = GetHighWord (value);
            }
        }

        internal int BowShape
        {
            get { return MakeInt32 (BowShapeX, BowShapeY); }
            set
            {
                BowShapeX = GetLowWord (value);
                BowShapeY = GetHighWord (value);
            }
        }
        #endregion
        #endregion

        #region その他のメンバ (プロパティページに表示しない)

        /// <summary> WD補正値 </summary>
        [TypeConverter (typeof (FixedPointConverter))]
        [FixedPoint (3)]
        [ShiftableRange ("WdOffsetMin", "WdOffsetMax")]
        [LocalizedCategoryName ("RES_WorkDistance")]
        [PropertyOrder ((int)DisplayOrder.WdOffset)]
        [LocalizedDisplayName ("RES_WdOffset")]
        [LocalizedDescription ("")]
        [TargetFunctionLimits (MarkingData.FunctionLimitKeys.WD_BY_RULER)]
        public int WdOffset
        {
            get { return GetDirectly (VeltaLor.ConfigAddr.work_dist_correction_user_offset); }
            set
            {
                SetPropertyValue (VeltaLor.ConfigAddr.work_dist_correction_user_offset, value,
                    WdOffset, SetDirectly, "WdOffset");
            }
        }
        #endregion

        #region General Method
        #region Initialize

        public void InitializeValues ()
        {
            var maxMkPosINI = Constants.Default.MarkingPositionCalibInit;
            MarkingPositionX = maxMkPosINI;
            MarkingPositionY = maxMkPosINI;

            var maxMkDistINI = Constants.Default.MarkingDistortionCalibInit;
            var distVal = MakeInt32 (maxMkDistINI, maxMkDistINI);
            Parallelogram = distVal;
            Trapezoid = distVal;
            BowShape = distVal;
            Pincushion = distVal;

            WdOffset = Constants.Default.WdOffsetInit;
        }
        #endregion

        void SetPropertyValue (VeltaLor.ConfigAddr addr, int newValue, int oldValue,
            Action<VeltaLor.ConfigAddr, int> setter, string propertyName)
        {
            if (EqualityComparer<int>.Default.Equals (newValue, oldValue))
                return;

            setter (addr, newValue);
            RaisePropertyChanged (propertyName);
        }

        int GetDirectly (VeltaLor.ConfigAddr addr)
        {
            return _values.GetOrDefault (addr, 0);
        }

        int GetLowWord (VeltaLor.ConfigAddr addr)
        {
            return GetLowWord (_values.GetOrDefault (addr, 0));
        }

        int GetHighWord (VeltaLor.ConfigAddr addr)
        {
            return GetHighWord (_values.GetOrDefault (addr, 0));
        }

        void SetDirectly (VeltaLor.ConfigAddr addr, int value)
        {
            _values [addr] = value;
        }

        void SetLowWord (VeltaLor.ConfigAddr addr, int value)
        {
            var hw = GetHighWord (_values.GetOrDefault (addr, 0));
            _values [addr] = MakeInt32 (value, hw);
        }

        void SetHighWord (VeltaLor.ConfigAddr addr, int value)
        {
            var lw = GetLowWord (_values.GetOrDefault (addr, 0));
            _values [addr] = MakeInt32 (lw, value);
        }

        short GetLowWord (int value)
        {
            return (short)(value & 0xFFFF);
        }

        short GetHighWord (int value)
        {
            return (short)((value >> 16) & 0xFFFF);
        }

        int MakeInt32 (int low, int high)
        {
            return ((short)low & 0xFFFF | ((short)high & 0xFFFF) << 16);
        }
        #endregion
    }

    class FaybUnitCalibrationItemConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor (object value, PropertyDescriptorCollection descriptors, PropertyDescriptor item)
        {
            var marker = value as FaybUnitCalibrationItem;

            if ((marker) == null) {
                return null;
            }

            return new DynamicDisplayDescriptor (item, true, marker.IsReadOnly);
        }
    }


    /* IEqualityComparer example: https://msdn.microsoft.com/en-us/library/bb338049%28v=vs.110%29.aspx#codesnippet2 */
    /// <summary>
    /// Compares the attributes of an object to determine if they have equality.
    /// </summary>
    public class FaybUnitCalibrationItemEqualityComparer : IEqualityComparer<FaybUnitCalibrationItem>
    {
        private static FaybUnitCalibrationItemEqualityComparer defaultInstance;

        /// <summary>
        /// Returns a default equality comparer for the type specified by the generic argument.
        /// </summary>
        public static FaybUnitCalibrationItemEqualityComparer Default
        {
            get { return defaultInstance ?? (defaultInstance = new FaybUnitCalibrationItemEqualityComparer ()); }
        }

        private FaybUnitCalibrationItemEqualityComparer()
        {
        }

        public bool Equals(FaybUnitCalibrationItem x, FaybUnitCalibrationItem y)
        {
            if (x == null && y == null) {
                return true;
            }
            if (x == null && y != null) {
                return false;
            }
            if (x != null && y == null) {
                return false;
            }
            if (ReferenceEquals(x, y)) {
                return true;
            }

            if (!EqualityComparer<int>.Default.Equals(x.MarkingPositionX, y.MarkingPositionX) ||
                !EqualityComparer<int>.Default.Equals(x.MarkingPositionY, y.MarkingPositionY) ||
                !EqualityComparer<int>.Default.Equals(x.Parallelogram, y.Parallelogram) ||
                !EqualityComparer<int>.Default.Equals(x.Trapezoid, y.Trapezoid) ||
                !EqualityComparer<int>.Default.Equals(x.BowShape, y.BowShape) ||
                !EqualityComparer<int>.Default.Equals(x.Pincushion, y.Pincushion) ||
                !EqualityComparer<int>.Default.Equals(x.WdOffset, y.WdOffset)) {
                return false;
            }

            return true;
        }

        public int GetHashCode(FaybUnitCalibrationItem obj)
        {
            ThrowIf.Null (obj, "obj");
            unchecked {
                int hash = 17;
                hash = hash * 31 + obj.MarkingPositionX;
                hash = hash * 31 + obj.MarkingPositionY;
                hash = hash * 31 + obj.Parallelogram;
                hash = hash * 31 + obj.Trapezoid;
                hash = hash * 31 + obj.BowShape;
                hash = hash * 31 + obj.Pincushion;
                hash = hash * 31 + obj.WdOffset;
                return hash;
            }
        }
    }


    public static class FaybUnitCalibrationItemExtensionMethods
    {
        internal static void SetToSystemReserveSetting(this FaybUnitCalibrationItem item, SystemReserveSetting setting)
        {
            if (item == null || setting == null) {
                return;
            }

            if (!EqualityComparer<int>.Default.Equals(setting.machine_user_offset_x, item.MarkingPositionX)) {
                setting.machine_user_offset_x = item.MarkingPositionX;
            }

            if (!EqualityComparer<int>.Default.Equals(setting.machine_user_offset_y, item.MarkingPositionY)) {
                setting.machine_user_offset_y = item.MarkingPositionY;
            }

            if (!EqualityComparer<int>.Default.Equals(setting.area_user_correction_rect, item.Parallelogram)) {
                setting.area_user_correction_rect = item.Parallelogram;
            }

            if (!EqualityComparer<int>.Default.Equals(setting.area_user_correction_dai, item.Trapezoid)) {
                setting.area_user_correction_dai = item.Trapezoid;
            }

            if (!EqualityComparer<int>.Default.Equals(setting.area_user_correction_yumi, item.BowShape)) {
                setting.area_user_correction_yumi = item.BowShape;
            }

            if (!EqualityComparer<int>.Default.Equals(setting.area_user_correction_ito, item.Pincushion)) {
                setting.area_user_correction_ito = item.Pincushion;
            }

            if (!EqualityComparer<int>.Default.Equals(setting.work_dist_correction_user_offset, item.WdOffset))
            {
                setting.work_dist_correction_user_offset = item.WdOffset;
            }
        }

        public static void GetFromSystemReserveSetting (this FaybUnitCalibrationItem item, SystemReserveSetting setting)
        {
            if (item == null || setting == null) {
                return;
            }

            item.MarkingPositionX = setting.machine_user_offset_x;
            item.MarkingPositionY = setting.machine_user_offset_y;
            item.Parallelogram = setting.area_user_correction_rect;
            item.Trapezoid = setting.area_user_correction_dai;
            item.BowShape = setting.area_user_correction_yumi;
            item.Pincushion = setting.area_user_correction_ito;
            item.WdOffset = setting.work_dist_correction_user_offset;
        }
    }
}
