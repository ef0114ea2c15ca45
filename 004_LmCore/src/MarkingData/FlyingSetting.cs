/*
 * Works out which flying parameters an individual marking item actually uses, by laying per-item
 * FlyingSetting values over the document-wide CommonFlyingSetting. FlyingSetting carries the same
 * fields as the common setting, plus a flag set that names the fields it overrides. Each static
 * resolver in OverridingFlyingSetting tests one flag. It returns the individual value when that
 * flag is set, and otherwise the common value. GetMyValidFunction feeds mode and trigger through
 * these resolvers, so the combination checks follow the effective values rather than the item's
 * own raw fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// フライングのパラメータ
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(FlyingSettingConverter))]
    [LocalizedDisplayName("IntervalFlyingSetName")]
    public class FlyingSetting : FlyingSettingBase
    {
        #region Private Fields
        /// <summary>
        /// The flags a new item starts with. Marking interval, line speed, marking start position,
        /// work reference position and quality adjustment come from the item itself. Mode,
        /// direction, delay distance, trigger and encoder signal fall through to the common setting
        /// until their flags are added.
        /// </summary>
        private static readonly FlyingOverrideFlagOptions DefaultOverrideFlags =
            FlyingOverrideFlagOptions.MarkingInterval |
            FlyingOverrideFlagOptions.LineSpeed |
            FlyingOverrideFlagOptions.MarkingStartPosition |
            FlyingOverrideFlagOptions.WorkReferencePosition |
            FlyingOverrideFlagOptions.QualityAdjustment;

        #endregion

        private FlyingOverrideFlagOptions overrideFlags = DefaultOverrideFlags;

        public FlyingSetting(MarkingDataBase scope)
            : base(scope, SettingType.FlyingSetting)
        {
        }

        #region Public Properties
        /// <summary>
        /// The getter returns the stored flags, so the resolvers in OverridingFlyingSetting see
        /// that set.
        /// </summary>
        [Browsable(false)]
        public FlyingOverrideFlagOptions OverrideFlags { get { return this.overrideFlags; } set { this.overrideFlags = value; } }
        #endregion

        #region Override Methods
        /// <summary>
        /// 組み合わせチェックの対象となるチェック機能の取得(親のインデックス加工データが,フライング加工に関する設定である場合を想定)
        /// </summary>
        /// <returns></returns>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
        {
            // Returns an empty list when the mode stays STILL. That includes the case where no
            // RootFile parent or common setting is found, because mode and trigger then keep these
            // initial values.
            List<MarkingDataBase.CombCheckFunctions> result = new List<MarkingDataBase.CombCheckFunctions>();
            FlyingModeOptions mode = FlyingModeOptions.STILL;
            FlyingTriggerOptions trigger = FlyingTriggerOptions.TRIGGER;
            CommonFlyingSetting common = this.GetParent<RootFile>()?.FlyingSetting;
            if (common != null)
            {
                // Resolving through the override rules means an item whose flags lack Mode and
                // Trigger follows the common setting. For example, a common Mode of FLYING and
                // Trigger of QUEUING, with default flags, yields FLYING_SETTING and then
                // FLYING_MULTI_TRIGGER.
                mode = OverridingFlyingSetting.GetMode(common, this);
                trigger = OverridingFlyingSetting.GetTrigger(common, this);
            }

            // マーキング開始トリガの種類によっては,組み合わせチェックの対象機能が追加される
            if (mode == FlyingModeOptions.FLYING)
            {
                result.Add(MarkingDataBase.CombCheckFunctions.FLYING_SETTING);

                // Only EQUAL_INTERVAL and QUEUING add a trigger-specific check; any other trigger
                // value, such as TRIGGER, leaves the list with just FLYING_SETTING.
                switch (trigger)
                {
                    case FlyingTriggerOptions.EQUAL_INTERVAL:
                        result.Add(MarkingDataBase.CombCheckFunctions.FLYING_EQUAL_INTERVAL);
                        break;
                    case FlyingTriggerOptions.QUEUING:
                        result.Add(MarkingDataBase.CombCheckFunctions.FLYING_MULTI_TRIGGER);
                        break;
                }
            }
            return result;
        }
        #endregion
    }

    ///<summary>
    /// フライング設定クラスより上層の継承関係を作らず,静的メソッドでコモン設定と個別設定間でのフライングパラメータの上書きルールを実現するクラス
    /// 将来的に設定が増加する場合は,本クラスを廃止してフライング設定クラスをIndersectingSettingから継承させること
    ///</summary>
    public static class OverridingFlyingSetting
    {
        /// <summary>
        /// Every resolver below follows one pattern: common must be given, individual may be null,
        /// and the individual value wins only when its OverrideFlags contain that field's flag.
        /// Otherwise the common value is returned.
        /// </summary>
        public static FlyingModeOptions GetMode(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            // With the default flags Mode is not set, so this returns common.Mode even when
            // individual.Mode differs.
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Mode)) return individual.Mode;
            return common.Mode;
        }

        public static FlyingDirectionOptions GetDirection(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Direction)) return individual.Direction;
            return common.Direction;
        }

        public static int GetDelayDistance(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.DelayDistance)) return individual.DelayDistance;
            return common.DelayDistance;
        }

        public static FlyingTriggerOptions GetTrigger(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Trigger)) return individual.Trigger;
            return common.Trigger;
        }

        public static int GetMarkingInterval(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.MarkingInterval)) return individual.MarkingInterval;
            return common.MarkingInterval;
        }

        public static EncoderSignalOptions GetEncoderSignal(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.EncoderSignal)) return individual.EncoderSignal;
            return common.EncoderSignal;
        }

        public static int GetLineSpeed(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            // LineSpeed is among the default flags, so a newly created item returns its own
            // LineSpeed here unless that flag has been cleared.
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.LineSpeed)) return individual.LineSpeed;
            return common.LineSpeed;
        }

        public static int GetWorkReferencePosition(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.WorkReferencePosition)) return individual.WorkReferencePosition;
            return common.WorkReferencePosition;
        }

        public static int GetMarkingStartPosition(CommonFlyingSetting common, FlyingSetting individual = null)
        {
            LmCore.Utility.ThrowIf.Null(common, nameof(common));
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.MarkingStartPosition)) return individual.MarkingStartPosition;
            return common.MarkingStartPosition;
        }
    }
}
