/*
 * Holds one point-radiation element's editable settings: an enabled flag, an X/Y position, a
 * radiation time with its unit, and a laser power offset. It also checks the time against a
 * per-unit upper limit. Every editable setter goes through SetPropertyValue, which raises a
 * property change only when the stored value actually differs. DoValidateInstance reports error
 * E2609 for an enabled element whose time is above the limit for its unit. Disable and CopyTo
 * reset or transfer values through those same setters. The serialization callbacks detach the
 * inner settings owner during external-data serialization, and after deserialization they restore
 * the owner and repair an undefined time unit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;
using Constants = LmData.Properties.Constants;

namespace LmCore.MarkingData
{
    /// <summary>
    /// The PropertyOrder attributes below take their values from the private DisplayOrder enum,
    /// from PositionX at 0 to LaserPowerOffset at 4.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [LocalizedDisplayName("RES_PointRadiationElementName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
    public class PointRadiationElement : SettingBase
    {
        #region Constructor

        /// <summary>
        /// Registers with the given marking-data scope as SettingType.PointRadiationElement. Every
        /// field keeps its initializer default until a setter changes it.
        /// </summary>
        public PointRadiationElement(MarkingDataBase scope) : base(scope, SettingType.PointRadiationElement) { }

        #endregion



        #region Public Members

        /// <summary>
        /// Hidden from the property grid. The owning object assigns this value when it builds its
        /// elements and later sorts them by it.
        /// </summary>
        [Browsable(false)]
        public int ID
        {
            get { return id; }
            set { SetPropertyValue(value, ref id, "ID"); }
        }

        [Browsable(false)]
        public bool IsEnabled
        {
            // Stored in an int field: the getter treats any nonzero value as true, and the setter
            // stores 1 or 0, so a notification fires only when that int changes.
            get { return Convert.ToBoolean(isEnabled); }
            set { SetPropertyValue(Convert.ToInt32(value), ref isEnabled, "IsEnabled"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionXMin", "ObjPositionXMax")]
        [PropertyOrder((int)DisplayOrder.PositionX)]
        [LocalizedDisplayName("ObjPositionXName"), LocalizedDescription("")]
        public int PositionX
        {
            get { return positionX; }
            set { SetPropertyValue(value, ref positionX, "PositionX"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionYMin", "ObjPositionYMax")]
        [PropertyOrder((int)DisplayOrder.PositionY)]
        [LocalizedDisplayName("ObjPositionYName"), LocalizedDescription("")]
        public int PositionY
        {
            get { return positionY; }
            set { SetPropertyValue(value, ref positionY, "PositionY"); }
        }


        /// <summary>
        /// Interpreted in the unit given by TimeUnit. The setter accepts any int, and the per-unit
        /// upper bound only produces a validation error in DoValidateInstance; it never rejects the
        /// value.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 1)]
        [ShiftableRange("RadiationTimeMin", "RadiationTimeMax")]
        [PropertyOrder((int)DisplayOrder.RadiationTime)]
        [LocalizedDisplayName("RES_RadiationTimeName")]
        [LocalizedDescription("")]
        public int RadiationTime
        {
            get { return radiationTime; }
            set { SetPropertyValue(value, ref radiationTime, "RadiationTime"); }
        }

        [PropertyOrder((int)DisplayOrder.TimeUnit)]
        [LocalizedDisplayName("RES_TimeUnitName")]
        [LocalizedDescription("")]
        public RadiationTimeUnitOptions TimeUnit
        {
            // The field holds the enum's integer value, and Milliseconds is passed to
            // EnumHelper.ConvertToEnum as the fallback. OnDeserialized also replaces an undefined
            // stored value with Milliseconds.
            get { return EnumHelper.ConvertToEnum<RadiationTimeUnitOptions>(Convert.ToInt32(timeUnit), RadiationTimeUnitOptions.Milliseconds); }
            set { SetPropertyValue(Convert.ToInt32(value), ref timeUnit, "TimeUnit"); }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        [PropertyOrder((int)DisplayOrder.LaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        public int LaserPowerOffset
        {
            get { return laserPowerOffset; }
            set { SetPropertyValue(value, ref laserPowerOffset, "LaserPowerOffset"); }
        }

        /// <summary>
        /// Its field is NonSerialized, so it is null after deserialization. The setter assigns
        /// directly and raises no property change, unlike the other properties.
        /// </summary>
        [Browsable(false)]
        public TVVector[] Vector
        {
            get { return vector; }
            set { vector = value; }
        }

        /// <summary>
        /// Clears the enabled flag and restores position, time, unit and offset to their initial
        /// constants; ID and Vector stay as they are. Each assignment goes through a setter, so
        /// only values that actually change raise notifications.
        /// </summary>
        public void Disable()
        {
            IsEnabled = false;
            PositionX = Constants.Default.ObjPositionInit;
            PositionY = Constants.Default.ObjPositionInit;
            RadiationTime = Constants.Default.RadiationTimeInit;
            TimeUnit = RadiationTimeUnitOptions.Milliseconds;
            LaserPowerOffset = Constants.Default.LaserPowerOffsetInit;
        }

        /// <summary>
        /// An enabled source copies its flag and five values to dst. A disabled source calls
        /// dst.Disable instead, so dst gets the initial constants rather than the source's stored
        /// values. ID and Vector are never copied, and a null dst throws NullReferenceException.
        /// </summary>
        public void CopyTo(PointRadiationElement dst)
        {
            if (IsEnabled)
            {
                dst.IsEnabled = IsEnabled;
                dst.PositionX = PositionX;
                dst.PositionY = PositionY;
                dst.RadiationTime = RadiationTime;
                dst.TimeUnit = TimeUnit;
                dst.LaserPowerOffset = LaserPowerOffset;
            }
            else
            {
                dst.Disable();
            }
        }

        #endregion



        #region Protected Methods

        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            base.DoValidateInstance(changedObject, propertyName);

            // Checks only when this element is the object that changed. A change reported for
            // another object leaves this element's E2609 state untouched.
            if (ReferenceEquals(this, changedObject))
            {
                var strErrPropetyNameList = string.Empty;
                var errCode = "E2609";
                if (IsAboveMaxRadiationTime(this.IsEnabled, this.RadiationTime, this.TimeUnit))
                {
                    strErrPropetyNameList += StringHelper.GetErrorMessage(errCode);
                }

                // Called on every check of this element: with the E2609 message when the limit is
                // exceeded, and with an empty string otherwise.
                this.SetInstanceError(errCode, strErrPropetyNameList);
            }
        }

        /// <summary>
        /// The limit is expressed in the selected unit, and time is compared against it in that
        /// same unit. Each limit is the next larger unit's limit times 60 or 1000: 480 × 60 =
        /// 28800, 28800 × 60 = 1728000, 1728000 × 1000 = 1728000000. The comparison is strict, so
        /// with Hours a time of 480 passes and 481 is above.
        /// </summary>
        private bool IsAboveMaxRadiationTime(bool enabled, int time, RadiationTimeUnitOptions unit)
        {
            if (enabled == false)
            {
                // 非表示のパルス・ボールは値のチェックを行わない
                return false;
            }

            int msMaxLimit;

            // Reached only for enabled elements. A unit outside the five cases throws rather than
            // passing as valid.
            switch (unit)
            {
                case RadiationTimeUnitOptions.Milliseconds:
                    msMaxLimit = 1728000000;
                    break;
                case RadiationTimeUnitOptions.Seconds:
                    msMaxLimit = 1728000;
                    break;
                case RadiationTimeUnitOptions.Minutes:
                    msMaxLimit = 28800;
                    break;
                case RadiationTimeUnitOptions.Hours:
                    msMaxLimit = 480;
                    break;
                case RadiationTimeUnitOptions.Microseconds:
                    // 1,728,000,000,000 µs does not fit in int, so no stored time is above it.
                    msMaxLimit = int.MaxValue;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("unit");
            }

            if (msMaxLimit < time)
            {
                return true;
            }

            return false;
        }
        #endregion



        #region Private Methods

        /// <summary>
        /// Runs after deserialization. It points the inner settings' owner back to this instance,
        /// then resets a timeUnit integer that names no RadiationTimeUnitOptions member to
        /// Milliseconds.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.SetInnerSettingsOwner(this);

            if (!Enum.IsDefined(typeof(RadiationTimeUnitOptions), timeUnit))
            {
                this.timeUnit = Convert.ToInt32(RadiationTimeUnitOptions.Milliseconds);
            }
        }

        /// <summary>
        /// OnSerializing and OnSerialized bracket external-data serialization: the inner settings
        /// owner is set to null before the graph is written and back to this afterward. Other
        /// usages keep the owner throughout.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                this.SetInnerSettingsOwner(null);
            }
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                this.SetInnerSettingsOwner(this);
            }
        }

        private enum DisplayOrder
        {
            PositionX,
            PositionY,
            RadiationTime,
            TimeUnit,
            LaserPowerOffset,
        }

        /// <summary>
        /// Uses the default equality comparer for T and returns early on equal values, so
        /// PropertyChanged fires only for real changes. The field is written before the event is
        /// raised, so handlers read the new value.
        /// </summary>
        private void SetPropertyValue<T>(T value, ref T field, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(value, field))
            {
                return;
            }

            field = value;

            this.RaisePropertyChanged(propertyName);
        }

        #endregion



        #region Private Fields

        [NonSerialized]
        private TVVector[] vector;

        /// <summary>
        /// Elements built by the owning object replace this initial value with IDs from
        /// PointRadElementIndexMin to PointRadElementIndexMax.
        /// </summary>
        private int id = Constants.Default.PointRadElementIndexInit;

        /// <summary>
        /// New elements start disabled, stored as 0.
        /// </summary>
        private int isEnabled = Convert.ToInt32(false);

        private int positionX = Constants.Default.ObjPositionInit;

        private int positionY = Constants.Default.ObjPositionInit;

        private int radiationTime = Constants.Default.RadiationTimeInit;

        private int timeUnit = Convert.ToInt32(RadiationTimeUnitOptions.Milliseconds);

        private int laserPowerOffset = Constants.Default.LaserPowerOffsetInit;

        #endregion

    }
}
