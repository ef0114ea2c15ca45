/*
 * Holds the marker action settings shown in a property grid: the buzzer and remote switches, the
 * serial-or-terminal control selectors, interlock and time hold options, front display colours and
 * language, and platform compatibility. Most grid properties are display enums that map onto bool
 * or int fields. Each setter raises a property change, and once CanResist is true that change
 * records the property name in ChangedProperty. The two soft DIP switches live in a SoftDipSetting
 * child that the constructor adds and that SoftDip reaches. Serialization hooks fill defaults
 * before loading, repair out-of-range values after loading, keep a bool mirror of the platform
 * mode for the stream and switch on change tracking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

using LmCore;
using LmCore.Utility;

using Microsoft.VisualBasic;

namespace LmCore.MarkingData
{
    /// <summary>
    /// マーカー動作設定
    /// </summary>
    [Serializable]
    [LocalizedDisplayName("MarkerActionSettingName")]
    [TypeConverter(typeof(MarkerActionConverter))]
    public class MarkerActionSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// Gives each property its grid position through PropertyOrder; the values run from 0 for
        /// Buzzer upward in declaration order, so reordering these members reorders the grid rows.
        /// </summary>
        private enum DisplayOrder
        {
            //Group custom setting
            Buzzer,
            Remote_Sel,
            Remote_ON,
            Reiki_Sel,
            Shutter_Sel,
            Guide_Sel,
            InterlockActivationUnderRemote,
            TimeHoldControlType,
            TimeHoldEndTime,

            //Group configurable front display color
            PotBacklightColor_Normal,
            PotBacklightColor_Warning,
            PotBacklightColor_Error,
            PotLanguage,

            PlatformCompatibleMode,
            PlatformCompatibleTargetMSZ


        }

        #region constant value


        /// <summary>
        /// Start value for timeHoldEndTime, set both by its field initializer and in
        /// OnDeserializing, so a stream without that field loads as 3600.
        /// </summary>
        public const int DefaultTimeHoldEndTime = 3600;

        #endregion

        #region field

        bool remote_sel = false;

        bool dip1ForCompair;
        bool dip2ForCompair;
        bool remote_selForCompair;

        /// <summary>
        /// Not serialized, so it is false after construction and after loading until OnDeserialized
        /// or CanResist sets it; while it is false, ResistName records nothing.
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// One colour per PotBacklightStatus, indexed by the status's integer value; OptionalField
        /// lets streams that lack it load, and OnDeserializing has already filled it with defaults
        /// by then.
        /// </summary>
        [OptionalField]
        private int[] potBacklightColors;
        /// <summary>
        /// Bool mirror of platformCompatibleMode that OnSerializing writes (true only for mode 1)
        /// and that OnDeserialized reads back when a stream carries no mode value.
        /// </summary>
        [OptionalField]
        private bool isPlatformCompatibleModeEnabled;
        [OptionalField]
        private bool isPlatformCompatibleModeEnabled_compare;
        [OptionalField]
        private int potLanguage = 0;

        [OptionalField]
        private int interlockActivationMode;

        /// <summary>
        /// Field initializers do not run when the formatter creates the object, so OnDeserialized
        /// assigns a new list; Clone also gives each copy its own list.
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        private bool reiki_sel = true;
        private bool guide_sel = true;
        private bool shutter_sel = true;

        private bool reiki_selForCompair = true;
        private bool guide_selForCompair = true;
        private bool shutter_selForCompair = true;

        /// <summary>
        /// Enum value stored as an int in the stream; the TimeHoldControlType property converts it
        /// back.
        /// </summary>
        [OptionalField]
        private int timeHoldControlType = Convert.ToInt32(TimeHoldControlType.Default);

        [OptionalField]
        private int timeHoldEndTime = DefaultTimeHoldEndTime;


        /// <summary>
        /// Null means the stream carried no value; OnDeserialized then derives the mode from
        /// isPlatformCompatibleModeEnabled.
        /// </summary>
        [OptionalField]
        private int? platformCompatibleMode;
        [OptionalField]
        private int? platformCompatibleMode_compare;
        [OptionalField]
        private int platformCompatibleTargetMSZ;


        #endregion

        #region construct

        /// <summary>
        /// The SoftDipSetting must be added here, before any use of Dip1 or Dip2, because SoftDip
        /// finds it among the child settings.
        /// </summary>
        internal MarkerActionSetting(MarkingDataBase scope)
            : base(scope, SettingType.MarkerActionSetting)
        {
            this.Add(new SoftDipSetting(this));
            InitializePotSettings();
        }

        #endregion

        #region property

        /// <summary>
        /// 変更された設定項目
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            // Returns the live list, so callers see names added after they fetched it.
            get { return changedProperty; }
        }

        /// <summary>
        /// 変更可能かどうか
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            // Setting true makes recording start with the next raised change; setting false stops
            // recording but keeps the names already recorded.
            get { return canResist; }
            set { canResist = value; }
        }

        /// <summary>
        /// 内容が上書きされているかどうか
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            // Becomes true once one property name has been recorded, which needs CanResist to have
            // been true when that change was raised.
            get { return changedProperty.Count != 0; }
        }

        #endregion

        #region ブザー ON/OFF


        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.Buzzer)]
        [LocalizedDisplayName("BuzzerSettingName")]
        [LocalizedDescription("")]
        public DisplayedTurnOnOff DisplayedDip1
        {
            // Inverted mapping: Dip1 false shows On and Dip1 true shows Off, so choosing Off
            // stores Dip1 = true.
            get { return Dip1 == false ? DisplayedTurnOnOff.On : DisplayedTurnOnOff.Off; }

            set
            {
                Dip1 = (value == DisplayedTurnOnOff.Off);
                RaisePropertyChanged("DisplayedDip1");
            }
        }

        #endregion

        #region リモート機能するか

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.Remote_Sel)]
        [LocalizedDisplayName("RemoteControledByTerminalName")]
        [LocalizedDescription("")]
        public DisplayedRemoteSel DisplayedRemote_Sel
        {
            get { return remote_sel == false ? DisplayedRemoteSel.Navi : DisplayedRemoteSel.Terminal; }
            set
            {
                // Routed through Remote_Sel rather than the field, so that choosing Terminal also
                // clears Dip2; RefreshProperties.All makes the grid re-read that row too.
                Remote_Sel = (value == DisplayedRemoteSel.Terminal);
                RaisePropertyChanged("DisplayedRemote_Sel");
            }
        }

        #endregion

        #region リモートゲート有効化

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.Remote_ON)]
        [LocalizedDisplayName("RemoteBootSettingName")]
        [LocalizedDescription("")]
        public DisplayedDoNot DisplayedDip2
        {
            // Dip2 true shows Do; the Dip2 setter raises nothing, so the change notification comes
            // only from this setter.
            get { return Dip2 == false ? DisplayedDoNot.Not : DisplayedDoNot.Do; }
            set
            {
                Dip2 = (value == DisplayedDoNot.Do);
                RaisePropertyChanged("DisplayedDip2");
            }
        }

        #endregion

        #region 発振 制御主体

        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.Reiki_Sel)]
        [LocalizedDisplayName("LaserPumpControledByTerminalName")]
        [LocalizedDescription("")]
        public DisplayedContolSel DisplayedReiki_Sel
        {
            // Field false shows Serial and true shows Terminal; the shutter and guide view
            // selectors below use the same mapping.
            get { return reiki_sel == false ? DisplayedContolSel.Serial : DisplayedContolSel.Terminal; }
            set
            {
                Reiki_Sel = (value == DisplayedContolSel.Terminal);
                RaisePropertyChanged("DisplayedReiki_Sel");
            }
        }

        #endregion

        #region シャッター 制御主体

        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.Shutter_Sel)]
        [LocalizedDisplayName("ShutterControledByTerminalName")]
        [LocalizedDescription("")]
        public DisplayedContolSel DisplayedShutter_Sel
        {
            get { return shutter_sel == false ? DisplayedContolSel.Serial : DisplayedContolSel.Terminal; }
            set
            {
                Shutter_Sel = (value == DisplayedContolSel.Terminal);
                RaisePropertyChanged("DisplayedShutter_Sel");
            }
        }

        #endregion

        #region ガイドビュー 制御主体

        [TargetFunctionLimits(FunctionLimitKeys.FLK_GUIDELASER)]
        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.Guide_Sel)]
        [LocalizedDisplayName("GuideViewControledByTerminalName")]
        [LocalizedDescription("")]
        public DisplayedContolSel DisplayedGuide_Sel
        {
            get { return guide_sel == false ? DisplayedContolSel.Serial : DisplayedContolSel.Terminal; }
            set
            {
                Guide_Sel = (value == DisplayedContolSel.Terminal);
                RaisePropertyChanged("DisplayedGuide_Sel");
            }
        }
        #endregion

        #region configurable interlock activation by remote

        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.InterlockActivationUnderRemote)]
        [LocalizedDisplayName("RES_InterlockActivationUnderRemoteName")]
        [LocalizedDescription("")]
        public InterlockActivationUnderRemote InterlockActivationUnderRemote
        {
            // Stored as a plain int and cast back directly, unlike TimeHoldControlType and the
            // platform properties, which go through ConvertToEnum.
            get { return (InterlockActivationUnderRemote)this.interlockActivationMode; }
            set
            {
                this.interlockActivationMode = (int)value;
                this.RaisePropertyChanged(nameof(this.InterlockActivationUnderRemote));
            }
        }

        #endregion

        #region TimeHold End Control Distinct

        [TargetFunctionLimits(FunctionLimitKeys.FLK_TIMEHOLD_CONTROL)]
        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.TimeHoldControlType)]
        [LocalizedDisplayName("RES_TimeHoldControlType")]
        [LocalizedDescription("")]
        [RefreshProperties(RefreshProperties.All)]
        public TimeHoldControlType TimeHoldControlType
        {
            // Reads the stored int through ConvertToEnum with Default as the fallback; a change
            // refreshes the whole grid because of RefreshProperties.All.
            get { return timeHoldControlType.ConvertToEnum<TimeHoldControlType>(LmCore.MarkingData.TimeHoldControlType.Default); }
            set
            {
                this.timeHoldControlType = Convert.ToInt32(value);
                this.RaisePropertyChanged(nameof(this.TimeHoldControlType));
            }
        }

        [TargetFunctionLimits(FunctionLimitKeys.FLK_TIMEHOLD_CONTROL)]
        [LocalizedCategoryName("MarkerActionSettingName")]
        [PropertyOrder((int)DisplayOrder.TimeHoldEndTime)]
        [LocalizedDisplayName("RES_TimeHoldEndTime")]
        [LocalizedDescription("")]
        [TimeHoldEndTimeValidation]
        [TypeConverter(typeof(TimeHoldEndTimeConverter))]
        public int TimeHoldEndTime
        {
            get { return timeHoldEndTime; }
            set
            {
                // The setter stores any int; range checking comes from the
                // TimeHoldEndTimeValidation attribute and text conversion from
                // TimeHoldEndTimeConverter.
                this.timeHoldEndTime = value;
                this.RaisePropertyChanged(nameof(this.TimeHoldEndTime));
            }
        }

        #endregion

        #region configurable front display color

        [TargetFunctionLimits(FunctionLimitKeys.FLK_FRONT_DISPLAY)]
        [TypeConverter(typeof(PotBacklightColorConverter))]
        [LocalizedCategoryName("RES_PotBacklightColorCat")]
        [PropertyOrder((int)DisplayOrder.PotBacklightColor_Normal)]
        [LocalizedDisplayName("RES_PotBacklightColor_Normal")]
        [LocalizedDescription("")]
        public int PotBacklightColor_Normal
        {
            // Reads through GetPotBacklightColor, which normalises the stored value; the Warning
            // and Error properties below work the same way with their own index.
            get { return this.GetPotBacklightColor(PotBacklightStatus.Normal); }
            set { this.SetPotBacklightColor(PotBacklightStatus.Normal, value, nameof(PotBacklightColor_Normal)); }
        }

        [TargetFunctionLimits(FunctionLimitKeys.FLK_FRONT_DISPLAY)]
        [TypeConverter(typeof(PotBacklightColorConverter))]
        [LocalizedCategoryName("RES_PotBacklightColorCat")]
        [PropertyOrder((int)DisplayOrder.PotBacklightColor_Warning)]
        [LocalizedDisplayName("RES_PotBacklightColor_Warning")]
        [LocalizedDescription("")]
        public int PotBacklightColor_Warning
        {
            get { return this.GetPotBacklightColor(PotBacklightStatus.Warning); }
            set { this.SetPotBacklightColor(PotBacklightStatus.Warning, value, nameof(PotBacklightColor_Warning)); }
        }

        [TargetFunctionLimits(FunctionLimitKeys.FLK_FRONT_DISPLAY)]
        [TypeConverter(typeof(PotBacklightColorConverter))]
        [LocalizedCategoryName("RES_PotBacklightColorCat")]
        [PropertyOrder((int)DisplayOrder.PotBacklightColor_Error)]
        [LocalizedDisplayName("RES_PotBacklightColor_Error")]
        [LocalizedDescription("")]
        public int PotBacklightColor_Error
        {
            get { return this.GetPotBacklightColor(PotBacklightStatus.Error); }
            set { this.SetPotBacklightColor(PotBacklightStatus.Error, value, nameof(PotBacklightColor_Error)); }
        }

        [TargetFunctionLimits(FunctionLimitKeys.FLK_FRONT_DISPLAY, FunctionLimitKeys.FLK_FRONT_DISPLAY_LANG)]
        [LocalizedCategoryName("RES_PotBacklightColorCat")]
        [PropertyOrder((int)DisplayOrder.PotLanguage)]
        [LocalizedDisplayName("RES_DisplayLanguage")]
        [LocalizedDescription("")]
        public PotLanguages PotLanguage
        {
            // Cast without a range check; OnDeserialized is where an undefined stored language is
            // replaced.
            get { return (PotLanguages)this.potLanguage; }
            set
            {
                this.potLanguage = (int)value;
                this.RaisePropertyChanged(nameof(this.PotLanguage));
            }
        }

        #endregion

        #region platform compatibility

        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        [LocalizedCategoryName("RES_PlatformCompatibilityCat")]
        [PropertyOrder((int)DisplayOrder.PlatformCompatibleMode)]
        [LocalizedDisplayName("RES_IsPlatformCompatibleModeEnabledName")]
        [LocalizedDescription("")]
        [RefreshProperties(RefreshProperties.All)]
        public PlatformCompatibleMode PlatformCompatibleMode
        {
            get
            {
                // A null field reads as 0 before ConvertToEnum, which uses NotUsed as its
                // fallback.
                return (this.platformCompatibleMode ?? 0).ConvertToEnum<PlatformCompatibleMode>(MarkingData.PlatformCompatibleMode.NotUsed);
            }
            set
            {
                this.platformCompatibleMode = (int)value;
                this.RaisePropertyChanged(nameof(this.PlatformCompatibleMode));
            }
        }

        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY, FunctionLimitKeys.FLK_MSZ_COMPATIBILITY_TARGET)]
        [LocalizedCategoryName("RES_PlatformCompatibilityCat")]
        [PropertyOrder((int)DisplayOrder.PlatformCompatibleTargetMSZ)]
        [LocalizedDisplayName("RES_MSZCompatibilityModel")]
        [LocalizedDescription("")]
        public PlatformCompatibleTargetMSZ PlatformCompatibleTargetMSZ
        {
            // ConvertToEnum falls back to LpMSCompat; IsRebootRequired does not compare this
            // value.
            get { return this.platformCompatibleTargetMSZ.ConvertToEnum<PlatformCompatibleTargetMSZ>(MarkingData.PlatformCompatibleTargetMSZ.LpMSCompat); }
            set
            {
                this.platformCompatibleTargetMSZ = (int)value;
                this.RaisePropertyChanged(nameof(this.PlatformCompatibleTargetMSZ));
            }
        }

        #endregion

        #region internal access

        [Browsable(false)]
        private SoftDipSetting SoftDip
        {
            // Dip1 and Dip2 depend on this child being present, because FirstOrDefault yields null
            // when there is none.
            get { return this.Settings.OfType<SoftDipSetting>().FirstOrDefault(); }
        }

        [Browsable(false)]
        public bool Dip1
        {
            get { return SoftDip.Dip1; }
            set
            {
                // Writes straight to the SoftDipSetting child and raises no change here;
                // DisplayedDip1 and DisplayedDip2 raise the notifications.
                SoftDip.Dip1 = value;
                dip1ForCompair = value;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public bool Dip2
        {
            get { return SoftDip.Dip2; }
            set
            {
                SoftDip.Dip2 = value;
                dip2ForCompair = value;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public bool Remote_Sel
        {
            get { return remote_sel; }
            set
            {
                remote_sel = value;
                remote_selForCompair = value;

                // Turning Remote_Sel on forces Dip2 to false through DisplayedDip2, which raises
                // DisplayedDip2 before Remote_Sel is raised; turning Remote_Sel off leaves Dip2 as
                // it is.
                if (value == true)
                {
                    DisplayedDip2 = DisplayedDoNot.Not;
                }
                RaisePropertyChanged("Remote_Sel");
            }
        }

        [Browsable(false)]
        public bool Reiki_Sel
        {
            get { return reiki_sel; }
            set
            {
                reiki_sel = value;
                reiki_selForCompair = value;
                RaisePropertyChanged("Reiki_Sel");
            }
        }

        [Browsable(false)]
        public bool Guide_Sel
        {
            get { return guide_sel; }
            set
            {
                guide_sel = value;
                guide_selForCompair = value;
                RaisePropertyChanged("Guide_Sel");
            }
        }

        [Browsable(false)]
        public bool Shutter_Sel
        {
            get { return shutter_sel; }
            set
            {
                shutter_sel = value;
                shutter_selForCompair = value;
                RaisePropertyChanged("Shutter_Sel");
            }
        }

        /// <summary>
        /// Gives raw int access to the same field as InterlockActivationUnderRemote but raises no
        /// change, so writes made here are not recorded in ChangedProperty.
        /// </summary>
        internal int InterlockActivationMode
        {
            get { return interlockActivationMode; }
            set { interlockActivationMode = value; }
        }

        #endregion

        #region method

        public override object Clone()
        {
            // base.Clone gives the copy. The array is then replaced with a CreateClone result and
            // the list with a new List built from this one, so later additions to the clone's list
            // do not reach the original.
            var ret = (MarkerActionSetting)base.Clone();
            ret.potBacklightColors = this.potBacklightColors.CreateClone<int[]>();
            ret.changedProperty = new List<string>(this.changedProperty);
            return ret;
        }

        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is recorded before the base raises the event, so handlers already see it in
            // ChangedProperty and Overrided; for example, after a load, setting PotLanguage adds
            // "PotLanguage" once.
            ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// Keeps each name at most once, in first-change order; setting DisplayedReiki_Sel records
        /// "Reiki_Sel" first and then "DisplayedReiki_Sel".
        /// </summary>
        private void ResistName(string name)
        {
            // 自分に変更を保持していなければ保持させる
            if (this.canResist && (this.changedProperty.Contains(name) == false))
            {
                this.changedProperty.Add(name);
            }
        }

        public bool IsRebootRequired(MarkerActionSetting target)
        {
            // A null target gives false. Only nine values are compared (both DIP switches, the
            // four selectors, time hold type and end time, and platform mode), so backlight
            // colours, language, interlock mode and target MSZ can differ and still give false.
            if (target != null)
            {
                if (Dip1 != target.Dip1 ||
                    Dip2 != target.Dip2 ||
                    Remote_Sel != target.Remote_Sel ||
                    Reiki_Sel != target.Reiki_Sel ||
                    Guide_Sel != target.Guide_Sel ||
                    Shutter_Sel != target.Shutter_Sel ||
                    TimeHoldControlType != target.TimeHoldControlType ||
                    TimeHoldEndTime != target.TimeHoldEndTime ||
                    PlatformCompatibleMode != target.PlatformCompatibleMode)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Default colour per status: Warning gives Pink, Error gives Red, and Normal or any other
        /// status gives White.
        /// </summary>
        internal int GetDefaultPotBacklightColor(PotBacklightStatus status)
        {
            switch (status)
            {
                case PotBacklightStatus.Warning:
                    return Convert.ToInt32(PotBacklightColors.Pink);

                case PotBacklightStatus.Error:
                    return Convert.ToInt32(PotBacklightColors.Red);

                case PotBacklightStatus.Normal:
                default:
                    return Convert.ToInt32(PotBacklightColors.White);
            }
        }

        internal void InitializePotSettings()
        {
            // Builds the array in Enum.GetValues order, which is ascending by value, so index i
            // holds the default for the status whose value is i only while the status values run
            // 0, 1, 2 without gaps.
            this.potBacklightColors =
                Enum.GetValues(typeof(PotBacklightStatus))
                    .Cast<PotBacklightStatus>()
                    .Select(v => this.GetDefaultPotBacklightColor(v))
                    .ToArray();

            // Resets the language to 0, which OnDeserialized also relies on when it rebuilds a
            // null colour array.
            this.potLanguage = 0;
        }

        internal bool IsDefaultPotSettings()
        {
            // Gives true only when all three colours and the language equal their defaults, with
            // PotLanguages.Japanese taken as the default language.
            bool ret = true;

            var isDefaultNormal = GetDefaultPotBacklightColor(PotBacklightStatus.Normal);
            var isDefaultWarning = GetDefaultPotBacklightColor(PotBacklightStatus.Warning);
            var isDefaultError = GetDefaultPotBacklightColor(PotBacklightStatus.Error);
            var isDefaultPotlanguage = PotLanguages.Japanese;

            if (isDefaultNormal != PotBacklightColor_Normal ||
                isDefaultWarning != PotBacklightColor_Warning ||
                isDefaultError != PotBacklightColor_Error ||
                isDefaultPotlanguage != PotLanguage)
            {
                ret = false;
            }

            return ret;
        }

        private int GetPotBacklightColor(PotBacklightStatus status)
        {
            // The status's integer value is the array index, matching the layout that
            // InitializePotSettings builds; the stored value is normalised again on every read.
            int statusIndex = Convert.ToInt32(status);
            int correctColorValue = potBacklightColors[statusIndex];
            return GetValidPotBacklightColor(correctColorValue);
        }

        private void SetPotBacklightColor(PotBacklightStatus status, int value, string propertyName)
        {
            int statusIndex = Convert.ToInt32(status);
            // Normalises through GetValidPotBacklightColor before storing, then raises the change
            // under the caller's property name, so ChangedProperty records names such as
            // "PotBacklightColor_Error".
            potBacklightColors[statusIndex] = GetValidPotBacklightColor(value); ;
            RaisePropertyChanged(propertyName);
        }

        private int GetValidPotBacklightColor(int value)
        {
            // Uses ConvertToEnum with White as the fallback, then converts back to int because the
            // array and the colour properties hold ints.
            var enumValue = value.ConvertToEnum<PotBacklightColors>(PotBacklightColors.White);
            return Convert.ToInt32(enumValue);
        }

        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // When a mode is present, the bool mirror becomes true only for mode 1, and any other
            // mode writes false; a null mode leaves both bools as they were.
            if (this.platformCompatibleMode.HasValue)
            {
                this.isPlatformCompatibleModeEnabled = (this.platformCompatibleMode == 1);
                this.isPlatformCompatibleModeEnabled_compare = isPlatformCompatibleModeEnabled;
            }
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before the field data is read, so any OptionalField missing from the stream
            // keeps these defaults (default colours, language 0 and end time 3600), while fields
            // present in the stream overwrite them.
            InitializePotSettings();
            this.timeHoldEndTime = DefaultTimeHoldEndTime;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Recreated because the list is NonSerialized and its initializer did not run; change
            // tracking is then switched on, so every later raised change is recorded.
            changedProperty = new List<string>();

            this.canResist = true;

            #region リモート  デフォルト設定更新
            // An undefined stored language falls back to Japanese.
            if (Enum.IsDefined(typeof(PotLanguages), this.potLanguage) == false)
            {
                this.potLanguage = Convert.ToInt32(PotLanguages.Japanese);
            }
            #endregion

            #region configurable front display color
            // Each stored colour is normalised in place. A null array can only come from the
            // stream, since OnDeserializing filled the array, and it is rebuilt by
            // InitializePotSettings, which also resets potLanguage to 0 after the language check
            // above.
            if (potBacklightColors != null)
            {
                for (int index = 0; index < potBacklightColors.Length; index++)
                {
                    int oldValue = potBacklightColors[index];
                    potBacklightColors[index] = GetValidPotBacklightColor(oldValue);
                }
            }
            else
            {
                InitializePotSettings();
            }
            #endregion

            #region Add platform compatibility

            if (this.platformCompatibleMode == null)
            {
                // With no mode in the stream, the bool mirror gives the mode: false gives 0 and
                // true gives 1, and the compare copy is set to match.
                this.platformCompatibleMode = Convert.ToInt32(this.isPlatformCompatibleModeEnabled);
                this.platformCompatibleMode_compare = this.platformCompatibleMode;
            }
            else if (Enum.IsDefined(typeof(PlatformCompatibleMode), this.platformCompatibleMode) == false)
            {
                // A stored mode that PlatformCompatibleMode does not define is reset to NotUsed.
                this.platformCompatibleMode = Convert.ToInt32(MarkingData.PlatformCompatibleMode.NotUsed);
            }

            #endregion
        }


        public static PlatformCompatibleMode GetPlatformCompatibleModeFrom(MarkingDataBase data)
        {
            // Walks from any node up to its RootFile; a null data, a missing RootFile or a missing
            // setting gives NotUsed instead of throwing.
            var rootFile = data?.GetParent<RootFile>();
            return rootFile?.MarkerActionSetting?.PlatformCompatibleMode ?? MarkingData.PlatformCompatibleMode.NotUsed;
        }

        #endregion
    }
}
