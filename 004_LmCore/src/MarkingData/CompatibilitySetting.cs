/*
 * Holds the marking data's compatibility options, packing most on/off switches into one uint
 * bitmask and keeping the default fonts, the power-drop detection level and the prescan
 * optimization level in separate int fields. The bool and enum properties read and write single
 * bits through HasFlag and SetFlag. Each setter then calls RaisePropertyChanged, and the
 * InternalRaisePropertyChanged override records the property name in changedProperty while
 * canResist is true. On deserialization, OnDeserializing resets defaults before fields are read
 * and OnDeserialized starts a fresh change list with recording on. For external data the font
 * slots are filled later through IDelayInitializeItem.Initialize. GetSupportedFlags filters the
 * flags by the VersionFunctionLimit attribute against a target version, and writing external data
 * detaches InnerSettings from its owner for the duration of the write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 互換性に関する設定項目を扱うクラス。
    /// </summary>
    [Serializable]
    [LocalizedDisplayName("RES_CompatibilitySettingName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class CompatibilitySetting : SettingBase, IChagedProperty, IDelayInitializeItem
    {
        /// <summary>
        /// 内部的に使用する値。
        /// </summary>
        [Flags]
        private enum CompatibilityFlags : uint
        {
            /// <summary>
            /// This flag has no VersionFunctionLimit attribute, so IsSupportedVersion treats it as
            /// supported for any target version and GetSupportedFlags always includes it.
            /// </summary>
            IsEnabledGraphicCache = 0x04,
            /// <summary>
            /// IsSupportedVersion reads this attribute, and GetSupportedFlags drops the flag for a
            /// target version the comparer reports as older than the given one.
            /// </summary>
            [VersionFunctionLimit("2.0.0")]
            UseReverseSolidus = 0x010,
            [VersionFunctionLimit("2.0.0")]
            UseGraveAccent = 0x020,
            [VersionFunctionLimit("2.0.0")]
            UseTilde = 0x040,
            /// <summary>
            /// This flag needs 2.1.0. A bit set here means adjustment is off, because the
            /// AdjustCharacterWidth property returns the inverse of the bit.
            /// </summary>
            [VersionFunctionLimit("2.1.0")]
            AdjustCharacterWidth = 0x080,
            /// <summary>
            /// This flag needs 2.0.33, so a 2.0.0 target gets the three character flags above but
            /// not this one.
            /// </summary>
            [VersionFunctionLimit("2.0.33")]
            UnspecifiedLogoFileWarning = 0x100,
            /// <summary>
            /// A set bit disables the check. IsEnableDXFPathCheck returns the inverse of this bit.
            /// </summary>
            [VersionFunctionLimit("2.1.0")]
            DisableDXFPathCheck = 0x200,
            /// <summary>
            /// There is no version attribute here. IsEnableWarningNoMarkingData returns true when
            /// this bit is clear, so a set bit turns the warning off.
            /// </summary>
            EnableWarningNoMarkingData = 0x400,
            /// <summary>
            /// Unlike the inverted flags above, this bit maps straight onto
            /// IsDisableTriggerDistance: set means true.
            /// </summary>
            DisableTriggerDistance = 0x800,
        }

        /// <summary>
        /// プロパティの表示順序。
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// These values feed the PropertyOrder attributes that sort the properties in the grid.
            /// </summary>
            ExpiryDateSetting = 0,
            HumanReadableCODE128 = 1,
            IsEnabledGraphicCache = 2,
            DefaultEastAsianFont = 3,
            DefaultTextFont = 4,
            DefaultHumanReadableFont = 5,
            ASCIICode5COption = 6,
            ASCIICode60Option = 7,
            ASCIICode7EOption = 8,
            PowerDropDetectionLevel = 9,
            PrescanOptimizationLevel = 10,
            AdjustCharacterWidth = 11,
            UnspecifiedLogoFileWarning = 12,
            IsDisableBoundaryCheck = 13,
            IsEnableWarningNoMarkingData = 14,
            IsDisableTriggerDistance = 15,
        }

        /// <summary>
        /// 無効なフォントスロット番号。
        /// </summary>
        private const int InvalidFontSlotNo = 0;

        /// <summary>
        /// 変更されたプロパティ名を登録するかどうか。
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// 保持する互換性設定。
        /// </summary>
        private uint compatibility = CompatibilitySetting.DefinedFlags & ~(uint)(CompatibilityFlags.AdjustCharacterWidth | CompatibilityFlags.UnspecifiedLogoFileWarning | CompatibilityFlags.DisableDXFPathCheck | CompatibilityFlags.EnableWarningNoMarkingData);

        /// <summary>
        /// シリアライズ後に変更された。
        /// プロパティの名前リスト。
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        /// <summary>
        /// 既定の東アジア言語フォント。
        /// </summary>
        [OptionalField]
        private int defaultEastAsianFont = Convert.ToInt32(EastAsianFontOptions.Japanese);

        /// <summary>
        /// 既定の印字用フォント。
        /// </summary>
        [OptionalField]
        private int defaultTextFont;

        /// <summary>
        /// 既定の判読用文字フォント。
        /// </summary>
        [OptionalField]
        private int defaultHumanReadableFont;

        /// <summary>
        /// 瞬断検出レベル。
        /// </summary>
        [OptionalField]
        private int powerDropDetectLevel = LmData.Properties.Constants.Default.DefaultPowerDropDetectLevel;

        /// <summary>
        /// プリスキャン最適化レベル。
        /// </summary>
        [OptionalField]
        private int _prescanOptimizationLevel;

        /// <summary>
        /// MarkingDataBase型の引数があるコンストラクタ。
        /// </summary>
        /// <param name="scope">インスタンスを所有するマーキングデータベース。</param>
        internal CompatibilitySetting(MarkingDataBase scope)
            : this(scope, true)
        {
        }

        /// <summary>
        /// MarkingDataBase型の引数があるコンストラクタ。
        /// </summary>
        /// <param name="scope">インスタンスを所有するマーキングデータベース。</param>
        /// <param name="withMachineParam">機種パラメータの情報を含んでいるかどうかを指定します。true で含んでいます。</param>
        internal CompatibilitySetting(MarkingDataBase scope, bool withMachineParam)
            : base(scope, SettingType.CompatibilitySetting)
        {
            // Font slots start at 0 (InvalidFontSlotNo), so InitializeTextFonts replaces them with
            // the current machine's initial slot numbers.
            if (withMachineParam == true)
            {
                // This path relies on the service locator having an ISharedEditingContextProvider
                // registered and a current machine.
                var service = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
                var machine = service.GetCurrentMachineParameters();
                this.InitializeTextFonts(machine);
            }
            else
            {
                // This clears every bit, overriding the field initializer's mask of 0x874. As a
                // result the four inverted properties (AdjustCharacterWidth,
                // UnspecifiedLogoFileWarning, IsEnableDXFPathCheck, IsEnableWarningNoMarkingData)
                // read true, the rest read false, and the font slots stay 0.
                this.compatibility = 0;
            }
        }

        /// <summary>
        /// 設定可能なフラグの値の合計。
        /// </summary>
        [Browsable(false)]
        public static uint DefinedFlags
        {
            // The mask is rebuilt by reflection on every read. With the flags above it is
            // 0x04|0x10|0x20|0x40|0x80|0x100|0x200|0x400|0x800 = 0xFF4.
            get
            {
                uint flags = 0;
                var values = Enum.GetValues(typeof(CompatibilityFlags));
                foreach (var item in values)
                {
                    flags |= (uint)item;
                }

                return flags;
            }
        }

        /// <summary>
        /// シリアライズ後に変更されたプロパティの名前リストを取得する。
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            // This returns the live list rather than a copy, so callers that clear it also reset
            // Overrided.
            get { return this.changedProperty; }
        }

        /// <summary>
        /// 変更されたプロパティ名を登録するかどうかを取得または設定する。
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            // Recording starts as false on constructed instances and is switched on by
            // OnDeserialized.
            get
            {
                return this.canResist;
            }

            set
            {
                this.canResist = value;
            }
        }

        /// <summary>
        /// Settings のプロパティが変更されたかどうかを取得する。
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get
            {
                // This is true as soon as ResistName has stored at least one name, i.e. only for
                // changes made while recording was on.
                return this.changedProperty.Count != 0;
            }
        }

        /// <summary>
        /// 互換性バイナリ。
        /// </summary>
        [Browsable(false)]
        public uint Compatibility
        {
            get
            {
                return this.compatibility;
            }

            set
            {
                // The whole mask is replaced without filtering against DefinedFlags. The change is
                // recorded under the name "Compatibility", not under the individual option names.
                this.compatibility = value;
                this.RaisePropertyChanged(nameof(this.Compatibility));
            }
        }

        /// <summary>
        /// グラフィックキャッシュを使用しているかどうかを取得または設定する。true で使用しています。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.IsEnabledGraphicCache)]
        [LocalizedDisplayName("RES_IsEnabledGraphicCache")]
        [LocalizedDescription("PROP_D_IS_ENABLED_GRAPHIC_CACHE")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_COMPATIBILITY)]
        public bool IsEnabledGraphicCache
        {
            get
            {
                // A set bit means the cache is on; this property is not inverted.
                return this.HasFlag(CompatibilityFlags.IsEnabledGraphicCache);
            }

            set
            {
                this.SetFlag(CompatibilityFlags.IsEnabledGraphicCache, value);
                this.RaisePropertyChanged(nameof(this.IsEnabledGraphicCache));
            }
        }

        /// <summary>
        /// 既定の東アジア言語フォント。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.DefaultEastAsianFont)]
        [LocalizedDisplayName("RES_DefaultEastAsianFont")]
        [LocalizedDescription("PROP_D_DEFAULT_EAST_ASIAN_FONT")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1400_1)]
        public EastAsianFontOptions DefaultEastAsianFont
        {
            get
            {
                // The stored int goes through ConvertToEnum with Japanese as the fallback
                // argument, the same conversion OnDeserialized applies after loading.
                return this.defaultEastAsianFont.ConvertToEnum(EastAsianFontOptions.Japanese);
            }

            set
            {
                // The value is kept as an int so the serialized field stays an integer.
                this.defaultEastAsianFont = Convert.ToInt32(value);
                this.RaisePropertyChanged(nameof(this.DefaultEastAsianFont));
            }
        }

        /// <summary>
        /// 既定の印字用フォント。
        /// </summary>
        [TypeConverter(typeof(FontNameConverter))]
        [PropertyOrder((int)DisplayOrder.DefaultTextFont)]
        [LocalizedDisplayName("RES_DefaultTextFont")]
        [LocalizedDescription("PROP_D_DEFAULT_TEXT_FONT")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1301_1)]
        public int DefaultTextFont
        {
            get
            {
                // A 0 here means no slot has been chosen yet; InitializeTextFonts fills it from
                // the machine's FontSlotNumberInitial.
                return this.defaultTextFont;
            }

            set
            {
                // Setting 0 marks the slot as unset again, so a later InitializeTextFonts call
                // would overwrite it.
                this.defaultTextFont = value;
                this.RaisePropertyChanged(nameof(this.DefaultTextFont));
            }
        }

        /// <summary>
        /// 既定の判読用文字フォント。
        /// </summary>
        [TypeConverter(typeof(FontNameConverter))]
        [PropertyOrder((int)DisplayOrder.DefaultHumanReadableFont)]
        [LocalizedDisplayName("RES_DefaultHumanReadableFont")]
        [LocalizedDescription("PROP_D_DEFAULT_HUMAN_READABLE_FONT")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1301_1)]
        public int DefaultHumanReadableFont
        {
            get
            {
                // A 0 here means no slot has been chosen yet; InitializeTextFonts fills it from
                // BarcodeFontSlotNumberInitial.
                return this.defaultHumanReadableFont;
            }

            set
            {
                this.defaultHumanReadableFont = value;
                this.RaisePropertyChanged(nameof(this.DefaultHumanReadableFont));
            }
        }

        /// <summary>
        /// \ オプション。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ASCIICode5COption)]
        [LocalizedDisplayName("RES_ASCIICode5COptionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LATIN1)]
        public ASCIICode5C ASCIICode5COption
        {
            get
            {
                // With the UseReverseSolidus bit (0x10) clear, code 0x5C reads as YenSign; with it
                // set, ReverseSolidus.
                if (!this.HasFlag(CompatibilityFlags.UseReverseSolidus))
                {
                    return ASCIICode5C.YenSign;
                }

                return ASCIICode5C.ReverseSolidus;
            }

            set
            {
                // Any value other than ReverseSolidus clears the bit, so it reads back as YenSign.
                this.SetFlag(CompatibilityFlags.UseReverseSolidus, value == ASCIICode5C.ReverseSolidus);
                this.RaisePropertyChanged(nameof(this.ASCIICode5COption));
            }
        }

        /// <summary>
        /// バッククォート` オプション。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ASCIICode60Option)]
        [LocalizedDisplayName("RES_ASCIICode60OptionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LATIN1)]
        public ASCIICode60 ASCIICode60Option
        {
            get
            {
                // With the UseGraveAccent bit (0x20) clear, the option reads as
                // LeftSingleQuatationMark.
                if (!this.HasFlag(CompatibilityFlags.UseGraveAccent))
                {
                    return ASCIICode60.LeftSingleQuatationMark;
                }

                return ASCIICode60.GraveAccent;
            }

            set
            {
                // Any value other than GraveAccent clears the bit.
                this.SetFlag(CompatibilityFlags.UseGraveAccent, value == ASCIICode60.GraveAccent);
                this.RaisePropertyChanged(nameof(this.ASCIICode60Option));
            }
        }

        /// <summary>
        /// ~ オプション。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ASCIICode7EOption)]
        [LocalizedDisplayName("RES_ASCIICode7EOptionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LATIN1)]
        public ASCIICode7E ASCIICode7EOption
        {
            get
            {
                // With the UseTilde bit (0x40) clear, the option reads as Overline.
                if (!this.HasFlag(CompatibilityFlags.UseTilde))
                {
                    return ASCIICode7E.Overline;
                }

                return ASCIICode7E.Tilde;
            }

            set
            {
                // Any value other than Tilde clears the bit, so it reads back as Overline.
                this.SetFlag(CompatibilityFlags.UseTilde, value == ASCIICode7E.Tilde);
                this.RaisePropertyChanged(nameof(this.ASCIICode7EOption));
            }
        }

        /// <summary>
        /// 電源瞬断検出レベル。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PowerDropDetectionLevel)]
        [ShiftableRange("PowerDropDetectionLevelMin", "PowerDropDetectionLevelMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1, 0)]
        [LocalizedDisplayName("RES_PowerDropDetectionLevelName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_POWERMONITOR)]
        public int PowerDropDetectionLevel
        {
            get
            {
                // The constants default applies to constructed instances, and OnDeserializing sets
                // it for a file lacking this field.
                return this.powerDropDetectLevel;
            }

            set
            {
                // No range check is made here; the value is stored as given.
                this.powerDropDetectLevel = value;
                this.RaisePropertyChanged(nameof(this.PowerDropDetectionLevel));
            }
        }

        /// <summary>
        /// プリスキャン最適化レベル。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PrescanOptimizationLevel)]
        [LocalizedDisplayName("RES_PrescanOptimizationLevelName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PRESCAN_OPTIMIZATION)]
        public PrescanOptimization PrescanOptimizationLevel
        {
            get
            {
                // The int is cast without validation. OnDeserializing does not reset this field,
                // so a file lacking it leaves 0, which is then cast.
                return (PrescanOptimization)this._prescanOptimizationLevel;
            }

            set
            {
                this._prescanOptimizationLevel = (int)value;
                this.RaisePropertyChanged(nameof(this.PrescanOptimizationLevel));
            }
        }

        /// <summary>
        /// 英字間を調整して印字する。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.AdjustCharacterWidth)]
        [LocalizedDisplayName("RES_AdjustCharacterWidth")]
        [LocalizedDescription("PROP_D_ADJUST_CHARACTER_WIDTH")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_JUSTIFIED_TEXT_OPTION)]
        public bool AdjustCharacterWidth
        {
            get
            {
                // The getter inverts the bit: with the field initializer's mask of 0x874 the 0x80
                // bit is clear, so new instances read true.
                return !this.HasFlag(CompatibilityFlags.AdjustCharacterWidth);
            }

            set
            {
                // Passing true clears the bit and passing false sets it, keeping the stored sense
                // opposite to the property.
                this.SetFlag(CompatibilityFlags.AdjustCharacterWidth, !value);
                this.RaisePropertyChanged(nameof(this.AdjustCharacterWidth));
            }
        }

        /// <summary>
        /// ロゴマーク未指定時の警告メッセージを表示する。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.UnspecifiedLogoFileWarning)]
        [LocalizedDisplayName("RES_UnspecifiedLogoFileWarning")]
        [LocalizedDescription("PROP_D_UNSPECIFIED_LOGO_FILE_WARNING")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_LOGO_UNSPECIFIED)]
        public bool UnspecifiedLogoFileWarning
        {
            get
            {
                // The property is inverted, so a clear 0x100 bit means the warning is shown.
                return !this.HasFlag(CompatibilityFlags.UnspecifiedLogoFileWarning);
            }

            set
            {
                this.SetFlag(CompatibilityFlags.UnspecifiedLogoFileWarning, !value);
                this.RaisePropertyChanged(nameof(this.UnspecifiedLogoFileWarning));
            }
        }

        /// <summary>
        /// DXFハッチングパスのチェック機能を有効にするかどうかを取得または設定する。
        /// </summary>
        [PropertyOrder(13)]
        [LocalizedDisplayName("RES_IsEnableDXFPathCheckName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_DXF_HATCH_PATH_CHECK)]
        public bool IsEnableDXFPathCheck
        {
            get
            {
                // The property is inverted, so a clear 0x200 bit means the DXF hatch path check is
                // enabled.
                return !this.HasFlag(CompatibilityFlags.DisableDXFPathCheck);
            }

            set
            {
                this.SetFlag(CompatibilityFlags.DisableDXFPathCheck, !value);
                this.RaisePropertyChanged(nameof(this.IsEnableDXFPathCheck));
            }
        }

        /// <summary>
        /// マーキングデータがない時の警告メッセージを有効にする。
        /// </summary>
        [PropertyOrder(14)]
        [LocalizedDisplayName("RES_IsEnableWarningNoMarkingData")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_ENABLE_WARNING_NO_MARKING_DATA)]
        public bool IsEnableWarningNoMarkingData
        {
            get
            {
                // The property is inverted, so a clear 0x400 bit means the warning is enabled.
                return !this.HasFlag(CompatibilityFlags.EnableWarningNoMarkingData);
            }

            set
            {
                this.SetFlag(CompatibilityFlags.EnableWarningNoMarkingData, !value);
                this.RaisePropertyChanged(nameof(this.IsEnableWarningNoMarkingData));
            }
        }

        /// <summary>
        /// 外部トリガの検出を「トリガ間距離でチェックする」場合に、トリガ間距離に基づく外部トリガの検出を行わない。
        /// </summary>
        [PropertyOrder(15)]
        [LocalizedDisplayName("RES_IsDisableTriggerDistance")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_DISABLE_TRIGGER_DISTANCE)]
        public bool IsDisableTriggerDistance
        {
            get
            {
                // A set 0x800 bit means trigger-distance detection is disabled.
                return this.HasFlag(CompatibilityFlags.DisableTriggerDistance);
            }

            set
            {
                this.SetFlag(CompatibilityFlags.DisableTriggerDistance, value);
                this.RaisePropertyChanged(nameof(this.IsDisableTriggerDistance));
            }
        }

        /// <summary>
        /// 使用可能なフラグの値の合計を取得する。
        /// </summary>
        /// <param name="targetVersion">比較するコンポーネントのバージョン</param>
        /// <returns>使用可能なフラグの値の合計</returns>
        public static uint GetSupportedFlags(ComponentVersion targetVersion)
        {
            // The result starts empty and gains one bit per flag that passes IsSupportedVersion.
            // For target 2.0.33, the flags without an attribute (0x04, 0x400, 0x800), the 2.0.0
            // flags (0x10, 0x20, 0x40) and 0x100 pass if 2.0.33 is not reported as Old against
            // itself, giving 0xD74. The 2.1.0 flags 0x80 and 0x200 are dropped.
            uint flags = 0;
            var values = Enum.GetValues(typeof(CompatibilityFlags));
            foreach (var item in values)
            {
                if (IsSupportedVersion((CompatibilityFlags)item, targetVersion))
                {
                    flags |= (uint)item;
                }
            }

            return flags;
        }

        /// <summary>
        /// プロパティが変更されたときに発生するイベントに登録されているハンドラーを呼び出す。
        /// </summary>
        /// <param name="sender">プロパティが変更されたら送信オブジェクト。</param>
        /// <param name="e">プロパティイベント。</param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is stored before the base class raises the event, so handlers already see
            // it in ChangedProperty.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// 指定された名称を変更されたプロパティの名前リストに登録する。
        /// </summary>
        /// <param name="name">プロパティ名。</param>
        private void ResistName(string name)
        {
            // Names are added only while recording is on, and a name already in the list is not
            // added again, so repeated changes to one property leave a single entry.
            if (this.canResist && (this.changedProperty.Contains(name) == false))
            {
                this.changedProperty.Add(name);
            }
        }

        /// <summary>
        /// 指定されたフラグがターゲットバージョンで使用可能かどうかを判定する
        /// </summary>
        /// <param name="flag">対象のフラグ</param>
        /// <param name="targetVersion">比較するコンポーネントのバージョン</param>
        /// <returns>使用可能かどうか</returns>
        private static bool IsSupportedVersion(CompatibilityFlags flag, ComponentVersion targetVersion)
        {
            // A flag without the attribute skips the version test and counts as supported.
            var attr = CustomAttributeHelper.GetAttributeFrom<VersionFunctionLimitAttribute>(flag);
            if (attr != null)
            {
                var lowLimit = ComponentVersion.Parse(attr.EnableVersion);
                // Only a target version the comparer reports as Old is rejected; any other result
                // counts as supported.
                return ComponentVersionComparer.Compare(targetVersion, lowLimit) != VersionCompareResult.Old;
            }

            return true;
        }

        /// <summary>
        /// 指定されたフラグの有無を取得する。
        /// </summary>
        /// <param name="flag">フラグ。</param>
        /// <returns>true でフラグがあることを示す。</returns>
        private bool HasFlag(CompatibilityFlags flag)
        {
            // Enum.HasFlag is true only when every bit of the given flag is set. Each
            // CompatibilityFlags value is a single bit.
            return ((CompatibilityFlags)this.compatibility).HasFlag(flag);
        }

        /// <summary>
        /// 指定された状態をフラグに設定する。
        /// </summary>
        /// <param name="flag">フラグ。</param>
        /// <param name="value">状態。</param>
        private void SetFlag(CompatibilityFlags flag, bool value)
        {
            // Example: mask 0x874 with UseTilde (0x40) set to false gives 0x874 & ~0x40 = 0x834.
            // Setting it to true again ORs 0x40 back in.
            this.compatibility = value ? this.compatibility | (uint)flag : this.compatibility & ~(uint)flag;
        }

        #region シリアライズ・デシリアライズ

        /// <summary>
        /// シリアル化解除の前に行う処理。
        /// </summary>
        /// <param name="context">文脈。</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Formatter deserialization does not run field initializers, so these defaults are set
            // here before the stream's values are read. Fields missing from older data keep them.
            this.defaultEastAsianFont = Convert.ToInt32(EastAsianFontOptions.Japanese);
            this.defaultTextFont = InvalidFontSlotNo;
            this.defaultHumanReadableFont = InvalidFontSlotNo;
            this.powerDropDetectLevel = LmData.Properties.Constants.Default.DefaultPowerDropDetectLevel;
            // For external data the machine parameters are not applied now. This instance is
            // queued and later receives IDelayInitializeItem.Initialize.
            if (DeserializationContextHelper.ConvertToUsage(context) == DeserializationUsage.ExternalData)
            {
                DeserializationContextHelper.AddDelayInitializeItem(context, this);
            }
        }

        /// <summary>
        /// シリアル化解除で行う処理。
        /// </summary>
        /// <param name="context">文脈。</param>
        /// <remarks>
        /// 互換性確認を正しく行えるようにするため defaultEastAsianFont の範囲確認を行う。
        /// </remarks>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // 保存用リスト作成
            this.changedProperty = new List<string>();
            // Recording is turned on only after the stream has been read, so loading itself
            // records no names. changedProperty is rebuilt here because it is not serialized.
            this.canResist = true;
            // Passing the loaded value through ConvertToEnum and back stores the value the
            // DefaultEastAsianFont getter would return.
            this.defaultEastAsianFont = Convert.ToInt32(this.defaultEastAsianFont.ConvertToEnum(EastAsianFontOptions.Japanese));
        }

        /// <inheritdoc/>
        void IDelayInitializeItem.Initialize(MachineParameters machineParameters)
        {
            // This is the delayed step queued by OnDeserializing for external data, and it applies
            // the same slot filling as the constructor.
            this.InitializeTextFonts(machineParameters);
        }

        /// <summary>
        /// 機種パラメータから既定のフォント情報を初期化する。
        /// </summary>
        /// <param name="machineParameters">機種パラメータ</param>
        internal void InitializeTextFonts(MachineParameters machineParameters)
        {
            // Only slots still at 0 are filled, so a slot loaded from the file or set by the user
            // keeps its value.
            if (this.defaultTextFont == InvalidFontSlotNo)
            {
                this.defaultTextFont = machineParameters.FontSlotNumberInitial;
            }

            if (this.defaultHumanReadableFont == InvalidFontSlotNo)
            {
                this.defaultHumanReadableFont = machineParameters.BarcodeFontSlotNumberInitial;
            }
        }

        /// <summary>
        /// シリアル化で行う処理。
        /// </summary>
        /// <param name="context">文脈。</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // Only external-data writes are affected; other serialization uses leave the owner
            // link untouched.
            if (SerializationContextHelper.ConvertToUsage(context) == SerializationUsage.ExternalData)
            {
                // 外部データ用 の場合、オーナーをdisconnectさせる
                if (this.InnerSettings != null)
                {
                    // The owner link is cleared while the object graph is written; OnSerialized
                    // sets it again afterwards.
                    this.InnerSettings.Owner = null;
                }
            }
        }

        /// <summary>
        /// Gives the inner settings their owner back once an external-data write is done.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // OnSerialized sets the owner to this instance, whatever it was before OnSerializing
            // cleared it.
            if (SerializationContextHelper.ConvertToUsage(context) == SerializationUsage.ExternalData && this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
        }

        #endregion
    }
}
