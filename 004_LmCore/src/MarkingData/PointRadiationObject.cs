/*
 * Represents a point-radiation marking object whose settings hold a fixed set of
 * PointRadiationElement entries, one per ID from PointRadElementIndexMin to
 * PointRadElementIndexMax. Only the parameterless constructor creates those entries. Elements
 * exposes them as a filtered copy of Settings. For external-data serialization the elements are
 * detached into serializedElements before writing. After reading, MergeDeserializedSettings
 * combines the attached and detached elements, sorts them by ID and reattaches them. Most other
 * members only adjust how inherited properties appear in a property grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;
using Constants = LmData.Properties.Constants;

namespace LmCore.MarkingData
{
    [Serializable]
    [TypeConverter(typeof(PointRadiationObjectConverter))]
    [LocalizedDisplayName("RES_PointRadiationObjectName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1250_1)]
    public class PointRadiationObject : MarkingObjectBase, IPlatformCompatibleObject
    {
        #region Constructor

        /// <summary>
        /// Only this constructor builds the elements; the name-taking constructor leaves the
        /// settings without any PointRadiationElement entries.
        /// </summary>
        public PointRadiationObject() : this(string.Empty)
        {
            BuildElements();
        }

        public PointRadiationObject(string name) : base(name, MarkingObjectType.POINTRAD) { }
        #endregion



        #region Public Members

        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.ID)]
        public override int ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber1)]
        [LocalizedDisplayName("RES_FormerPointRadObjectNumber1")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        public int? FormerObjectNumber1
        {
            // Read-only and recomputed from ID on every read through LmdauObjectNumberConverter.
            // The result is nullable, so an ID can map to no former number.
            get { return LmdauObjectNumberConverter.GetInstance().TryConvertToFormerPointRadObjectNumber(ID); }
        }

        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber2)]
        [LocalizedDisplayName("RES_FormerPointRadObjectNumber2")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        public int? FormerObjectNumber2
        {
            // Works like FormerObjectNumber1, but goes through LmuObjectNumberConverter and is
            // gated by a different function-limit key.
            get { return LmuObjectNumberConverter.GetInstance().TryConvertToFormerPointRadObjectNumber(ID); }
        }

        /// <summary>
        /// Overridden only to give the position properties their own display names; values pass
        /// straight through to the base.
        /// </summary>
        [LocalizedDisplayName("RES_MarkingPositionX")]
        public override int PositionX
        {
            get { return base.PositionX; }
            set { base.PositionX = value; }
        }

        [LocalizedDisplayName("RES_MarkingPositionY")]
        public override int PositionY
        {
            get { return base.PositionY; }
            set { base.PositionY = value; }
        }

        /// <summary>
        /// Hidden from the property grid, while the base class still stores the value.
        /// </summary>
        [Browsable(false)]
        public override int ScanSpeedOffset
        {
            get { return base.ScanSpeedOffset; }
            set { base.ScanSpeedOffset = value; }
        }

        [Browsable(false)]
        public IList<PointRadiationElement> Elements
        {
            // Builds a new list on every read, so adding to or removing from the returned list
            // does not change Settings. The element objects themselves are the ones held in
            // Settings.
            get { return Settings.OfType<PointRadiationElement>().ToList(); }
        }

        #endregion



        #region Private Members

        #region Extended Serialization Supports

        /// <summary>
        /// Points the inner settings owner back to this instance for every usage, but merges
        /// detached elements only for external-data deserialization.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.SetInnerSettingsOwner(this);
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                this.MergeDeserializedSettings();
            }
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            if (SerializationUsage.ExternalData != SerializationContextHelper.ConvertToUsage(context))
            {
                return;
            }

            // Moves the elements out of settings into serializedElements, then clears the inner
            // settings owner; other usages serialize unchanged.
            this.serializedElements = SerializationHelper.DetachSerializingDataFrom<PointRadiationElement>(this, this.settings, null);
            this.SetInnerSettingsOwner(null);
        }

        /// <summary>
        /// Example: if settings holds elements 1 and 3 and serializedElements holds 2, the combined
        /// list is sorted to 1, 2, 3. The existing elements are then removed from settings and the
        /// sorted list is attached back. serializedElements is reset whether or not a merge
        /// happened.
        /// </summary>
        private void MergeDeserializedSettings()
        {
            if (!(this.settings == null))
            {
                var hasData = SerializationHelper.HasSerializedData(this.serializedElements);
                if (hasData)
                {
                    var deserializedSortableData = this.settings.OfType<PointRadiationElement>().ToList();
                    deserializedSortableData.AddRange(SerializationHelper.GetDeserializedDataFrom<PointRadiationElement>(this.serializedElements));
                    deserializedSortableData.Sort((x, y) => x.ID - y.ID);

                    // Copied to a list first because Remove changes settings while the loop runs.
                    var removingElements = this.settings.OfType<PointRadiationElement>().ToList();
                    foreach (var element in removingElements)
                    {
                        this.Remove(element);
                    }

                    SerializationHelper.AttachDeserializedDataTo<SettingBase>(this, this.settings, deserializedSortableData);
                }
            }
            SerializationHelper.ResetDeserializedData(ref this.serializedElements);
        }

        #endregion

        /// <summary>
        /// Creates one element per ID in ascending order, each with this object as scope, and adds
        /// each to the settings.
        /// </summary>
        private void BuildElements()
        {
            var idMin = Constants.Default.PointRadElementIndexMin;
            var idMax = Constants.Default.PointRadElementIndexMax;

            for (int id = idMin; id <= idMax; ++id)
            {
                int tmpId = id;

                var setting = new PointRadiationElement(this) { ID = tmpId };
                Add(setting);
            }
        }

        /// <summary>
        /// Negative values place ID, the two former numbers and LayerId ahead of Name, which takes
        /// 0.
        /// </summary>
        private enum DisplayOrder
        {
            ID = -4,
            FormerObjectNumber1 = -3,
            FormerObjectNumber2 = -2,
            LayerId = -1,
            Name,
            IsMarkable,
            IsWorkImage,
            PositionX,
            PositionY,
            Angle,
            LaserPowerOffset,
            PulseCycleOffset,
        }

        /// <summary>
        /// Holds detached elements only between serialization or deserialization and the merge,
        /// after which it is reset.
        /// </summary>
        private ArrayList serializedElements;

        #endregion

    }
}
