/*
 * Describes one fine adjustment inside a step-and-repeat grid. It records which cells it targets
 * (one cell, a row range, a column range or a rectangle). It then holds either offsets for X, Y,
 * Z, angle and laser power, or a mark-off instruction. Offsets are kept as integers with fixed
 * decimals: three for X, Y, Z and Angle, and one for Power. They are scaled to real numbers only
 * when ToString builds a readable summary. TargetRow/TargetCol and StartRow/StartCol read and
 * write the same two fields, and each of their setters raises change events for both names. Errors
 * read as empty while the parent StepRepeatSetting is disabled, and that parent assigns OrderIndex
 * when it renumbers its children.
 */
using System;
using System.ComponentModel;
using System.Text;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    [Serializable]
    [TypeConverter(typeof(StepAdjustConverter))]
    [LocalizedDisplayName("FineAdjustmentName")]
    public class StepAdjustSetting :
        SettingBase,
        IOrderedSetting,
        IAutoNumberingSupported
    {
        private enum DisplayOrder
        {
            ID,
            SettingOrder,
            AdjustKind,
            TargetKind,
            TargetRow,
            TargetCol,
            StartRow,
            StartCol,
            EndRow,
            EndCol,
            X,
            Y,
            Z,
            Angle,
            Power
        }

        /// <summary>
        /// Three-section formats (positive;negative;zero) always print a sign, with zero shown as
        /// "+0.000". The # before the point drops a leading zero, so 0.25 prints as "+.250mm " and
        /// 1.5 as "+1.500mm ". Each format ends with a space so values can be chained.
        /// </summary>
        private static readonly string COORD_FORMAT = "{0:+#.000;-#.000;+0.000}mm ";
        private static readonly string ANGLE_FORMAT = "{0:+#.000;-#.000;+0.000}° ";
        /// <summary>
        /// One decimal, matching Power's FixedPoint(1) storage: a stored 25 becomes 2.5 and prints
        /// as "+2.5% ".
        /// </summary>
        private static readonly string POWER_FORMAT = "{0:+#.0;-#.0;+0.0}% ";

        private StepAdjustKind adjustKind;
        private StepAdjustTargetKind targetKind;
        private int x, y, z, angle, power;
        /// <summary>
        /// Starts as AutoNumberingInfo.INVALID_ID, and is set back to that value before
        /// deserialization fills the fields.
        /// </summary>
        private int id = AutoNumberingInfo.INVALID_ID;
        /// <summary>
        /// int.MaxValue sorts a new entry after every numbered sibling until the parent renumbers.
        /// For example, siblings 0 and 1 plus a new entry become 0, 1, 2.
        /// </summary>
        private int orderIndex = int.MaxValue;

        /// <summary>
        /// startRow and startCol back both the Target and the Start properties; all four bounds
        /// default to 1, the first row and column.
        /// </summary>
        private int startRow = 1;
        private int startCol = 1;
        private int endRow = 1;
        private int endCol = 1;

        /// <summary>
        /// Passes a null scope; the other constructor attaches the entry to a MarkingDataBase.
        /// </summary>
        public StepAdjustSetting()
            : base(null, SettingType.StepRepeatFineAdjustSetting)
        {
        }

        public StepAdjustSetting(MarkingDataBase scope)
            : base(scope, SettingType.StepRepeatFineAdjustSetting)
        {
        }

        #region Properties
        public override string FirstError
        {
            get
            {
                // Looks up the owning step-and-repeat setting; if no parent is found, the base
                // error is returned unchanged.
                StepRepeatSetting parent = GetParent<StepRepeatSetting>();
                // While the parent is disabled, any error of this entry reads as an empty string.
                if (parent != null && !parent.Enabled)
                    return string.Empty;

                return base.FirstError;
            }
        }

        [ShiftableRange("StepAdjustIDMin", "StepAdjustIDMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.ID),
        LocalizedDisplayName("AdjustIDName"),
        LocalizedDescription("")
        ]
        public int ID
        {
            get { return id; }
            set
            {
                // The old and new values both go into the notification, so listeners can see which
                // ID was replaced.
                var oldValue = ID;
                id = value;
                RaisePropertyChanged("ID", oldValue, ID);
            }
        }

        [Browsable(false)]
        public int OrderIndex
        {
            get
            {
                return orderIndex;
            }
            set
            {
                orderIndex = value;
                RaisePropertyChanged("OrderIndex");
            }
        }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-query all properties when the kind
        /// changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.AdjustKind),
        LocalizedDisplayName("AdjustKindName"),
        LocalizedDescription("")
        ]
        public StepAdjustKind AdjustKind
        {
            get { return adjustKind; }
            set
            {
                adjustKind = value;
                RaisePropertyChanged("AdjustKind");
            }
        }

        [RefreshProperties(RefreshProperties.All),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.TargetKind),
        LocalizedDisplayName("AdjustmentTargetName"),
        LocalizedDescription("")
        ]
        public StepAdjustTargetKind TargetKind
        {
            get { return targetKind; }
            set
            {
                targetKind = value;
                RaisePropertyChanged("TargetKind");
            }
        }

        [ShiftableRange(typeof(int), "RowTargetMin", "RowTargetMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.TargetRow),
        LocalizedDisplayName("RowTargetName"),
        LocalizedDescription("")
        ]
        public int TargetRow
        {
            // Same field as StartRow: the single-cell target and the range start are one value, so
            // both names are raised to refresh whichever one is shown.
            get { return startRow; }
            set
            {
                startRow = value;
                RaisePropertyChanged("TargetRow");
                RaisePropertyChanged("StartRow");
            }
        }

        [ShiftableRange(typeof(int), "ColTargetMin", "ColTargetMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.TargetCol),
        LocalizedDisplayName("ColTargetName"),
        LocalizedDescription("")
        ]
        public int TargetCol
        {
            get { return startCol; }
            set
            {
                startCol = value;
                RaisePropertyChanged("TargetCol");
                RaisePropertyChanged("StartCol");
            }
        }

        [ShiftableRange(typeof(int), "RowTargetMin", "RowTargetMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.StartRow),
        LocalizedDisplayName("StartRowName"),
        LocalizedDescription("")
        ]
        public int StartRow
        {
            // Also writes the field behind TargetRow; the two events are raised in the reverse
            // order of TargetRow's setter.
            get { return startRow; }
            set
            {
                startRow = value;
                RaisePropertyChanged("StartRow");
                RaisePropertyChanged("TargetRow");
            }
        }

        [ShiftableRange(typeof(int), "ColTargetMin", "ColTargetMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.StartCol),
        LocalizedDisplayName("StartColName"),
        LocalizedDescription("")
        ]
        public int StartCol
        {
            get { return startCol; }
            set
            {
                startCol = value;
                RaisePropertyChanged("StartCol");
                 RaisePropertyChanged("TargetCol");
            }
        }

        [ShiftableRange(typeof(int), "RowTargetMin", "RowTargetMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.EndRow),
        LocalizedDisplayName("EndRowName"),
        LocalizedDescription("")
        ]
        public int EndRow
        {
            // Read by ToString only for the Rows and Rect target kinds.
            get { return endRow; }
            set
            {
                endRow = value;
                RaisePropertyChanged("EndRow");
            }
        }

        [ShiftableRange(typeof(int), "ColTargetMin", "ColTargetMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.EndCol),
        LocalizedDisplayName("EndColName"),
        LocalizedDescription("")
        ]
        public int EndCol
        {
            // Read by ToString only for the Cols and Rect target kinds.
            get { return endCol; }
            set
            {
                endCol = value;
                RaisePropertyChanged("EndCol");
            }
        }

        [TypeConverter(typeof(FixedPointConverter)),
        ShiftableRange(typeof(int), "XFineAdjustValueMin", "XFineAdjustValueMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)
        ),
        FixedPoint(3),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.X),
        LocalizedDisplayName("XFineAdjustValueName"),
        LocalizedDescription("")
        ]
        public int X
        {
            // Stored in thousandths because of FixedPoint(3): 1234 is shown as 1.234 and printed
            // by ToString as "+1.234mm ".
            get { return x; }
            set
            {
                x = value;
                RaisePropertyChanged("X");
            }
        }

        [TypeConverter(typeof(FixedPointConverter)),
        ShiftableRange(typeof(int), "YFineAdjustValueMin", "YFineAdjustValueMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)),
        FixedPoint(3),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.Y),
        LocalizedDisplayName("YFineAdjustValueName"),
        LocalizedDescription("")
        ]
        public int Y
        {
            get { return y; }
            set
            {
                y = value;
                RaisePropertyChanged("Y");
            }
        }

        /// <summary>
        /// Z is bounded by a machine-specific range rather than a shiftable one, and it is tied to
        /// the FLK_FOCALOFFSET function limit.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter)),
        MachineSpecificRange("PositionZMin", "PositionZMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)),
        FixedPoint(3),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.Z),
        LocalizedDisplayName("ZFineAdjustValueName"),
        LocalizedDescription(""),
        TargetFunctionLimits(FunctionLimitKeys.FLK_FOCALOFFSET)
        ]
        public int Z
        {
            get { return z; }
            set
            {
                z = value;
                RaisePropertyChanged("Z");
            }
        }

        [TypeConverter(typeof(FixedPointConverter)),
        ShiftableRange(typeof(int), "RotateAdjustValueMin", "RotateAdjustValueMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)),
        FixedPoint(3),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.Angle),
        LocalizedDisplayName("RotateAdjustValueName"),
        LocalizedDescription("")
        ]
        public int Angle
        {
            // Also in thousandths: 90000 prints as "+90.000° ".
            get { return angle; }
            set
            {
                angle = value;
                RaisePropertyChanged("Angle");
            }
        }

        [TypeConverter(typeof(FixedPointConverter)),
        ShiftableRange(typeof(int), "LaserPowerAdjustValueMin", "LaserPowerAdjustValueMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources)),
        FixedPoint(1),
        LocalizedCategoryName("SandRAdjustCat"),
        PropertyOrder((int)DisplayOrder.Power),
        LocalizedDisplayName("LaserPowerAdjustValueName"),
        LocalizedDescription("")
        ]
        public int Power
        {
            // In tenths because of FixedPoint(1): -50 prints as "-5.0% ".
            get { return power; }
            set
            {
                power = value;
                RaisePropertyChanged("Power");
            }
        }
        #endregion
     
        public override string ToString()
        {
            // Builds the target text, then one space, then the adjustment text. Example: a Single
            // target at row 2, column 3 with X=1500 and everything else 0 gives "2行3列 +1.500mm
            // +0.000mm +0.000mm +0.000° +0.0% ", including the trailing space left by the last
            // format.
            var str = new StringBuilder();
            var colPattern = "{0}列";
            var rowPattern = "{0}行";

            // Switches on the field, so a kind outside the four cases appends nothing, and the
            // text then begins with the separating space.
            switch (targetKind)
            {
                case StepAdjustTargetKind.Single:
                    // Single reads TargetRow/TargetCol, which hold the same values as the
                    // StartRow/StartCol used by the range cases.
                    str = str.AppendFormat(rowPattern, TargetRow)
                             .AppendFormat(colPattern, TargetCol);
                    break;
                case StepAdjustTargetKind.Rows:
                    str = str.AppendFormat(rowPattern, StartRow)
                             .Append(" ～ ")
                             .AppendFormat(rowPattern, EndRow);
                    break;
                case StepAdjustTargetKind.Cols:
                    str = str.AppendFormat(colPattern, StartCol)
                             .Append(" ～ ")
                             .AppendFormat(colPattern, EndCol);
                    break;
                case StepAdjustTargetKind.Rect:
                    str = str.AppendFormat(rowPattern, StartRow)
                             .AppendFormat(colPattern, StartCol)
                             .Append(" ～ ")
                             .AppendFormat(rowPattern, EndRow)
                             .AppendFormat(colPattern, EndCol);
                    break;
            }
            str = str.Append(' ');

            switch (AdjustKind)
            {
                case StepAdjustKind.Adjust:
                // Default shares the Adjust branch, so any kind other than MarkOff prints the five
                // values.
                default:
                    // Each integer is scaled back by its fixed-point factor before formatting:
                    // 0.001 for X, Y, Z and Angle, and 0.1 for Power.
                    str = str.AppendFormat(COORD_FORMAT, X * 0.001)
                             .AppendFormat(COORD_FORMAT, Y * 0.001)
                             .AppendFormat(COORD_FORMAT, Z * 0.001)
                             .AppendFormat(ANGLE_FORMAT, Angle * 0.001)
                             .AppendFormat(POWER_FORMAT, Power * 0.1);
                    break;

                case StepAdjustKind.MarkOff:
                    str = str.Append("印字OFF");
                    break;
            }
            return str.ToString();
        }

        #region Serialization

        [System.Runtime.Serialization.OnDeserializing]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs before the stream's values are written and without a constructor call, so id
            // gets the same starting value a constructor gives it. An id stored in the stream
            // still overwrites it.
            id = AutoNumberingInfo.INVALID_ID;
        }
        #endregion

    }
}
