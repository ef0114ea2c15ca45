/*
 * Holds a start/end period pair for a lot function: one nullable pair per granularity (whole
 * value, year, month, day, hour, minute, week), a day-of-week pair, and a text string. Each setter
 * keeps its start and end partners consistent. Clearing either side clears the other, and giving a
 * value while the partner is still null copies it across. The year, month, day, hour and minute
 * setters read the unit of the parent, which must be a FunctionLotSetting. Under composite units
 * they also fill or clear the paired field, seeding it with a minimum loaded from resources.
 */
namespace LmCore.MarkingData
{
	using LmCore.Utility;
	using Properties = LmData.Properties;
	using System;
	using System.ComponentModel;

	/// <summary>
	/// ロット機能の期間設定情報を管理するクラスです。
	/// </summary>
	[Serializable]
    [TypeConverter(typeof(LotPeriodSettingConverter))]
	[LocalizedDisplayName("FuncLotSetName")]
	public class FunctionLotPeriodSetting : SettingBase, IFunctionTextHandler, ICloneable, IDataErrorInfo
	{
		#region 定数
		/// <summary>
		/// Sentinel of -1, kept apart from DEFAULT_VALUE; every emptiness test in this class
		/// compares against DEFAULT_VALUE (null), never against this constant.
		/// </summary>
		public const int UNASSIGNED_VALUE = -1;
        #endregion

		#region メンバ変数

		/// <summary>
		/// Null marks an unset field. Comparing an int? to it with == is true exactly when the
		/// field has no value, which is the test each setter and IsInitializeValue rely on.
		/// </summary>
		private static readonly int? DEFAULT_VALUE = null;
		/// <summary>
		/// Per-unit minimums, assigned once by the static constructor. The composite-unit setters
		/// write them into the partner pair when a range is first entered, so a new range starts at
		/// the smallest allowed sub-value rather than null.
		/// </summary>
		private static readonly int YEAR_MIN;
		private static readonly int MONTH_MIN;
		private static readonly int DAY_MIN;
		private static readonly int HOUR_MIN;
		private static readonly int MINUTE_MIN;

		/// <summary>開始の期間</summary>
		private int? startPeriod;

		/// <summary>終了の期間</summary>
		private int? endPeriod;

		/// <summary>開始の期間（年）</summary>
		private int? startPeriodYear;

		/// <summary>終了の期間（年）</summary>
		private int? endPeriodYear;

		/// <summary>開始の期間（月）</summary>
		private int? startPeriodMonth;

		/// <summary>終了の期間（月）</summary>
		private int? endPeriodMonth;

		/// <summary>開始の期間（日）</summary>
		private int? startPeriodDay;

		/// <summary>終了の期間（日）</summary>
		private int? endPeriodDay;

		/// <summary>開始の期間（時）</summary>
		private int? startPeriodHour;

		/// <summary>終了の期間（時）</summary>
		private int? endPeriodHour;

		/// <summary>開始の期間（分）</summary>
		private int? startPeriodMin;

		/// <summary>終了の期間（分）</summary>
		private int? endPeriodMin;

		/// <summary>開始の期間（週）</summary>
		private int? startPeriodWeek;

		/// <summary>終了の期間（週）</summary>
		private int? endPeriodWeek;

		/// <summary>開始の期間（曜日）</summary>
		private LotDayOfWeekType startPeriodDayOfWeek = LotDayOfWeekType.None;

		/// <summary>終了の期間（曜日）</summary>
		private LotDayOfWeekType endPeriodDayOfWeek = LotDayOfWeekType.None;

		/// <summary>文字列データ</summary>
		private string data = string.Empty;

		/// <summary>埋め込みデコードデータ</summary>
		private string decodedData = string.Empty;

