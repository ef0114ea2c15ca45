/*
 * Models a step-and-repeat layout: a Row by Col grid spaced by RowStep and ColStep, with an
 * anchor, counting options and a marking direction. Its child StepAdjustSetting and StepSetting
 * entries live in the inherited Settings collection. The adjust entries are cached in a
 * non-serialized list, while StepSettings is rebuilt from Settings on every read, and both are
 * returned sorted by OrderIndex. Whenever the child collection changes, the cache is rebuilt and
 * both groups are renumbered from zero in their current order before the change is passed to the
 * base. When enabled, validation limits Row times Col to MaxStepCount and the setting reports the
 * STEP_AND_REPEAT function.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    [Serializable]
    [TypeConverter(typeof(StepRepeatConverter))]
    [LocalizedDisplayName("StepSetName")]
    public class StepRepeatSetting : SettingBase
    {
        private enum DisplayOrder
        {
            Enabled,
            Style,
            Row,
            Col,
            RowStep,
            ColStep,
            BasePosition,
            XOffset,
            YOffset,
            CountUpEachStep,
            MarkingOffCountAction,
            CountStartPosition,
            MarkingDirection,
            FineAdjustment,
            StepSettings,
        }

        private bool enabled;
        /// <summary>
        /// Step values are fixed-point with three decimals, so 5000 stands for 5.000. The
        /// constructor assigns these same defaults again through the properties.
        /// </summary>
        private int row = 2, column = 2, rowStep = 5000, columnStep = 5000;
        private StepRepeatAnchor basePosition;
        private bool countUpEachStep;
        private StepRepeatCountOption markingOffCountAction = StepRepeatCountOption.CountMarkOffStep;
        /// <summary>
        /// OptionalField lets streams without this field deserialize; OnDeserializing then supplies
        /// the BasePosition default.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private int countStartPosition = Convert.ToInt32(StepRepeatCountAnchorOption.BasePosition);
        private StepRepeatMarkDirection markingDirection;

        /// <summary>
        /// Rebuilt from Settings rather than serialized; it is null after deserialization until
        /// OnDeserialized refills it.
        /// </summary>
        [NonSerialized]
        private List<StepAdjustSetting> adjustSettingList = new List<StepAdjustSetting>();

        #region Constructor
        public StepRepeatSetting(MarkingDataBase scope)
            : base(scope, SettingType.StepRepeatSetting)
        {
            // Assigning through the setters raises a change event for each value, which the field
            // initializers do not.
            Enabled = false;
            Row = 2;
            Col = 2;
            RowStep = 5000;
            ColStep = 5000;
            BasePosition = StepRepeatAnchor.LeftTop;
            CountUpEachStep = false;
            MarkingOffCountAction = StepRepeatCountOption.CountMarkOffStep;
            MarkingDirection = StepRepeatMarkDirection.Horizontal;
            // LaserPowerAdjust has no initializer, so this assignment is what gives a new instance
            // 1 instead of 0.
            LaserPowerAdjust = 1;
            InitializeOptionalFields();
        }
        #endregion

        #region Properties
        [Browsable(false)]
        public int MaxStepCount
        {
            // Fixed upper bound on Row times Col, checked in DoValidateInstance.
            get { return 10000; }
        }

        [RefreshProperties(RefreshProperties.All),
        LocalizedCategoryName("SandRCat"),
        PropertyOrder((int)DisplayOrder.Enabled),
        LocalizedDisplayName("EnabledName")
        ]
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }

        [ShiftableRange(typeof(int), "RowMin", "RowMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRCat"),
        PropertyOrder((int)DisplayOrder.Row),
        LocalizedDisplayName("RowName"),
        LocalizedDescription("")
        ]
        public int Row
        {
            get { return row; }
            set
            {
                row = value;
                RaisePropertyChanged("Row");
            }
        }

        [ShiftableRange(typeof(int), "ColumnMin", "ColumnMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRCat"),
        PropertyOrder((int)DisplayOrder.Col),
        LocalizedDisplayName("ColumnName"),
        LocalizedDescription("")
        ]
        public int Col
        {
            get { return column; }
            set
            {
                column = value;
                RaisePropertyChanged("Col");
            }
        }

        [TypeConverter(typeof(FixedPointConverter)),
        MachineSpecificRange("MarkingAreaRangeMin", "MarkingAreaRangeMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)),
        FixedPoint(3),
        LocalizedCategoryName("SandRCat"),
        PropertyOrder((int)DisplayOrder.RowStep),
        LocalizedDisplayName("RowStepName"),
        LocalizedDescription("")
        ]
        public int RowStep
        {
            get { return rowStep; }
            set
            {
                rowStep = value;
                RaisePropertyChanged("RowStep");
            }
        }

        [TypeConverter(typeof(FixedPointConverter)),
        MachineSpecificRange("MarkingAreaRangeMin", "MarkingAreaRangeMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)),
        FixedPoint(3),
        LocalizedCategoryName("SandRCat"),
        PropertyOrder((int)DisplayOrder.ColStep),
        LocalizedDisplayName("ColumnStepName"),
        LocalizedDescription("")
        ]
        public int ColStep
        {
            get { return columnStep; }
            set
            {
                columnStep = value;
                RaisePropertyChanged("ColStep");
            }
        }

        [LocalizedCategoryName("SandRCat"),
        PropertyOrder((int)DisplayOrder.BasePosition),
        LocalizedDisplayName("BasePositionName"),
        LocalizedDescription("")]
        public StepRepeatAnchor BasePosition
        {
            get {
                return basePosition;
            }
            set
            {
                basePosition = value;
                RaisePropertyChanged("BasePosition");
            }
        }


        [RefreshProperties(RefreshProperties.All),
        LocalizedCategoryName("SandRCntCat"),
        PropertyOrder((int)DisplayOrder.CountUpEachStep),
        LocalizedDisplayName("CounterCountUpEachStepName"),
        LocalizedDescription("")]
        public bool CountUpEachStep
        {
            get { return countUpEachStep; }
            set
            {
                countUpEachStep = value;
                RaisePropertyChanged("CountUpEachStep");
            }
        }

        [LocalizedCategoryName("SandRCntCat"),
        PropertyOrder((int)DisplayOrder.MarkingOffCountAction),
        LocalizedDisplayName("MarkingOffCountActionName"),
        LocalizedDescription("")]
        public StepRepeatCountOption MarkingOffCountAction
        {
            get { return markingOffCountAction; }
            set
            {
                markingOffCountAction = value;
                RaisePropertyChanged("MarkingOffCountAction");
            }
        }

        [LocalizedCategoryName("SandRCntCat"),
        PropertyOrder((int)DisplayOrder.CountStartPosition),        
        LocalizedDisplayName("RES_CountStartPositionName"),
        LocalizedDescription(""),
        TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1),
        ]
        public StepRepeatCountAnchorOption CountStartPosition
        {
            get
            {
                // Converts the stored number back through EnumHelper, with BasePosition given as
                // the fallback value.
                return EnumHelper.ConvertToEnum(countStartPosition, StepRepeatCountAnchorOption.BasePosition);
            }
            set
            {
                countStartPosition = Convert.ToInt32(value);
                RaisePropertyChanged("CountStartPosition");
            }
        }


        [LocalizedCategoryName("SandRCntCat"),
        PropertyOrder((int)DisplayOrder.MarkingDirection),
        LocalizedDisplayName("MarkingDirectionName"),
        LocalizedDescription("")]
        public StepRepeatMarkDirection MarkingDirection
        {
            get
            {
                return markingDirection;
            }
            set
            {
                markingDirection = value;
                RaisePropertyChanged("MarkingDirection");
            }
        }

        [LocalizedCategoryName("SandRFineCat"),
        PropertyOrder((int)DisplayOrder.FineAdjustment),
        LocalizedDisplayName("FineAdjustmentName"),
        LocalizedDescription("")
        ]
        public ReadOnlyCollection<StepAdjustSetting> FineAdjustment
        {
            get
            {
                // Returns a read-only view of the cached list. UpdateAdjustList swaps in a new
                // list, so a view taken earlier keeps showing the old entries.
                return adjustSettingList == null ? null : adjustSettingList.AsReadOnly();
            }
            private set {
                // The private setter only throws; the contents come from the StepAdjustSetting
                // children in Settings.
                throw new System.InvalidOperationException();
            }
        }

        [LocalizedCategoryName("SandRFineCat"),
        PropertyOrder((int)DisplayOrder.StepSettings),
        LocalizedDisplayName("StepRepeatStepSettingsName")]
        public ReadOnlyCollection<StepSetting> StepSettings
        {
            get
            {
                // Built on every read from the StepSetting children of Settings, so unlike
                // FineAdjustment it needs no cache.
                List<StepSetting> stepList = this.Settings.OfType<StepSetting>().ToList();

                // OrderIndexによる整列
                stepList.Sort(
                    (a, b) =>
                    {
                        // Sorts ascending by OrderIndex. List.Sort is not stable, so entries with
                        // equal indices may come back in any order.
                        return a.OrderIndex - b.OrderIndex;
                    }
                );
                return stepList.AsReadOnly();
            }
            private set
            {
                throw new System.InvalidOperationException();
            }
        }

        [Browsable(false)]
        public double LaserPowerAdjust
        {
            get;
            set;
        }

        #endregion


        #region Override Methods
        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            base.DoValidateInstance(changedObject, propertyName);
            string errorMessage = string.Empty;

            string keyMaxStepCount = "E662";
            // Checked only while enabled. For example, 100 rows by 101 columns gives 10100 steps,
            // which is over the limit of 10000 and adds the E662 message.
            if (this.Enabled && (this.Row * this.Col > this.MaxStepCount))
            {
                errorMessage += StringHelper.GetErrorMessage(keyMaxStepCount);
            }
            // Called on every validation under the same key, with an empty message when the check
            // passes.
            this.SetInstanceError(keyMaxStepCount, errorMessage);
        }

        internal override IList<CombCheckFunctions> GetAllChildrenValidFunctions()
        {
            // Both child queries return only this setting's own function, so child settings add no
            // functions of their own here.
            return GetMyValidFunction();
        }

        internal override IList<CombCheckFunctions> GetChildValidFunctions()
        {
            return GetMyValidFunction();
        }

        internal override IList<CombCheckFunctions> GetMyValidFunction()
        {
            // Empty while disabled, so a disabled step and repeat does not report STEP_AND_REPEAT.
            IList<CombCheckFunctions> funcList = new List<CombCheckFunctions>();
            if (this.Enabled)
            {
                funcList.Add(CombCheckFunctions.STEP_AND_REPEAT);
            }
            return funcList;
        }
        #endregion


        protected override void InternalRaiseCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Order matters. The cache is first rebuilt and sorted by the old indices, then both
            // groups are renumbered 0..n-1 in that order. For example, adjust indices 3, 7 and a
            // new int.MaxValue become 0, 1, 2 with the new entry last. The base event is raised
            // last, so listeners see the final order.
            UpdateAdjustList();

            this.UpdateOrder(this.FineAdjustment);
            this.UpdateOrder(this.StepSettings);

            // Renumbering keeps the sorted sequence, so this sort leaves the cache in the same
            // order with its new consecutive indices.
            SortAdjustList(adjustSettingList);

            base.InternalRaiseCollectionChanged(sender, e);
        }

        private void UpdateOrder<T>(ReadOnlyCollection<T> sortedCollection)
            where T : IOrderedSetting
        {
            int orderIndex = 0;
            foreach (var item in sortedCollection)
            {
                // Writes only the indices that changed, so unaffected items raise no OrderIndex
                // change event.
                if (orderIndex != item.OrderIndex)
                {
                    item.OrderIndex = orderIndex;
                }
                orderIndex++;
            }
        }

        private void UpdateAdjustList()
        {
            // Collects the StepAdjustSetting children and sorts them before replacing the cache.
            List<StepAdjustSetting> adjustList = this.Settings.OfType<StepAdjustSetting>().ToList();
            SortAdjustList(adjustList);
            adjustSettingList = adjustList;
        }

        private void SortAdjustList(List<StepAdjustSetting> adjustList)
        {
            adjustList.Sort(
                (a, b) =>
                {
                    return a.OrderIndex - b.OrderIndex;
                }
            );
        }

        /// <summary>
        /// Shared by the constructor and OnDeserializing, so both start countStartPosition at
        /// BasePosition.
        /// </summary>
        private void InitializeOptionalFields()
        {
            this.countStartPosition = Convert.ToInt32(StepRepeatCountAnchorOption.BasePosition);
        }

        #region Serialization
        [System.Runtime.Serialization.OnDeserializing]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs before stored fields are written: a stream that has countStartPosition
            // overwrites this default, and one that lacks it keeps it.
            InitializeOptionalFields();
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Refills the non-serialized adjust cache, which would otherwise stay null and make
            // FineAdjustment return null.
            UpdateAdjustList();

            //列挙型で保存していたが、enum 順序変更時に、保存された数値と一致しなくなるので
            //OnDeserializedで保存することで、enum 順を変更しても問題ないようにする
            if (!Enum.IsDefined(typeof(StepRepeatCountAnchorOption), countStartPosition))
            {
                countStartPosition = Convert.ToInt32(StepRepeatCountAnchorOption.BasePosition);
            }
        }
        #endregion
    }
}
