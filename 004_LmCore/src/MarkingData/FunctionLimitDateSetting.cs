/*
 * Holds a date-limit function setting made of a count (Limit), a unit (DateUnitType) and a flag
 * for whether the current day counts. Changing the unit recomputes the one-letter SysNamePrefix
 * through SetPrefix. The constructor reassigns the default unit through the property, so the
 * prefix is set from the start. The display name is not stored but derived from ID by the static
 * GetDisplayName, and TryConvertToId maps such a name back to an ID.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [Serializable]
    [TypeConverter(typeof(LimitDateConverter))]
    [LocalizedDisplayName("FuncDateSetName")]
    [CompatibilitySupport]
    public class FunctionLimitDateSetting : FunctionSettingBase
    {
        private enum DisplayOrder
        {
            Limit,
            DateUnitType,
            IsIncludeToday
        }

        /// <summary>
        /// Default unit is MONTH; because the constructor routes it through DateUnitType, a new
        /// instance starts with prefix "M".
        /// </summary>
        private DateType dateUnitType = DateType.MONTH;
        private int limit = 1;
        private bool isIncludeToday = true;


        public FunctionLimitDateSetting(MarkingDataBase scope)
            : base(scope, SettingType.FunctionDateSetting)
        {
            this.Name = "期限日付";

            //Prefixを再計算
            DateUnitType = dateUnitType;
        }

        [LocalizedDisplayName("ExpiryNo")]
        public override int ID
        {
            get
            {
                return base.ID;
            }

            set
            {
                base.ID = value;
            }
        }

        public override string Name
        {
            get
            {
                // Computed from ID on every read, so the name follows any change of ID.
                return GetDisplayName(ID);
            }
        }

        [ShiftableRange(typeof(int), "LimitDateMin", "LimitDateMax",
           ErrorMessageResourceName = "E2018",
           ErrorMessageResourceType = typeof(Resources)
        ),
        LocalizedCategoryName("RES_EmptyCategoryName"),
        PropertyOrder((int)DisplayOrder.Limit),
        LocalizedDisplayName("LimitDateName"),
        LocalizedDescription("")
        ]
        public int Limit
        {
            get { return limit; }
            set
            {
                limit = value;
                RaisePropertyChanged("Limit");
            }
        }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-query every property when the unit
        /// changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All),
        LocalizedCategoryName("RES_EmptyCategoryName"),
        PropertyOrder((int)DisplayOrder.DateUnitType),
        LocalizedDisplayName("DateTypeName"),
        LocalizedDescription("")
        ]
        public DateType DateUnitType
        {
            get { return dateUnitType; }
            set
            {
                dateUnitType = value;
                // The prefix is updated before the change is raised, so handlers that read
                // SysNamePrefix see the value for the new unit.
                SetPrefix();
                RaisePropertyChanged("DateUnitType");
            }
        }

        [LocalizedCategoryName("RES_EmptyCategoryName"),
        PropertyOrder((int)DisplayOrder.IsIncludeToday),
        LocalizedDisplayName("LimitIncTodayName"),
        LocalizedDescription("")
        ]
        public bool IsIncludeToday
        {
            get { return isIncludeToday; }
            set
            {
                isIncludeToday = value;
                RaisePropertyChanged("IsIncludeToday");
            }
        }

        public static string GetDisplayName(int id)
        {
            // Passes the individual ID range with its FuncDateSetName label and the common ID
            // range with its CommonFunctionLimitDateSetting label, so the text depends on which
            // range the id falls in.
            return GetDisplayName(id,
                Constants.Default.IndvidualLimitDateIDMin, Constants.Default.IndvidualLimitDateIDMax, Resources.FuncDateSetName,
                Constants.Default.CommonLimitDateIDMin, Constants.Default.CommonLimitDateIDMax, Resources.CommonFunctionLimitDateSetting);
        }
        
        public static bool TryConvertToId(string displayName, out int id)
        {
            // Uses the same two labels as GetDisplayName, so a name built there can be turned back
            // into an ID through id.
            return TryConvertToId(displayName, Resources.FuncDateSetName, Resources.CommonFunctionLimitDateSetting, out id);
        }

        /// <summary>
        /// Maps each unit to one letter. Minutes get a lowercase "m" so they differ from months'
        /// "M", and any unit outside the five listed sets the prefix to null.
        /// </summary>
        private void SetPrefix()
        {
            switch (dateUnitType)
            {
                case DateType.YEAR:
                    SysNamePrefix = "Y";
                    break;
                case DateType.MONTH:
                    SysNamePrefix = "M";
                    break;
                case DateType.DAY:
                    SysNamePrefix = "D";
                    break;
                case DateType.HOUR:
                    SysNamePrefix = "H";
                    break;
                case DateType.MIN:
                    SysNamePrefix = "m";
                    break;
                default:
                    SysNamePrefix = null;
                    break;
            }
        }
    }
}