		/// <summary>
		/// Runs once, before the class is first used, and parses the five minimums from resource
		/// strings. int.Parse throws FormatException on a non-integer resource, which surfaces as a
		/// TypeInitializationException and leaves the whole type unusable. No week minimum is read,
		/// because no setter seeds a week field.
		/// </summary>
		static FunctionLotPeriodSetting()
		{
			// Each parse must succeed for the next to run; the order has no other significance.
			YEAR_MIN = int.Parse(Properties.Resources.LotPeriodYearMin);
			MONTH_MIN = int.Parse(Properties.Resources.LotPeriodMonthMin);
			DAY_MIN = int.Parse(Properties.Resources.LotPeriodDayMin);
			HOUR_MIN = int.Parse(Properties.Resources.LotPeriodHourMin);
			MINUTE_MIN = int.Parse(Properties.Resources.LotPeriodMinMin);
        }
		#endregion

		/// <summary>
		/// プロパティの表示順を管理する値です。
		/// </summary>
		private enum DisplayOrder
		{
			/// <summary>
			/// These values feed PropertyOrderAttribute. All start properties come first (0 to 7),
			/// then all end properties (8 to 15), then the text at 16, so a property list shows the
			/// start side as one block and the end side as another.
			/// </summary>
			StartPeriod = 0,
			StartPeriodYear,
			StartPeriodMonth,
			StartPeriodDay,
			StartPeriodHour,
			StartPeriodMin,
			StartPeriodWeek,
			StartPeriodDayOfWeek,
			EndPeriod,
			EndPeriodYear,
			EndPeriodMonth,
			EndPeriodDay,
			EndPeriodHour,
			EndPeriodMin,
			EndPeriodWeek,
			EndPeriodDayOfWeek,
			MarkingCharacter
		}

        #region プロパティ

