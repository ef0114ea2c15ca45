/*
 * Defines counter settings for marking data: a counter holds current, initial, end and step
 * values, a count source, an input radix and a daily-reset flag, and owns three reset-setting
 * children that say when the count is reset. The counter constructor adds the three children
 * through Add, and ResetSettings_1 to ResetSettings_3 read them back by filtering the child
 * settings by type, so their order in that collection decides which is which. Every editable
 * property stores the value as given and then raises a change notification under its name.
 * LineSetting is marked obsolete as an error, so any code that names it fails to compile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// ラインマーキング設定クラス
    /// </summary>
    [Serializable]
    [Obsolete("使うな", true)]
    public class LineSetting : SettingBase
    {
        /// <summary>プロパティDisplayOrder</summary>
        private enum DisplayOrder
        {
            /// <summary>移動方向</summary>
            MoveDirection,
            /// <summary>トリガー</summary>
            Trigger,
            /// <summary>エンコーダ信号</summary>
            EncoderSignal,
            /// <summary>エンコーダパルス/周</summary>
            EncoderPulse,
            /// <summary>入力対象</summary>
            ConnectionSetting,
            /// <summary>距離</summary>
            DelayDistance,
            /// <summary>時間</summary>
            DelayTime,
            /// <summary>ライン速度[mm/sec]</summary>
            LineSpeed,
            /// <summary>移動体待ち</summary>
            MovableBodyWait,
            /// <summary>マーキング拡続時間[usec]</summary>
            MarkingInterval,
        }

        #region Definitions
        /// <summary>移動方向</summary>
        private MoveDirectionType moveDirection;

        /// <summary>トリガー</summary>
        private LineTriggerType trigger;

        /// <summary>エンコーダ信号</summary>
        private EncoderSignalUseState encoderSignal;

        /// <summary>エンコーダパルス/周</summary>
        private int encoderPulse = 10000;

        /// <summary>入力対象</summary>
        private ConnectionSettingType connectionSetting;

        /// <summary>距離</summary>
        private int delayDistance;

        /// <summary>時間</summary>
        private int delayTime;

        /// <summary>ライン速度[mm/sec]</summary>
        private int lineSpeed = 60;

        /// <summary>移動体待ち</summary>
        private int movableBodyWait;

        /// <summary>マーキング拡続時間[usec]</summary>
        private int markingInterval = 1000;
        #endregion


        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LineSetting(MarkingDataBase scope)
            : base(scope, SettingType.LineSetting)
        {
        }
        #endregion
    }


    /// <summary>
    /// 機能カウンタ設定クラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CounterConverter))]
    [LocalizedDisplayName("FuncCntSetName")]
    [CompatibilitySupport]
    public class FunctionCounterSetting : FunctionSettingBase
    {
        #region Constants
        //読み手指定のとき利用
        public static readonly int SOURCE_ID_TRIGGER = -1;

        //能力情報
        public static readonly int RADIX_MIN = 2;
        /// <summary>
        /// The radix range runs from base 2 to base 36; the static constructor builds one name per
        /// base in this range, 35 in all.
        /// </summary>
        public static readonly int RADIX_MAX = 36;
        /// <summary>
        /// Starting InputRadix for every new counter.
        /// </summary>
        public static readonly int RADIX_DEFAULT = 10;

        //名称プレフィックス
        public static readonly string PREFIX = "C";
        #endregion

        #region Variables
        /// <summary>プロパティDisplayOrder</summary>
        private enum DisplayOrder
        {
            /// <summary>現在値</summary>
            CurrentValue,
            /// <summary>初期値</summary>
            InitialValue,
            /// <summary>最終値</summary>
            EndValue,
            /// <summary>ステップ値[整数]</summary>
            StepValue,
            /// <summary>カウント対象トリガ</summary>
            CountSourceID,
            /// <summary>毎日リセットする</summary>
            ResetEveryDay,
            /// <summary>入力基数</summary>
            InputRadix,
            /// <summary>表示桁数</summary>
            DisplayDigit,
            /// <summary>余白</summary>
            Offset,
            /// <summary>整列</summary>
            AlignmentType, 
            /// <summary>プロパティResetSettings
            /// 初期値、最終値、字送り、表示文字数、バーコードのセルサイズ変更等、%[n]の取得で値が変わらないよう、1つずつ独立して持つ</summary>
            ResetSettings_1,
            /// <summary>プロパティResetSettings
            /// 初期値、最終値、字送り、表示文字数、バーコードのセルサイズ変更等、%[n]の取得で値が変わらないよう、1つずつ独立して持つ</summary>
            ResetSettings_2,
            /// <summary>プロパティResetSettings
            /// 初期値、最終値、字送り、表示文字数、バーコードのセルサイズ変更等、%[n]の取得で値が変わらないよう、1つずつ独立して持つ</summary>
            ResetSettings_3
        }

        /// <summary>表示桁数</summary>
        private Int32 displayDigit;

        /// <summary>余白</summary>
        private Int32 offset;

        /// <summary>整列</summary>
        private FuncCharConverter.AlignmentType alignmentType;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FunctionCounterSetting(MarkingDataBase scope)
            : base(scope, SettingType.FunctionCounterSetting)
        {
            // Counter names carry the prefix C.
            SysNamePrefix = PREFIX;

            // Values are set through the properties, so each assignment here raises a change
            // notification.
            ID = 0;
            CurrentValue = 0;
            InitialValue = 0;
            // The end value is parsed from the LastValueMax resource text; Int32.Parse throws
            // FormatException if that text is not a whole number, and OverflowException if it is
            // outside Int32.
            EndValue = Int32.Parse(Resources.LastValueMax);
            // With initial and current values of 0 and a step of 1, a new counter starts at zero
            // and counts up by one.
            StepValue = 1;
            // Three reset children are added here; ResetSettings_1 to ResetSettings_3 read indexes
            // 0 to 2, so with only two such children ResetSettings_3 would find no third one.
            Add(new CounterResetSetting(this));
            Add(new CounterResetSetting(this));
            Add(new CounterResetSetting(this));
        }
        #endregion

        #region Properties
        /// <summary>No</summary>
        /// <value>0～99</value>
        [LocalizedDisplayName("CounterNo")]
        public override int ID
        {
            // ID only forwards to the base; the override lets the CounterNo display name attach to
            // this member.
            get { return base.ID; }
            set { base.ID = value; }
        }

        /// <summary>NO</summary>
        /// <value>0～99</value>
        public override string Name
        {
            // Inside this class GetDisplayName resolves to the static method below that hides the
            // base one, so the name is built from the counter ID ranges and counter name
            // resources.
            get { return GetDisplayName(ID); }
        }

        /// <summary>名称付き基数リスト</summary>
        public static string[] RadixNames
        { 
            // Returns the one static array built by the static constructor.
            get { return radixNames; }
        }
        private static readonly string[] radixNames;
        /// <summary>
        /// Runs once before the type is first used, after the static field initializers, so
        /// RADIX_MIN and RADIX_MAX are already set when the loop reads them.
        /// </summary>
        static FunctionCounterSetting()
        {
            var list = new List<string>();
            // An entry's index is its radix minus RADIX_MIN; for example base 16 lands at index
            // 14.
            for (int i = FunctionCounterSetting.RADIX_MIN; i <= FunctionCounterSetting.RADIX_MAX; ++i)
            {
                if (i > 10)
                {
                    // Bases above ten use the second format with the base and Radix.ToBaseN(1, i -
                    // 1, i); for base 16 that is the base 16 and ToBaseN(1, 15, 16).
                    list.Add(String.Format(Resources.RadixNameFormat2, i, Radix.ToBaseN(1, i - 1, i)));
                }
                else
                {
                    // Bases 2 to 10 use the first format with only the base number.
                    list.Add(String.Format(Resources.RadixNameFormat1, i));
                }
            }
            radixNames = list.ToArray();
        }

        /// <summary>現在値</summary>
        /// <value>beginValue≦ x ≦endValue</value>
        [ShiftableRange(typeof(Int32), "CurrentValueMin", "CurrentValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.CurrentValue)]
        [LocalizedDisplayName("CurrentValueName")]
        [LocalizedDescription("")]
        public Int32 CurrentValue
        {
            get { return currentValue; }
            set
            {
                // Stored without a range check; the ShiftableRange attribute names the bounds and
                // error E2018, but nothing in this setter applies them.
                currentValue = value;
                // The property name is passed as a literal, so renaming the property means
                // changing this string too; the same holds for every setter in this file.
                RaisePropertyChanged("CurrentValue");
            }
        }
        private Int32 currentValue;

        /// <summary>初期値</summary>
        /// <value>beginValue≦ x ≦endValue</value>
        [ShiftableRange(typeof(Int32), "FirstValueMin", "FirstValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.InitialValue)]
        [LocalizedDisplayName("FirstValueName")]
        [LocalizedDescription("")]
        public Int32 InitialValue
        {
            get { return initialValue; }
            set
            {
                initialValue = value;
                RaisePropertyChanged("InitialValue");
            }
        }
        private Int32 initialValue;

        /// <summary>最終値</summary>
        /// <value>beginValue≦ x ≦endValue</value>
        [ShiftableRange(typeof(Int32), "LastValueMin", "LastValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.EndValue)]
        [LocalizedDisplayName("LastValueName")]
        [LocalizedDescription("")]
        public Int32 EndValue
        {
            // EndValue is backed by the field lastValue, so the field and property names differ.
            get { return lastValue; }
            set
            {
                lastValue = value;
                RaisePropertyChanged("EndValue");
            }
        }
        private Int32 lastValue;

        /// <summary>ステップ値[整数]</summary>
        /// <value>stepMin ≦ x ≦ stepMax</value>
        [ShiftableRange(typeof(Int32), "StepValueMin", "StepValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.StepValue)]
        [LocalizedDisplayName("StepValueName")]
        [LocalizedDescription("")]
        public Int32 StepValue
        {
            get { return stepValue; }
            set
            {
                stepValue = value;
                RaisePropertyChanged("StepValue");
            }
        }
        private Int32 stepValue;

        /// <summary>カウント対象トリガ</summary>
        [TypeConverter(typeof(TriggerListConverter))]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.CountSourceID)]
        [LocalizedDisplayName("CountTriggerName")]
        [LocalizedDescription("")]
        public Int32 CountSourceID
        {
            get { return countSourceID; }
            set
            {
                countSourceID = value;
                RaisePropertyChanged("CountSourceID");
            }
        }
        /// <summary>
        /// A new counter counts SOURCE_ID_TRIGGER (-1) until another source ID is assigned.
        /// </summary>
        private Int32 countSourceID = SOURCE_ID_TRIGGER;
        
        /// <summary>毎日リセットする</summary>
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.ResetEveryDay)]
        [LocalizedDisplayName("ResetEveryDayName")]
        [LocalizedDescription("")]
        public Boolean ResetEveryDay
        {
            get { return resetEveryDay; }
            set
            {
                resetEveryDay = value;
                RaisePropertyChanged("ResetEveryDay");
            }
        }
        /// <summary>
        /// When true, GetMyValidFunction adds the RESET_BY_CHANGE_DATE check.
        /// </summary>
        private Boolean resetEveryDay;
  
        /// <summary>リセットトリガー設定リスト1</summary>
        [Browsable(false)]
        [PropertyOrder((int)DisplayOrder.ResetSettings_1)]
        public CounterResetSetting ResetSettings_1
        {
            // Each read rebuilds the filtered list, so this returns the current first
            // CounterResetSetting among the child settings.
            get { return ResetSettings[0]; }
            // The private setter always throws; the child is edited through the object the getter
            // returns, not replaced.
            private set { throw new InvalidOperationException(); }
        }

        /// <summary>リセットトリガー設定リスト2</summary>
        [Browsable(false)]
        [PropertyOrder((int)DisplayOrder.ResetSettings_2)]
        public CounterResetSetting ResetSettings_2
        {
            get { return ResetSettings[1]; }
            private set { throw new InvalidOperationException(); }
        }

        /// <summary>リセットトリガー設定リスト3</summary>
        [Browsable(false)]
        [PropertyOrder((int)DisplayOrder.ResetSettings_3)]
        public CounterResetSetting ResetSettings_3
        {
            get { return ResetSettings[2]; }
            private set { throw new InvalidOperationException(); }
        }

        /// <summary>入力基数</summary>
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.InputRadix)]
        [LocalizedDisplayName("InputRadixName")]
        [LocalizedDescription("")]
        public Int32 InputRadix
        {
            get { return inputRadix; }
            set
            {
                inputRadix = value;
                RaisePropertyChanged("InputRadix");
            }
        }
        /// <summary>
        /// Starts at RADIX_DEFAULT, base 10; the setter does not check it against RADIX_MIN and
        /// RADIX_MAX.
        /// </summary>
        private Int32 inputRadix = FunctionCounterSetting.RADIX_DEFAULT;

        /// <summary>
        /// 繰上げ入力があったらTrue、デフォルト値はfalse
        /// </summary>
        internal Boolean CarryIn
        {
            // An auto-property, so it is false until code in this assembly sets it.
            get;
            set;
        }

        /// <summary>リセットトリガー設定リスト</summary>
        private ReadOnlyCollection<CounterResetSetting> ResetSettings
        {
            get
            {
                // OfType keeps only CounterResetSetting children, in their order in Settings;
                // other setting kinds are skipped.
                var x = Settings.OfType<CounterResetSetting>().ToList();
                // The read-only wrapper is over a new list, so adding or removing children later
                // does not change a collection already returned.
                return (x.AsReadOnly());
            }

            // Always throws; reset children enter through Add, as the constructor does, not by
            // assigning this property.
            set { throw new InvalidOperationException(); }
        }
        #endregion
        #region Methods
        /// <summary>
        /// 指定したIDを表示上のID文字列に変換する
        /// </summary>
        /// <param name="id">機能設定の内部値</param>
        /// <returns>表示上のID</returns>
        public static string GetDisplayId(int id)
        {
            // Passes the individual and common counter ID ranges from Constants.Default to the
            // base overload, which does the conversion.
            return GetDisplayId(
                id,
                Constants.Default.IndvidualCounterIDMin,
                Constants.Default.IndvidualCounterIDMax,
                Constants.Default.CommonCounterIDMin,
                Constants.Default.CommonCounterIDMax
                );
        }
        /// <summary>
        /// 指定したIDに対応する表示上の名前を返す
        /// </summary>
        /// <param name="id">機能設定の内部値</param>
        /// <returns>表示上の名前</returns>
        public new static string GetDisplayName(int id)
        {
            // The new modifier hides the base GetDisplayName(int); this call goes to the base
            // overload with the counter ID ranges and the individual and common counter name
            // resources.
            return GetDisplayName(
                id,
                Constants.Default.IndvidualCounterIDMin,
                Constants.Default.IndvidualCounterIDMax,
                Resources.FuncCntSetName,
                Constants.Default.CommonCounterIDMin,
                Constants.Default.CommonCounterIDMax,
                Resources.CommonFunctionCounterSetting
            );
        }
        /// <summary>
        /// 指定した表示上の機能番号に対応する機能設定の内部値を返す
        /// </summary>
        /// <param name="displayName">内部値を取得する表示上の機能設定番号</param>
        /// <param name="id">指定した表示上の機能番号に対応した内部値</param>
        /// <returns>対応するIDが見つかった場合true</returns>
        public static bool TryConvertToId(string displayName, out int id)
        {
            // Matches the display text against the individual and common counter name resources;
            // on false no ID matched and id holds whatever the base overload wrote.
            return TryConvertToId(displayName, Resources.FuncCntSetName, Resources.CommonFunctionCounterSetting, out id);
        }
        #endregion

        #region Validator
        /// <summary>
        /// すべての子オブジェクトに対して、通常の利用で共通的に必要となるValidationを判定する。
        /// </summary>
        /// <returns></returns>
        internal override IList<CombCheckFunctions> GetAllChildrenValidFunctions()
        {
            // Reset children are not checked on their own: the all-children check returns the same
            // list as the counter's own check.
            return GetMyValidFunction();
        }
        /// <summary>
        /// 直下の子オブジェクトに対して、通常の利用で共通的に必要となるValidationを判定する。
        /// なお、Set系は通常親を持っていないため対象外とする。
        /// </summary>
        /// <returns></returns>
        internal override IList<CombCheckFunctions> GetChildValidFunctions()
        {
            // The direct-children check likewise returns only the counter's own checks.
            return GetMyValidFunction();
        }

        /// <summary>
        /// 子オブジェクトを持たないオブジェクトについて、通常の利用で共通的に必要となるValidationを判定する。
        /// </summary>
        /// <returns></returns>
        internal override IList<CombCheckFunctions> GetMyValidFunction()
        {
            // Starts from the base list and adds to it, so the list the base returns must accept
            // Add.
            var ret = base.GetMyValidFunction();
            if (this.ResetEveryDay)
            {
                // A counter reset every day also needs the date-change check; without the flag
                // only the base checks apply.
                ret.Add(CombCheckFunctions.RESET_BY_CHANGE_DATE);
            }
            return ret;
        }
        #endregion
    }

    /// <summary>
    /// 機能カウンタリセット設定クラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CounterResetSettingConverter))]
    [LocalizedDisplayName("ResetCounterName")]
    public class CounterResetSetting : SettingBase
    {
        // プロパティ名
        public const string pnRepeatCondition = nameof(RepeatCondition);
        /// <summary>
        /// nameof keeps these names in step with the property names, unlike the literals passed to
        /// RaisePropertyChanged.
        /// </summary>
        public const string pnRepeatDay = nameof(RepeatDay);
        public const string pnRepeatDayOfWeek = nameof(RepeatDayOfWeek);
        public const string pnRepeatInterval = nameof(RepeatInterval);
        public const string pnRepeatMonth = nameof(RepeatMonth);
        public const string pnStartingTime = nameof(StartingTime);
        public const string pnTrigger = nameof(Trigger);

        #region Definitions
        /// <summary>プロパティDisplayOrder</summary>
        private enum DisplayOrder
        {
            /// <summary>リセット</summary>
            Enabled,

            /// <summary>条件</summary>
            Trigger,

            /// <summary>繰り返し条件</summary>
            RepeatCondition,

            /// <summary>日時</summary>
            StartingTime,

            /// <summary>月</summary>
            RepeatMonth,

            /// <summary>日</summary>
            RepeatDay,

            /// <summary>曜日</summary>
            RepeatDayOfWeek,

            /// <summary>間隔</summary>
            RepeatInterval,

            /// <summary>プロパティPrevStartingDateTime
            /// 履歴画面の表示を排した本機能では使用しないが、データとして保持を継続する</summary>
            PrevStartingDateTime,

            /// <summary>プロパティNextStartingDateTime
            /// 本機能では使用しないが、データ送受信を伴うため新規に作り直さないでいる</summary>
            NextStartingDateTime
        }

        /// <summary>リセット</summary>
        private Boolean enabled;

        /// <summary>条件</summary>
        private ResetTriggerType trigger;

        /// <summary>繰り返し条件</summary>
        private RepeatConditionType repeatCondition;

        /// <summary>日付(リビジョン24)</summary>
        private DateTime startingTime;

        /// <summary>繰り返す月</summary>
        private Int32 repeatMonth;

        /// <summary>繰り返す日</summary>
        private Int32 repeatDay;

        /// <summary>繰り返す曜日</summary>
        private DayOfWeekType repeatDayOfWeek;

        /// <summary>繰り返す間隔</summary>
        private Int32 repeatInterval;

        /// <summary>前回の開始日時</summary>
        private DateTime prevStartingDateTime;
        #endregion

        #region Constructors
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CounterResetSetting(MarkingDataBase scope)
            : base(scope, SettingType.CounterResetSetting)
        {
            // Defaults go through the properties, so each one raises a change notification during
            // construction.
            Enabled = false;
            // A new reset entry is disabled, triggered on FileToMarked, and repeats every day.
            Trigger = ResetTriggerType.FileToMarked;
            RepeatCondition = RepeatConditionType.EveryDay;
            // The date defaults come from the clock at construction, so settings created at
            // different times get different defaults.
            StartingTime = DateTime.Now;
            RepeatMonth = DateTime.Now.Month;
            RepeatDay = DateTime.Now.Day;
            // System.DayOfWeek numbers Sunday 0 to Saturday 6, and that number is cast straight
            // into DayOfWeekType; a Wednesday gives 3.
            RepeatDayOfWeek = (DayOfWeekType)((byte)DateTime.Now.DayOfWeek);
            // An interval of 1 is the lowest value of the documented 1 to 99 range.
            RepeatInterval = 1;
            // Written to the field directly, so no change notification is raised; it starts at
            // DateTime.MinValue, the earliest DateTime.
            prevStartingDateTime = DateTime.MinValue;
        }
        #endregion

        #region Accessors
        /// <summary>リセット</summary>
        /// <value>True - 有効, False - 無効</value>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.Enabled)]
        [LocalizedDisplayName("EnabledName")]
        [LocalizedDescription("")]
        public Boolean Enabled
        {
            get { return enabled; }
            set
            {
                // Enabled, Trigger and RepeatCondition carry RefreshProperties.All, so a property
                // grid rereads every property after one of them changes.
                enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }

        /// <summary>条件</summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.Trigger)]
        [LocalizedDisplayName("TriggerName")]
        [LocalizedDescription("")]
        public ResetTriggerType Trigger
        {
            get { return trigger; }
            set
            {
                trigger = value;
                RaisePropertyChanged("Trigger");
            }
        }

        /// <summary>繰り返し条件</summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.RepeatCondition)]
        public RepeatConditionType RepeatCondition
        {
            get { return repeatCondition; }
            set
            {
                repeatCondition = value;
                RaisePropertyChanged("RepeatCondition");
            }
        }

        /// <summary>日時</summary>
        [PropertyOrder((int)DisplayOrder.StartingTime)]
        public DateTime StartingTime
        {
            get { return startingTime; }
            set
            {
                startingTime = value;
                RaisePropertyChanged("StartingTime");
            }
        }

        /// <summary>月</summary>
        /// <value>1～12</value>
        [PropertyOrder((int)DisplayOrder.RepeatMonth)]
        public Int32 RepeatMonth
        {
            get { return repeatMonth; }
            set
            {
                // Not checked against the documented 1 to 12 range; any Int32 is stored.
                repeatMonth = value;
                RaisePropertyChanged("RepeatMonth");
            }
        }

        /// <summary>日</summary>
        /// <value>1～31</value>
        [PropertyOrder((int)DisplayOrder.RepeatDay)]
        public Int32 RepeatDay
        {
            get { return repeatDay; }
            set
            {
                // Stored as given, even a day the chosen month lacks, such as 31 with month 2.
                repeatDay = value;
                RaisePropertyChanged("RepeatDay");
            }
        }

        /// <summary>曜日</summary>
        [PropertyOrder((int)DisplayOrder.RepeatDayOfWeek)]
        public DayOfWeekType RepeatDayOfWeek
        {
            get { return repeatDayOfWeek; }
            set
            {
                repeatDayOfWeek = value;
                RaisePropertyChanged("RepeatDayOfWeek");
            }
        }

        /// <summary>間隔</summary>
        /// <value>1～99</value>
        [PropertyOrder((int)DisplayOrder.RepeatInterval)]
        public Int32 RepeatInterval
        {
            get { return repeatInterval; }
            set
            {
                // Stored without checking the documented 1 to 99 range; zero or negative values
                // are kept as they are.
                repeatInterval = value;
                RaisePropertyChanged("RepeatInterval");
            }
        }
        #endregion
    }
}
