/*
 * Holds the power correction values for the edges, corners and curve regions, and keeps each edge
 * and corner value twice: as an inner value and as a percent value shown in the property grid.
 * Setting a Percent property converts the value with ConverToInnnerValue and writes the matching
 * inner property, so both representations move together and both raise change notifications.
 * InitializeParameter works the other way and rebuilds every Percent value from the current inner
 * values. For external-data serialization, the callbacks clear the owner link of InnerSettings
 * while the object is written and restore it afterwards.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// パワー補正：パラメータの設定。
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class PowerCorrectionParameterSetting : SettingBase
    {
        /// <summary>
        /// パワー補正値の中央値
        /// </summary>
        private const int EDGE_MID = 1000;

        /// <summary>
        /// Inner edge values start at 0, which ConvertToDisplayValue maps to (0 + 1000) / 10 = 100,
        /// the same as the percent defaults below, so a new object starts consistent.
        /// </summary>
        private int rightEdgePowerCorrectionValue;
        private int leftEdgePowerCorrectionValue;
        private int topEdgePowerCorrectionValue;
        private int bottomEdgePowerCorrectionValue;
        /// <summary>
        /// Display-scale edge values default to 100, which ConverToInnnerValue maps back to 100 *
        /// 10 - 1000 = 0, matching the inner fields above.
        /// </summary>
        private int percentRightEdgePowerCorrectionValue = 100;
        private int percentLeftEdgePowerCorrectionValue = 100;
        private int percentTopEdgePowerCorrectionValue = 100;
        private int percentBottomEdgePowerCorrectionValue = 100;
        /// <summary>
        /// Inner corner values use the same scale and the same EDGE_MID offset as the edges.
        /// </summary>
        private int leftTopCornerPowerCorrectionValue;
        private int rightTopCornerPowerCorrectionValue;
        private int leftBottomCornerPowerCorrectionValue;
        private int rightBottomCornerPowerCorrectionValue;
        /// <summary>
        /// Display-scale corner values default to 100, the value that corresponds to inner 0.
        /// </summary>
        private int percentLeftTopCornerPowerCorrectionValue = 100;
        private int percentRightTopCornerPowerCorrectionValue = 100;
        private int percentLeftBottomCornerPowerCorrectionValue = 100;
        private int percentRightBottomCornerPowerCorrectionValue = 100;
        /// <summary>
        /// Curve values have no percent counterpart, no DisplayOrder entry, and are not touched by
        /// InitializeParameter; only their own properties change them.
        /// </summary>
        private int xPosCurvePowerCorrectionValue;
        private int xNegCurvePowerCorrectionValue;
        private int yPosCurvePowerCorrectionValue;
        private int yNegCurvePowerCorrectionValue;

        /// <summary>
        /// プロパティを表示順に並べ替えて表示するためのインデックス。
        /// </summary>
        private enum DisplayOrder:int
        {
            /// <summary>
            /// The member values 0 to 7 are passed to PropertyOrder and place the four edges
            /// (right, left, top, bottom) before the four corners, so reordering members reorders
            /// the grid.
            /// </summary>
            PercentRightEdgePowerCorrectionValue,
            PercentLeftEdgePowerCorrectionValue,
            PercentTopEdgePowerCorrectionValue,
            PercentBottomEdgePowerCorrectionValue,
            PercentLeftTopCornerPowerCorrectionValue,
            PercentRightTopCornerPowerCorrectionValue,
            PercentLeftBottomCornerPowerCorrectionValue,
            PercentRightBottomCornerPowerCorrectionValue,
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="scope">上位の設定クラス</param>
        internal PowerCorrectionParameterSetting(MarkingDataBase scope)
            : base(scope, SettingType.PowerCorrectionSetting)
        {
        }

        /// <summary>
        /// 右端部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int RightEdgePowerCorrectionValue
        {
            get { return this.rightEdgePowerCorrectionValue; }
            set
            {
                // Writing this property directly changes only the inner value;
                // PercentRightEdgePowerCorrectionValue keeps its old value until
                // InitializeParameter recomputes it.
                this.rightEdgePowerCorrectionValue = value;
                RaisePropertyChanged("RightEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 右端部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange(typeof(int), "EdgePowerCorrectionMin", "EdgePowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedDisplayName("RightEdgePowerCorrectionName")]
        [PropertyOrder((int)DisplayOrder.PercentRightEdgePowerCorrectionValue)]
        [LocalizedCategoryName("EdgePowerCorrectionCat")]
        
        public int PercentRightEdgePowerCorrectionValue
        {
            get { return this.percentRightEdgePowerCorrectionValue; }
            set
            {
                // The percent field is stored first, then the inner property is set through its
                // setter so that its own notification fires, and the percent notification comes
                // last. Example: 150 gives 150 * 10 - 1000 = 500, and 0 gives -1000.
                this.percentRightEdgePowerCorrectionValue = value;
                this.RightEdgePowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentRightEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 左端部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int LeftEdgePowerCorrectionValue
        {
            get { return this.leftEdgePowerCorrectionValue; }
            set
            {
                // Setting this directly leaves PercentLeftEdgePowerCorrectionValue unchanged.
                this.leftEdgePowerCorrectionValue = value;
                RaisePropertyChanged("LeftEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 左端部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange(typeof(int), "EdgePowerCorrectionMin", "EdgePowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedDisplayName("LeftEdgePowerCorrectionName")]
        [PropertyOrder((int)DisplayOrder.PercentLeftEdgePowerCorrectionValue)]
        [LocalizedCategoryName("EdgePowerCorrectionCat")]
        public int PercentLeftEdgePowerCorrectionValue
        {
            get { return this.percentLeftEdgePowerCorrectionValue; }
            set
            {
                this.percentLeftEdgePowerCorrectionValue = value;
                // Same sequence as the right edge: 200 becomes inner 1000, and 100 becomes inner
                // 0.
                this.LeftEdgePowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentLeftEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 上端部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int TopEdgePowerCorrectionValue
        {
            get { return this.topEdgePowerCorrectionValue; }
            set
            {
                this.topEdgePowerCorrectionValue = value;
                RaisePropertyChanged("TopEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 上端部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange(typeof(int), "EdgePowerCorrectionMin", "EdgePowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedDisplayName("TopEdgePowerCorrectionName")]
        [PropertyOrder((int)DisplayOrder.PercentTopEdgePowerCorrectionValue)]
        [LocalizedCategoryName("EdgePowerCorrectionCat")]
        public int PercentTopEdgePowerCorrectionValue
        {
            get { return this.percentTopEdgePowerCorrectionValue; }
            set
            {
                this.percentTopEdgePowerCorrectionValue = value;
                // Same sequence as the other edges: the inner top value becomes value * 10 - 1000.
                this.TopEdgePowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentTopEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 下端部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int BottomEdgePowerCorrectionValue
        {
            get { return this.bottomEdgePowerCorrectionValue; }
            set
            {
                this.bottomEdgePowerCorrectionValue = value;
                RaisePropertyChanged("BottomEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 下端部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange(typeof(int), "EdgePowerCorrectionMin", "EdgePowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedDisplayName("BottomEdgePowerCorrectionName")]
        [PropertyOrder((int)DisplayOrder.PercentBottomEdgePowerCorrectionValue)]
        [LocalizedCategoryName("EdgePowerCorrectionCat")]
        public int PercentBottomEdgePowerCorrectionValue
        {
            get { return this.percentBottomEdgePowerCorrectionValue; }
            set
            {
                this.percentBottomEdgePowerCorrectionValue = value;
                // Same sequence as the other edges: 50 becomes inner 50 * 10 - 1000 = -500.
                this.BottomEdgePowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentBottomEdgePowerCorrectionValue");
            }
        }

        /// <summary>
        /// 左上コーナー部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int LeftTopCornerPowerCorrectionValue
        {
            get { return this.leftTopCornerPowerCorrectionValue; }
            set
            {
                // Setting this directly leaves the matching percent corner value unchanged.
                this.leftTopCornerPowerCorrectionValue = value;
                RaisePropertyChanged("LeftTopCornerPowerCorrectionValue");
            }
        }

        /// <summary>
        /// 左上コーナー部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [LocalizedDisplayName("LeftTopCornerPowerCorrectionName")]
        [ShiftableRange(typeof(int), "CornerPowerCorrectionMin", "CornerPowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
       
        [PropertyOrder((int)DisplayOrder.PercentLeftTopCornerPowerCorrectionValue)]
        [LocalizedCategoryName("CornerPowerCorrectionCat")]
        public int PercentLeftTopCornerPowerCorrectionValue
        {
            get { return this.percentLeftTopCornerPowerCorrectionValue; }
            set
            {
                this.percentLeftTopCornerPowerCorrectionValue = value;
                // Corners use the same conversion as edges; only the range attribute names differ.
                // Example: 120 becomes inner 200.
                this.LeftTopCornerPowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentLeftTopCornerPowerCorrectionValue");
            }
        }

        /// <summary>
        /// 右上コーナー部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int RightTopCornerPowerCorrectionValue
        {
            get { return this.rightTopCornerPowerCorrectionValue; }
            set
            {
                this.rightTopCornerPowerCorrectionValue = value;
                RaisePropertyChanged("RightTopCornerPowerCorrectionValue");
            }
        }

        /// <summary>
        /// 右上コーナー部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [LocalizedDisplayName("RightTopCornerPowerCorrectionName")]
        [ShiftableRange(typeof(int), "CornerPowerCorrectionMin", "CornerPowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [PropertyOrder((int)DisplayOrder.PercentRightTopCornerPowerCorrectionValue)]
        [LocalizedCategoryName("CornerPowerCorrectionCat")]
        public int PercentRightTopCornerPowerCorrectionValue
        {
            get { return this.percentRightTopCornerPowerCorrectionValue; }
            set
            {
                this.percentRightTopCornerPowerCorrectionValue = value;
                // Same sequence as the left-top corner: percent field, then inner property, then
                // percent notification.
                this.RightTopCornerPowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentRightTopCornerPowerCorrectionValue");
            }
        }

        /// <summary>
        /// 左下コーナー部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int LeftBottomCornerPowerCorrectionValue
        {
            
            get { return this.leftBottomCornerPowerCorrectionValue; }
            set 
            { 
                this.leftBottomCornerPowerCorrectionValue = value;
                RaisePropertyChanged("LeftBottomCornerPowerCorrectionValue");
            }
        }

        /// <summary>
        /// 左下コーナー部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [LocalizedDisplayName("LeftBottomCornerPowerCorrectionName")]
        [ShiftableRange(typeof(int), "CornerPowerCorrectionMin", "CornerPowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [PropertyOrder((int)DisplayOrder.PercentLeftBottomCornerPowerCorrectionValue)]
        [LocalizedCategoryName("CornerPowerCorrectionCat")]
        public int PercentLeftBottomCornerPowerCorrectionValue
        {
            get { return this.percentLeftBottomCornerPowerCorrectionValue; }
            set
            {
                this.percentLeftBottomCornerPowerCorrectionValue = value;
                // Same conversion: 80 becomes inner 80 * 10 - 1000 = -200.
                this.LeftBottomCornerPowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentLeftBottomCornerPowerCorrectionValue");
            }
        }

        /// <summary>
        /// 右下コーナー部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int RightBottomCornerPowerCorrectionValue
        {
            get { return this.rightBottomCornerPowerCorrectionValue; }
            set 
            { 
                this.rightBottomCornerPowerCorrectionValue = value;
                RaisePropertyChanged("RightBottomCornerPowerCorrectionValue");
            }
        }

        /// <summary>
        /// 右下コーナー部のパワー補正値。
        /// 0（-100%）～200（+100%）で表示し、-100～+100で設定する。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [LocalizedDisplayName("RightBottomCornerPowerCorrectionName")]
        [ShiftableRange(typeof(int), "CornerPowerCorrectionMin", "CornerPowerCorrectionMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [PropertyOrder((int)DisplayOrder.PercentRightBottomCornerPowerCorrectionValue)]
        [LocalizedCategoryName("CornerPowerCorrectionCat")]
        public int PercentRightBottomCornerPowerCorrectionValue
        {
            get { return this.percentRightBottomCornerPowerCorrectionValue; }
            set
            {
                this.percentRightBottomCornerPowerCorrectionValue = value;
                // Same conversion as the other corners; the inner notification is raised before
                // the percent notification.
                this.RightBottomCornerPowerCorrectionValue = ConverToInnnerValue(value);
                RaisePropertyChanged("PercentRightBottomCornerPowerCorrectionValue");
            }
        }



        /// <summary>
        /// X正方向カーブ部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int XPosCurvePowerCorrectionValue
        {
            get { return this.xPosCurvePowerCorrectionValue; }
            set
            {
                // No conversion applies to curve values; the stored number is exactly what was
                // assigned.
                this.xPosCurvePowerCorrectionValue = value;
                RaisePropertyChanged("XPosCurvePowerCorrectionValue");
            }
        }

        /// <summary>
        /// X負方向カーブ部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int XNegCurvePowerCorrectionValue
        {
            get { return this.xNegCurvePowerCorrectionValue; }
            set
            {
                this.xNegCurvePowerCorrectionValue = value;
                RaisePropertyChanged("XNegCurvePowerCorrectionValue");
            }
        }

        /// <summary>
        /// Y正方向カーブ部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int YPosCurvePowerCorrectionValue
        {
            get { return this.yPosCurvePowerCorrectionValue; }
            set
            {
                this.yPosCurvePowerCorrectionValue = value;
                RaisePropertyChanged("YPosCurvePowerCorrectionValue");
            }
        }

        /// <summary>
        /// Y負方向カーブ部のパワー補正値。
        /// </summary>
        [Browsable(false)]
        public int YNegCurvePowerCorrectionValue
        {
            get { return this.yNegCurvePowerCorrectionValue; }
            set
            {
                this.yNegCurvePowerCorrectionValue = value;
                RaisePropertyChanged("YNegCurvePowerCorrectionValue");
            }
        }

        /// <summary>
        /// パラメータをInitializeする。
        /// </summary>
        public void InitializeParameter()
        {
            // Each line converts an inner value to display scale and assigns it through the
            // Percent setter, which converts it back and rewrites the inner value, so every inner
            // edge and corner value ends up a multiple of 10. For example, inner 505 gives (505 +
            // 1000) / 10 = 150 by integer division, and the setter then stores 150 * 10 - 1000 =
            // 500. Both notifications fire for all eight values, even when a value does not
            // change.
            this.PercentRightEdgePowerCorrectionValue = ConvertToDisplayValue(this.RightEdgePowerCorrectionValue);
            this.PercentLeftEdgePowerCorrectionValue = ConvertToDisplayValue(this.LeftEdgePowerCorrectionValue);
            this.PercentTopEdgePowerCorrectionValue = ConvertToDisplayValue(this.TopEdgePowerCorrectionValue);
            this.PercentBottomEdgePowerCorrectionValue = ConvertToDisplayValue(this.BottomEdgePowerCorrectionValue);
            this.PercentLeftTopCornerPowerCorrectionValue = ConvertToDisplayValue(this.LeftTopCornerPowerCorrectionValue);
            this.PercentRightTopCornerPowerCorrectionValue = ConvertToDisplayValue(this.RightTopCornerPowerCorrectionValue);
            this.PercentLeftBottomCornerPowerCorrectionValue = ConvertToDisplayValue(this.LeftBottomCornerPowerCorrectionValue);
            this.PercentRightBottomCornerPowerCorrectionValue = ConvertToDisplayValue(this.RightBottomCornerPowerCorrectionValue);
        }

        /// <summary>
        /// 値を変換して返す。
        /// </summary>
        /// <param name="value">変換元の値。</param>
        /// <returns>変換した値。</returns>
        private int ConverToInnnerValue(int value)
        {
            // Scales display values by 10 around EDGE_MID: 0, 100 and 200 give -1000, 0 and 1000.
            // There is no clamping here, so 250 gives 1500.
            return value * 10 - EDGE_MID;
        }

        /// <summary>
        /// 値を変換して返す。
        /// </summary>
        /// <param name="value">変換元の値。</param>
        /// <returns>変換した値。</returns>
        private int ConvertToDisplayValue(int value)
        {
            // Inverse of ConverToInnnerValue using C# integer division, which truncates toward
            // zero: 1000 gives 200, 995 gives 199, and -1005 gives -5 / 10 = 0.
            return (value + EDGE_MID) / 10;
        }

        /// <summary>
        /// デシリアライズ後に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // An external-data stream is written with Owner cleared, so this line relinks
            // InnerSettings to the freshly loaded object.
            if (this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
        }

        /// <summary>
        /// シリアライズ中に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // Owner is cleared only for external-data serialization and only while the graph is
            // written; OnSerialized sets it back, so these two callbacks must stay paired or the
            // live object keeps a null owner.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) &&
                this.InnerSettings != null)
            {
                this.InnerSettings.Owner = null;
            }
        }

        /// <summary>
        /// シリアライズ後に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Restores the owner link that OnSerializing cleared, under the same usage and null
            // conditions.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) &&
                this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
        }
    }
}