        /// <summary>
        /// 開始の期間
        /// </summary>
        [ShiftableRange(typeof(int), "CurrentValueMin", "CurrentValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
        [LocalizedCategoryName("LotCat")]
        [PropertyOrderAttribute((int)DisplayOrder.StartPeriod)]
        [LocalizedDisplayName("LotStPeriodName")]
        [LocalizedDescription("")]
        public int? StartPeriod
		{
			get { return this.startPeriod; }
			set
			{
				// The new value is stored before the checks so that the partner test below sees
				// the partner's state as it was before this assignment.
				this.startPeriod = value;
				// Mirror rule: an unset end takes the new start, and clearing the start clears the
				// end. Example: end null, start set to 4 gives 4..4; end 9, start set to 4 leaves
				// end at 9 and gives 4..9; start set to null gives null..null.
				if (this.endPeriod == DEFAULT_VALUE || value == DEFAULT_VALUE)
				{
					// Written through the field rather than the EndPeriod setter, so the end
					// setter's own mirror logic never runs back into this one and one assignment
					// changes at most this pair.
					this.endPeriod = value;
					this.RaisePropertyChanged("EndPeriod");
				}
				// Raised after the partner's notification, so a listener reacting to this property
				// already sees both sides updated.
				this.RaisePropertyChanged("StartPeriod");
			}
		}

		/// <summary>
		/// 終了の期間
		/// </summary>
		[ShiftableRange(typeof(int), "CurrentValueMin", "CurrentValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriod)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public int? EndPeriod
		{
			get { return this.endPeriod; }
			set
			{
				this.endPeriod = value;
				// Same rule as StartPeriod with sides swapped: the start is filled from the end
				// while the start is null, and is cleared together with the end.
				if (this.startPeriod == DEFAULT_VALUE || value == DEFAULT_VALUE)
				{
					this.startPeriod = value;
					this.RaisePropertyChanged("StartPeriod");
				}
				this.RaisePropertyChanged("EndPeriod");
			}
		}

		/// <summary>
		/// 開始の期間（年）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodYearMin", "LotPeriodYearMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]

		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.StartPeriodYear)]
		[LocalizedDisplayName("LotStPeriodName")]
		[LocalizedDescription("")]
		public int? StartPeriodYear
		{
			get { return this.startPeriodYear; }
			set
			{
				// The value is stored unconditionally; the branches below only decide which
				// partner fields follow it.
				this.startPeriodYear = value;
				// The cast requires Parent to be a FunctionLotSetting. A null Parent fails with
				// NullReferenceException on Unit and another type with InvalidCastException, so
				// this setter cannot be used before the setting is attached to its parent. Unit is
				// read again for each branch test.
				if (((FunctionLotSetting)this.Parent).Unit.IsYearKind())
				{
					// For any unit where IsYearKind is true, only the year pair is synchronized,
					// with the same copy-or-clear rule as StartPeriod; the month fields are not
					// touched.
					if (this.endPeriodYear == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.endPeriodYear = value;
						this.RaisePropertyChanged("EndPeriodYear");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.YEAR_MONTH)
				{
					// Under YEAR_MONTH the year and month together form each bound, so clearing
					// the start year also clears the end year and both months, leaving the whole
					// range empty rather than half-defined.
					if (value == DEFAULT_VALUE)
					{
						this.endPeriodYear = value;
						this.RaisePropertyChanged("EndPeriodYear");
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
					else if (this.endPeriodYear == DEFAULT_VALUE)
					{
						// Reached when a value is given and the end year is still null. The end
						// year copies it and both months reset to MONTH_MIN. Example: start year
						// set to 3 with end year null gives years 3..3 with both months at
						// MONTH_MIN. If the end year is already 5, only the start year changes,
						// and the months stay as they were even if null.
						this.endPeriodYear = value;
						this.RaisePropertyChanged("EndPeriodYear");
						this.startPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
				}
				// For any other unit the value is stored with no partner changes. This property's
				// own notification is always the last one raised.
				this.RaisePropertyChanged("StartPeriodYear");

			}
		}

		/// <summary>
		/// 終了の期間（年）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodYearMin", "LotPeriodYearMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriodYear)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public int? EndPeriodYear
		{
			get { return this.endPeriodYear; }
			set
			{
				// Mirror of StartPeriodYear with start and end swapped; the same requirement on
				// Parent applies.
				this.endPeriodYear = value;
				if (((FunctionLotSetting)this.Parent).Unit.IsYearKind())
				{
					// Year-kind units: the start year is filled from this value while it is null,
					// and is cleared when this value is null.
					if (this.startPeriodYear == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.startPeriodYear = value;
						this.RaisePropertyChanged("StartPeriodYear");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.YEAR_MONTH)
				{
					// Clearing the end year under YEAR_MONTH empties the start year and both
					// months, so no month is left without a year.
					if (value == DEFAULT_VALUE)
					{
						this.startPeriodYear = value;
						this.RaisePropertyChanged("StartPeriodYear");
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
					else if (this.startPeriodYear == DEFAULT_VALUE)
					{
						// Seeds from the end side. The start year copies the value and both months
						// drop to MONTH_MIN, but only while the start year is still null; an
						// existing start year leaves the months unchanged.
						this.startPeriodYear = value;
						this.RaisePropertyChanged("StartPeriodYear");
						this.startPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
				}
				this.RaisePropertyChanged("EndPeriodYear");
			}
		}

		/// <summary>
		/// 開始の期間（月）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodMonthMin", "LotPeriodMonthMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.StartPeriodMonth)]
		[LocalizedDisplayName("LotStPeriodName")]
		[LocalizedDescription("")]
		public int? StartPeriodMonth
		{
			get { return this.startPeriodMonth; }
			set
			{
				// Unlike the year setters, this one branches on three exact units and does not
				// consult IsYearKind.
				this.startPeriodMonth = value;
                // Only the plain MONTH unit synchronizes the month pair alone, using the
                // copy-or-clear rule.
                if (((FunctionLotSetting)Parent).Unit == LotUnitType.MONTH)
                {
					if (this.endPeriodMonth == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.YEAR_MONTH)
				{
					// Under YEAR_MONTH the month drives the year pair, just as the year setters
					// drive the months.
					if (value == DEFAULT_VALUE)
					{
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
						this.startPeriodYear = value;
						this.RaisePropertyChanged("StartPeriodYear");
						this.endPeriodYear = value;
						this.RaisePropertyChanged("EndPeriodYear");
					}
					else if (this.endPeriodMonth == DEFAULT_VALUE)
					{
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
						// The years are seeded with YEAR_MIN, the coarser partner's minimum. The
						// MONTH_DAY branch below instead seeds the finer day pair with DAY_MIN.
						this.startPeriodYear = YEAR_MIN;
						this.RaisePropertyChanged("StartPeriodYear");
						this.endPeriodYear = YEAR_MIN;
						this.RaisePropertyChanged("EndPeriodYear");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.MONTH_DAY)
				{
					if (value == DEFAULT_VALUE)
					{
						// Under MONTH_DAY the month is the coarser part of each bound; clearing it
						// clears the end month and both days.
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
						this.startPeriodDay = value;
						this.RaisePropertyChanged("StartPeriodDay");
						this.endPeriodDay = value;
						this.RaisePropertyChanged("EndPeriodDay");
					}
					else if (this.endPeriodMonth == DEFAULT_VALUE)
					{
						// Example: start month set to 2 with end month null gives months 2..2 and
						// both days at DAY_MIN. When the end month is already set, only the start
						// month changes and the days are untouched.
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
						this.startPeriodDay = DAY_MIN;
						this.RaisePropertyChanged("StartPeriodDay");
						this.endPeriodDay = DAY_MIN;
						this.RaisePropertyChanged("EndPeriodDay");
					}
				}
				this.RaisePropertyChanged("StartPeriodMonth");
			}
        }

        /// <summary>
        /// 終了の期間（月）
        /// </summary>
        [ShiftableRange(typeof(int), "LotPeriodMonthMin", "LotPeriodMonthMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriodMonth)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public int? EndPeriodMonth
		{
			get { return this.endPeriodMonth; }
			set
			{
				// Same three-branch scheme as StartPeriodMonth, with start-side fields filled or
				// cleared instead of end-side ones.
				this.endPeriodMonth = value;
				if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.MONTH)
				{
					if (this.startPeriodMonth == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.YEAR_MONTH)
				{
					if (value == DEFAULT_VALUE)
					{
						// YEAR_MONTH clear: start month and both years empty together with this
						// one.
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.startPeriodYear = value;
						this.RaisePropertyChanged("StartPeriodYear");
						this.endPeriodYear = value;
						this.RaisePropertyChanged("EndPeriodYear");
					}
					else if (this.startPeriodMonth == DEFAULT_VALUE)
					{
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						// The years are seeded with YEAR_MIN only while the start month is still
						// null, that is, on the first entry of a month into this range.
						this.startPeriodYear = YEAR_MIN;
						this.RaisePropertyChanged("StartPeriodYear");
						this.endPeriodYear = YEAR_MIN;
						this.RaisePropertyChanged("EndPeriodYear");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.MONTH_DAY)
				{
					if (value == DEFAULT_VALUE)
					{
						// MONTH_DAY clear: start month and both days are emptied.
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.startPeriodDay = value;
						this.RaisePropertyChanged("StartPeriodDay");
						this.endPeriodDay = value;
						this.RaisePropertyChanged("EndPeriodDay");
					}
					else if (this.startPeriodMonth == DEFAULT_VALUE)
					{
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						// The days are seeded with DAY_MIN on first entry from the end side; the
						// same value goes into both days.
						this.startPeriodDay = DAY_MIN;
						this.RaisePropertyChanged("StartPeriodDay");
						this.endPeriodDay = DAY_MIN;
						this.RaisePropertyChanged("EndPeriodDay");
					}
				}
				this.RaisePropertyChanged("EndPeriodMonth");
			}
		}

		/// <summary>
		/// 開始の期間（日）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodDayMin", "LotPeriodDayMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.StartPeriodDay)]
		[LocalizedDisplayName("LotStPeriodName")]
		[LocalizedDescription("")]
		public int? StartPeriodDay
		{
			get { return this.startPeriodDay; }
			set
			{
				// DAY synchronizes only the day pair. MONTH_DAY also drives the month pair,
				// seeding it with MONTH_MIN, the reverse of how the month setters seed days.
				this.startPeriodDay = value;
				if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.DAY)
				{
					if (this.endPeriodDay == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.endPeriodDay = value;
						this.RaisePropertyChanged("EndPeriodDay");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.MONTH_DAY)
				{
					if (value == DEFAULT_VALUE)
					{
						// Clearing the day under MONTH_DAY clears the end day and both months.
						this.endPeriodDay = value;
						this.RaisePropertyChanged("EndPeriodDay");
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
					else if (this.endPeriodDay == DEFAULT_VALUE)
					{
						// First entry: the end day copies the value and both months are set to
						// MONTH_MIN.
						this.endPeriodDay = value;
						this.RaisePropertyChanged("EndPeriodDay");
						this.startPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
				}
				this.RaisePropertyChanged("StartPeriodDay");
			}
		}

		/// <summary>
		/// 終了の期間（日）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodDayMin", "LotPeriodDayMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriodDay)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public int? EndPeriodDay
		{
			get { return this.endPeriodDay; }
			set
			{
				// Mirror of StartPeriodDay; the start-side day and both months follow this value
				// under the same conditions.
				this.endPeriodDay = value;
				if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.DAY)
				{
					if (this.startPeriodDay == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.startPeriodDay = value;
						this.RaisePropertyChanged("StartPeriodDay");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.MONTH_DAY)
				{
					if (value == DEFAULT_VALUE)
					{
						this.startPeriodDay = value;
						this.RaisePropertyChanged("StartPeriodDay");
						this.startPeriodMonth = value;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = value;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
					else if (this.startPeriodDay == DEFAULT_VALUE)
					{
						// Seeding happens only while the start day is null; later edits of the end
						// day never reset the months.
						this.startPeriodDay = value;
						this.RaisePropertyChanged("StartPeriodDay");
						this.startPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("StartPeriodMonth");
						this.endPeriodMonth = MONTH_MIN;
						this.RaisePropertyChanged("EndPeriodMonth");
					}
				}
				this.RaisePropertyChanged("EndPeriodDay");
			}
		}

		/// <summary>
		/// 開始の期間（時）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodHourMin", "LotPeriodHourMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.StartPeriodHour)]
		[LocalizedDisplayName("LotStPeriodName")]
		[LocalizedDescription("")]
		public int? StartPeriodHour
		{
			get { return this.startPeriodHour; }
			set
			{
				// HOUR synchronizes the hour pair alone. HOUR_MIN also drives the minute pair,
				// seeding it with MINUTE_MIN.
				this.startPeriodHour = value;
				if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.HOUR)
				{
					if (this.endPeriodHour == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.endPeriodHour = value;
						this.RaisePropertyChanged("EndPeriodHour");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.HOUR_MIN)
				{
					if (value == DEFAULT_VALUE)
					{
						// Clearing the start hour under HOUR_MIN clears the end hour and both
						// minutes.
						this.endPeriodHour = value;
						this.RaisePropertyChanged("EndPeriodHour");
						this.startPeriodMin = value;
						this.RaisePropertyChanged("StartPeriodMin");
						this.endPeriodMin = value;
						this.RaisePropertyChanged("EndPeriodMin");
					}
					else if (this.endPeriodHour == DEFAULT_VALUE)
					{
						// Example: start hour set to 8 with end hour null gives hours 8..8 and
						// both minutes at MINUTE_MIN; an already-set end hour leaves the minutes
						// alone.
						this.endPeriodHour = value;
						this.RaisePropertyChanged("EndPeriodHour");
						this.startPeriodMin = MINUTE_MIN;
						this.RaisePropertyChanged("StartPeriodMin");
						this.endPeriodMin = MINUTE_MIN;
						this.RaisePropertyChanged("EndPeriodMin");
					}
				}
				this.RaisePropertyChanged("StartPeriodHour");
			}
		}

		/// <summary>
		/// 終了の期間（時）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodHourMin", "LotPeriodHourMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriodHour)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public int? EndPeriodHour
		{
			get { return this.endPeriodHour; }
			set
			{
				// Mirror of StartPeriodHour with the start side filled or cleared from the end
				// value.
				this.endPeriodHour = value;
				if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.HOUR)
				{
					if (this.startPeriodHour == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.startPeriodHour = value;
						this.RaisePropertyChanged("StartPeriodHour");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.HOUR_MIN)
				{
					if (value == DEFAULT_VALUE)
					{
						this.startPeriodHour = value;
						this.RaisePropertyChanged("StartPeriodHour");
						this.startPeriodMin = value;
						this.RaisePropertyChanged("StartPeriodMin");
						this.endPeriodMin = value;
						this.RaisePropertyChanged("EndPeriodMin");
					}
					else if (this.startPeriodHour == DEFAULT_VALUE)
					{
						// The minutes are seeded only on the first entry, while the start hour is
						// still null.
						this.startPeriodHour = value;
						this.RaisePropertyChanged("StartPeriodHour");
						this.startPeriodMin = MINUTE_MIN;
						this.RaisePropertyChanged("StartPeriodMin");
						this.endPeriodMin = MINUTE_MIN;
						this.RaisePropertyChanged("EndPeriodMin");
					}
				}
				this.RaisePropertyChanged("EndPeriodHour");
			}
		}

		/// <summary>
		/// 開始の期間（分）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodMinMin", "LotPeriodMinMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.StartPeriodMin)]
		[LocalizedDisplayName("LotStPeriodName")]
		[LocalizedDescription("")]
		public int? StartPeriodMin
		{
			get { return this.startPeriodMin; }
			set
			{
				// MINUTE synchronizes the minute pair alone. Under HOUR_MIN the minute is the
				// finer part, so it drives the hour pair and seeds it with HOUR_MIN.
				this.startPeriodMin = value;
				if(((FunctionLotSetting)this.Parent).Unit == LotUnitType.MINUTE)
				{
					if(this.endPeriodMin == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.endPeriodMin = value;
						this.RaisePropertyChanged( "EndPeriodMin" );
					}
				}
				else if( ((FunctionLotSetting)this.Parent).Unit == LotUnitType.HOUR_MIN)
				{
					if(value == DEFAULT_VALUE)
					{
						// Clearing the start minute under HOUR_MIN empties the end minute and both
						// hours.
						this.endPeriodMin = value;
						this.RaisePropertyChanged( "EndPeriodMin" );
						this.startPeriodHour = value;
						this.RaisePropertyChanged( "StartPeriodHour" );
						this.endPeriodHour = value;
						this.RaisePropertyChanged( "EndPeriodHour" );
					}
					else if(this.endPeriodMin == DEFAULT_VALUE)
					{
						// First entry: the end minute copies the value and both hours take
						// HOUR_MIN.
						this.endPeriodMin = value;
						this.RaisePropertyChanged( "EndPeriodMin" );
						this.startPeriodHour = HOUR_MIN;
						this.RaisePropertyChanged( "StartPeriodHour" );
						this.endPeriodHour = HOUR_MIN;
						this.RaisePropertyChanged( "EndPeriodHour" );
					}
				}
				this.RaisePropertyChanged( "StartPeriodMin" );
			}
		}

		/// <summary>
		/// 終了の期間（分）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodMinMin", "LotPeriodMinMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriodMin)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public int? EndPeriodMin
		{
			get { return this.endPeriodMin; }
			set
			{
				// Mirror of StartPeriodMin, filling or clearing the start minute and both hours.
				this.endPeriodMin = value;
				if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.MINUTE)
				{
					if (this.startPeriodMin == DEFAULT_VALUE || value == DEFAULT_VALUE)
					{
						this.startPeriodMin = value;
						this.RaisePropertyChanged("StartPeriodMin");
					}
				}
				else if (((FunctionLotSetting)this.Parent).Unit == LotUnitType.HOUR_MIN)
				{
					if (value == DEFAULT_VALUE)
					{
						this.startPeriodMin = value;
						this.RaisePropertyChanged("StartPeriodMin");
						this.startPeriodHour = value;
						this.RaisePropertyChanged("StartPeriodHour");
						this.endPeriodHour = value;
						this.RaisePropertyChanged("EndPeriodHour");
					}
					else if (this.startPeriodMin == DEFAULT_VALUE)
					{
						// Both hours are set to HOUR_MIN only while the start minute is null.
						this.startPeriodMin = value;
						this.RaisePropertyChanged("StartPeriodMin");
						this.startPeriodHour = HOUR_MIN;
						this.RaisePropertyChanged("StartPeriodHour");
						this.endPeriodHour = HOUR_MIN;
						this.RaisePropertyChanged("EndPeriodHour");
					}
				}
				this.RaisePropertyChanged("EndPeriodMin");
			}
		}

		/// <summary>
		/// 開始の期間（週）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodWeekMin", "LotPeriodWeekMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.StartPeriodWeek)]
		[LocalizedDisplayName("LotStPeriodName")]
		[LocalizedDescription("")]
		public int? StartPeriodWeek
		{
			get { return this.startPeriodWeek; }
			set
			{
				// The week pair is synchronized without reading Parent, so this setter works on an
				// unattached setting; no other field is ever seeded from it.
				this.startPeriodWeek = value;
				// Copy-or-clear rule: an unset end week takes this value, and a cleared start week
				// clears the end week.
				if (this.endPeriodWeek == DEFAULT_VALUE || value == DEFAULT_VALUE)
				{
					this.endPeriodWeek = value;
					this.RaisePropertyChanged("EndPeriodWeek");
				}
				this.RaisePropertyChanged("StartPeriodWeek");
			}
		}

		/// <summary>
		/// 終了の期間（週）
		/// </summary>
		[ShiftableRange(typeof(int), "LotPeriodWeekMin", "LotPeriodWeekMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Properties.Resources))]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriodWeek)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public int? EndPeriodWeek
		{
			get { return this.endPeriodWeek; }
			set
			{
				this.endPeriodWeek = value;
				// Mirror of StartPeriodWeek; the start week follows while it is null, and is
				// cleared with the end week.
				if (this.startPeriodWeek == DEFAULT_VALUE || value == DEFAULT_VALUE)
				{
					this.startPeriodWeek = value;
					this.RaisePropertyChanged("StartPeriodWeek");
				}
				this.RaisePropertyChanged("EndPeriodWeek");
			}
		}

		/// <summary>
		/// 開始の期間（曜日）
		/// </summary>
		[ReplaceDisplay("UnInputDataDispText")]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.StartPeriodDayOfWeek)]
		[LocalizedDisplayName("LotStPeriodName")]
		[LocalizedDescription("")]
		public LotDayOfWeekType StartPeriodDayOfWeek
		{
			get { return this.startPeriodDayOfWeek; }
			set
			{
				// The day-of-week pair is synchronized without reading Parent.
				this.startPeriodDayOfWeek = value;
				// None plays the role that null plays for the numeric pairs. Choosing a day while
				// the end is None copies it, and choosing None clears the end.
				if (this.endPeriodDayOfWeek == LotDayOfWeekType.None || value == LotDayOfWeekType.None)
				{
					this.endPeriodDayOfWeek = value;
					this.RaisePropertyChanged("EndPeriodDayOfWeek");
				}
				this.RaisePropertyChanged("StartPeriodDayOfWeek");
			}
		}

		/// <summary>
		/// 終了の期間（曜日）
		/// </summary>
		[ReplaceDisplay("UnInputDataDispText")]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.EndPeriodDayOfWeek)]
		[LocalizedDisplayName("LotEndPeriodName")]
		[LocalizedDescription("")]
		public LotDayOfWeekType EndPeriodDayOfWeek
		{
			get { return this.endPeriodDayOfWeek; }
			set
			{
				this.endPeriodDayOfWeek = value;
				// Mirror rule with the sides swapped: the start day of week follows while it is
				// None, and is reset to None together with the end.
				if (this.startPeriodDayOfWeek == LotDayOfWeekType.None || value == LotDayOfWeekType.None)
				{
					this.startPeriodDayOfWeek = value;
					this.RaisePropertyChanged("StartPeriodDayOfWeek");
				}
				this.RaisePropertyChanged("EndPeriodDayOfWeek");
			}
		}

		/// <summary>
		/// 文字列データ
		/// </summary>
		[TypeConverter(typeof(FunctionTextConverter))]
		[StringLengthEx("MarkCharMax")]
		[LocalizedCategoryName("LotCat")]
		[PropertyOrderAttribute((int)DisplayOrder.MarkingCharacter)]
		[LocalizedDisplayName("LotMarkCharName")]
		[LocalizedDescription("")]
		public string Data
		{
			get { return this.data; }
			set
			{
				// Stored as given. The length limit is only declared by StringLengthEx on the
				// property; this setter does not check it.
				this.data = value;
				this.RaisePropertyChanged("Data");
			}
		}

		/// <summary>
		/// テキストのエラー情報
		/// </summary>
		[Browsable(false)]
		public string TextErrors
		{
			// Always empty, so this object never reports text errors through this property.
			get { return string.Empty; }
		}

		/// <summary>
		/// 複数行を編集対象とするか
		/// </summary>
		/// <returns>true:複数行を対象とする、false:単一行を対象とする</returns>
		public bool IsAcceptsReturnForEdit()
		{
			// Always false: the text is edited as a single line.
			return false;
		}
		#endregion

		#region コンストラクタ

		/// <summary>
		/// <see cref="FunctionLotPeriodSetting"/>クラスの新しいインスタンスを生成します。
		/// </summary>
		public FunctionLotPeriodSetting()
			: base(null, SettingType.FunctionLotPeriodSetting)
		{
		}

		/// <summary>
		/// <see cref="FunctionLotPeriodSetting"/>クラスの新しいインスタンスを生成します。
		/// </summary>
		/// <param name="scope">プロパティを格納する<see cref="MarkingDataBase"/>クラスのインスタンス</param>
		public FunctionLotPeriodSetting(MarkingDataBase scope)
			: base(scope, SettingType.FunctionLotPeriodSetting)
		{
		}
		#endregion

		/// <summary>
		/// 値がデフォルト値であるかを返します。
		/// </summary>
		/// <returns>true:初期化されている、false:初期化されていない</returns>
		public bool IsInitializeValue()
		{
			// True only when all fourteen numeric period fields are null and both day-of-week
			// fields are None. Data is not checked, so a setting that has text but no period still
			// counts as default. The getters read here simply return their fields.
			return this.StartPeriod == DEFAULT_VALUE &&
				this.EndPeriod == DEFAULT_VALUE &&
				this.StartPeriodYear == DEFAULT_VALUE &&
				this.EndPeriodYear == DEFAULT_VALUE &&
				this.StartPeriodMonth == DEFAULT_VALUE &&
				this.EndPeriodMonth == DEFAULT_VALUE &&
				this.StartPeriodDay == DEFAULT_VALUE &&
				this.EndPeriodDay == DEFAULT_VALUE &&
				this.StartPeriodHour == DEFAULT_VALUE &&
				this.EndPeriodHour == DEFAULT_VALUE &&
				this.StartPeriodMin == DEFAULT_VALUE &&
				this.EndPeriodMin == DEFAULT_VALUE &&
				this.StartPeriodWeek == DEFAULT_VALUE &&
				this.EndPeriodWeek == DEFAULT_VALUE &&
				this.StartPeriodDayOfWeek == LotDayOfWeekType.None &&
				this.EndPeriodDayOfWeek == LotDayOfWeekType.None;
		}

        /// <summary>
        /// 文字列表現を取得します。
        /// </summary>
        /// <returns>文字列表現</returns>
        public override string ToString()
		{
			// Prefixes a fixed label to Data. A null Data adds nothing, because string
			// concatenation treats null as empty.
			return "期間設定" + this.Data;
        }
    }
}
