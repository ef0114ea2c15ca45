/*
 * Turns a host status into read-only values for a property grid. Every getter reads the HostStatus
 * passed to the constructor and falls back to STILL, -1, null or NoMeasure when that status or the
 * sub-object it needs is null. The last-marking values also require IsKadoStatus or remote
 * control. Attributes on each property set its category, order, display name and converter.
 * MonitoringInfoConverter changes how Displacement is shown according to the auto-focus type of
 * the current marking file.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// モニタリング情報
    /// </summary>
    [TypeConverter(typeof(MonitoringInfoConverter))]
    public class MonitoringInfo
    {
        #region Field

        /// <summary>
        /// A null status is allowed: every getter checks it before use, so a null status yields
        /// only the fallback values.
        /// </summary>
        private readonly HostStatus status;

        private readonly int _markingEnergyThresholdMax;
        private readonly int _markingEnergyThresholdMin;
        private readonly MarkingEnergyThresholdEnableType _markingEmergyThresholdEnabe;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hostStatus">
        /// <para>現在のホスト状態オブジェクト</para>
        /// <para>null の場合は表示できない状態と判断する</para>
        /// </param>
        public MonitoringInfo(HostStatus hostStatus, LaserBaseSetting laserSetting)
        {
            status = hostStatus;
            // A null laserSetting makes both thresholds fall back to the MarkingEnergyMax and
            // MarkingEnergyMin constants. Those static readonly fields are initialized before any
            // instance constructor runs, so they already hold their values here.
            _markingEnergyThresholdMax = laserSetting?.MarkingEnergyThresholdMax ?? MarkingEnergyMax;
            _markingEnergyThresholdMin = laserSetting?.MarkingEnergyThresholdMin ?? MarkingEnergyMin;
            // Without a laser setting the threshold check is stored as Disabled.
            _markingEmergyThresholdEnabe = laserSetting?.MarkingEnergyThresholdEnable ?? MarkingEnergyThresholdEnableType.Disabled;
        }

        #endregion

        #region Property

        /// <summary>
        /// モード
        /// </summary>
        /// <value>
        /// スタティック／フライング
        /// </value>
        [ReadOnly(true)]
        [LocalizedCategoryName("MonitoringInfoName")]
        [PropertyOrder((int)DisplayOrder.Mode)]
        [LocalizedDisplayName("FlyingModeName")]
        [LocalizedDescription("")]
        [TypeConverter(typeof(ReadOnlyEnumTextConverter))]
        public FlyingModeOptions Mode
        {
            get
            {
                // Falls back to STILL when the status or its FlyingSettingChangeNotice is null, so
                // the grid always has a defined mode.
                return status?.FlyingSettingChangeNotice?.Mode ?? FlyingModeOptions.STILL;
            }
        }

        /// <summary>
        /// 現在のライン速度
        /// </summary>
        /// <value>
        /// <para>モードがフライングの場合、受信したライン速度を表示する</para>
        /// <para>モードがスタティックの場合、"-" を表示する</para>
        /// </value>
        [ReadOnly(true)]
        [LocalizedCategoryName("MonitoringInfoName")]
        [PropertyOrder((int)DisplayOrder.LineSpeed)]
        [LocalizedDisplayName("LineSpeedName")]
        [LocalizedDescription("")]
        [FixedPoint(3)]
        [TypeConverter(typeof(LineSpeedMonitoringConverter))]
        public int LineSpeed
        {
            get
            {
                // The lifted nullable comparison with FLYING is false when the status or the
                // notice is null, so those cases drop to the -1 below without a separate null
                // check.
                if (status?.FlyingSettingChangeNotice?.Mode == FlyingModeOptions.FLYING)
                {
                    // status is known to be non-null here because the comparison above succeeded.
                    // -1 is also returned when no AutoEncoderStatus is present.
                    return status.AutoEncoderStatus?.LineSpeed ?? -1;
                }

                return -1;
            }
        }

        /// <summary>
        /// マーキングエネルギー熱量
        /// </summary>
        /// <value>
        /// 最後のマーキングのエネルギー量[μJ]
        /// </value>
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [LocalizedCategoryName("LastMarkingName")]
        [PropertyOrder((int)DisplayOrder.MarkingEnergy)]
        [LocalizedDisplayName("MarkingEnergyName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.NoSupported_MarkEnerge)]
        public int? MarkingEnergy
        {
            get
            {
                // The last-marking values are reported only while the host is in Kado status or
                // under remote control; otherwise null is returned.
                if (status != null &&
                (status.IsKadoStatus || status.RemoteStatus == RemoteStatus.RemoteControl))
                {
                    // A judgement of NoMeasure or NG hides the energy value even when the status
                    // holds a number.
                    if (IsShowEnergy(status.EnergyJudgement) == false)
                    {
                        return null;
                    }
                    return status.MarkingEnergy;
                }

                return null;
            }
        }

        [ReadOnly(true)]
        [LocalizedCategoryName("LastMarkingName")]
        [PropertyOrder((int)DisplayOrder.JudgmentMarkingEnergy)]
        [LocalizedDisplayName("RES_JudgmentMarkingEnergy")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.NoSupported_MarkEnerge)]
        [TypeConverter(typeof(ReadOnlyEnumTextConverter))]
        public MarkingEnergyJudgmentType JudgmentMarkingEnergy
        {
            get
            {
                // Uses the same gate as MarkingEnergy; outside it the judgement is reported as
                // NoMeasure.
                if (status != null &&
                (status.IsKadoStatus || status.RemoteStatus == RemoteStatus.RemoteControl))
                {
                    return status.EnergyJudgement;
                }

                return MarkingEnergyJudgmentType.NoMeasure;
            }
        }

        /// <summary>
        /// オートフォーカスによる補正量 [pm]
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("LastMarkingName")]
        [PropertyOrder((int)DisplayOrder.Displacement)]
        [LocalizedDisplayName("RES_DisplacementName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(typeof(MonitoringInfo), nameof(CheckAutoFocusLimitation))]
        public int? Displacement
        {
            get
            {
                // Adds a third condition to the usual gate: a value is given only while auto focus
                // is in use.
                if (status != null &&
                (status.IsKadoStatus || status.RemoteStatus == RemoteStatus.RemoteControl) &&
                status.IsUsingAutoFocus)
                {
                    return status.Displacement;
                }

                return null;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// The ordinals 0 to 4 feed PropertyOrder on the properties, so reordering or inserting
        /// members changes the grid order.
        /// </summary>
        private enum DisplayOrder
        {
            Mode,
            LineSpeed,
            MarkingEnergy,
            JudgmentMarkingEnergy,
            Displacement
        }

        /// <summary>
        /// 制限チェック（オートフォーカス関連機能制限チェック）
        /// </summary>
        /// <returns>
        /// <para>true : 未サポート</para>
        /// <para>false : 許可</para>
        /// </returns>
        private static bool CheckAutoFocusLimitation(IFunctionLimitChecker funcLimChecker)
        {
            // This method is named in the TargetFunctionLimits attribute on Displacement. It
            // returns true when auto focus itself is unsupported, or when both area monitoring and
            // area affine are unsupported. For example, auto focus supported, area monitoring
            // unsupported and area affine supported gives false.
            var isAutoFocusNotSupported = funcLimChecker.IsNotSupported(FunctionLimitKeys.NoSupported_AutoFocus);
            var isAreaMonitoringNotSupported = funcLimChecker.IsNotSupported(FunctionLimitKeys.NoSupported_AreaMonitoringFunc);
            var isAreaAffineNotSupported = funcLimChecker.IsNotSupported(FunctionLimitKeys.NoSupported_AreaAffineFunc);

            return isAutoFocusNotSupported ||
                   (isAreaMonitoringNotSupported && isAreaAffineNotSupported);
        }

        /// <summary>
        /// Read from the application constants when the type is first used, and used only as
        /// constructor fallbacks.
        /// </summary>
        static readonly int MarkingEnergyMax = LmData.Properties.Constants.Default.MarkingEnergyMax;
        static readonly int MarkingEnergyMin = LmData.Properties.Constants.Default.MarkingEnergyMin;

        private static bool IsShowEnergy(MarkingEnergyJudgmentType judge)
        {
            // Only NoMeasure and NG hide the energy. WithinRange, NoJudgement and any value not
            // listed fall through to true.
            switch (judge)
            {
                case MarkingEnergyJudgmentType.NoMeasure:
                case MarkingEnergyJudgmentType.NG:
                    return false;
                case MarkingEnergyJudgmentType.WithinRange:
                case MarkingEnergyJudgmentType.NoJudgement:
                default:
                    return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// モニタリング情報タイプコンバーター
    /// </summary>
    public class MonitoringInfoConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            // A value of any other type gets null instead of a descriptor.
            if (!(value is MonitoringInfo target))
            {
                return null;
            }

            // Only Displacement is conditional; every other property gets the default descriptor.
            if (item.Name == nameof(MonitoringInfo.Displacement))
            {
                // GetCurrentFile or its General may be null. The null-conditional chain then makes
                // the comparison below false, and the default descriptor is used.
                var generalSetting = CommonFeatures.MarkingDataManager.GetCurrentFile()?.General;
                if (generalSetting?.GetAutoFocus() == AutoFocusType.PowerRatio)
                {
                    // With the PowerRatio auto-focus type, the descriptor is built with false as
                    // its second argument, the position where PowerCorrectionInputConverter passes
                    // its enabled flag.
                    return new DynamicDisplayDescriptor(item, false);
                }
            }

            return new DynamicDisplayDescriptor(item);
        }
    }
}
