/*
 * Holds the rank function settings: a parallel input mode and a set of RankNumberSetting children
 * that is rebuilt whenever the mode changes. FOUR_BITS produces conditions up to RankIDType.SECOND
 * with the 4-bit text length, and any other mode produces conditions up to FOURTH with the 8-bit
 * length. The conditions live in the base Settings children and are read back by type, both as a
 * list and as four fixed display slots.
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
    /// <summary>
    /// ランク機能の設定値クラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(RankSettingConverter))]
    [LocalizedDisplayName("FuncRankSetName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_RANK)]
    [CompatibilitySupport]
    public class FunctionRankSetting : FunctionSettingBase
    {
        //プロパティの表示順
        private enum DisplayOrder
        {
            ParallelInput,
            RankCondition1,
            RankCondition2,
            RankCondition3,
            RankCondition4,
        }

        private ParallelInputType parallelInput;

        /// <summary>
        /// Rank 機能設定クラスを初期化します。
        /// </summary>
        /// <param name="scope">親オブジェクト</param>
        public FunctionRankSetting(MarkingDataBase scope)
            : base(scope, SettingType.FunctionRankSetting)
        {
            // ID is set before the conditions are built. MakeRankConditions then runs with the
            // default parallelInput, because the field has not been assigned yet.
            ID = 0;
            // The assignment goes through the base setter, but the getter override below always
            // reports an empty string.
            this.Name = "ランク";
            this.SysNamePrefix = "INP";
            MakeRankConditions();
        }

        /// <summary>
        /// パラメータ名の取得と設定
        /// </summary>
        /// <remarks>統一パラメータリストにて使用するため、空文字としておく</remarks>
        public override string Name
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Rank IDの設定
        /// </summary>
        [Browsable(false)]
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

        /// <summary>
        /// 並列入力モード
        /// </summary>
        [NeedsConfirmation("E2207", "PrallelInName", "RankMarkCharName")]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.ParallelInput)]
        [LocalizedDisplayName("PrallelInName")]
        [LocalizedDescription("")]
        public ParallelInputType ParallelInput
        {
            get { return this.parallelInput; }
            set
            {
                // The field must be updated before rebuilding, because RankTextCount and the last
                // ID both read ParallelInput. The rebuild creates new condition objects, so
                // earlier condition edits are discarded.
                this.parallelInput = value;
                MakeRankConditions();
                RaisePropertyChanged(nameof(ParallelInput));
            }
        }

        /// <summary>
        /// ランク条件１
        /// </summary>
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.RankCondition1)]
        [LocalizedDisplayName("RankCondition1Name")]
        [LocalizedDescription("")]
        public RankNumberSetting RankCondition1
        {
            // Returns null when the current mode produced fewer conditions than this slot needs,
            // so callers and the property grid must allow an empty slot.
            get { return RankConditionSettings.ElementAtOrDefault(0); }
        }

        /// <summary>
        /// ランク条件２
        /// </summary>
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.RankCondition2)]
        [LocalizedDisplayName("RankCondition2Name")]
        [LocalizedDescription("")]
        public RankNumberSetting RankCondition2
        {
            get { return RankConditionSettings.ElementAtOrDefault(1); }
        }

        /// <summary>
        /// ランク条件３
        /// </summary>
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.RankCondition3)]
        [LocalizedDisplayName("RankCondition3Name")]
        [LocalizedDescription("")]
        public RankNumberSetting RankCondition3
        {
            get { return RankConditionSettings.ElementAtOrDefault(2); }
        }

        /// <summary>
        /// ランク条件４
        /// </summary>
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.RankCondition4)]
        [LocalizedDisplayName("RankCondition4Name")]
        [LocalizedDescription("")]
        public RankNumberSetting RankCondition4
        {
            get { return RankConditionSettings.ElementAtOrDefault(3); }
        }

        /// <summary>
        /// ランク条件リスト
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<RankNumberSetting> RankConditionSettings
        {
            get
            {
                // Builds a new snapshot on every call; later Add or Remove calls do not change a
                // list already returned.
                List<RankNumberSetting> list = Settings.OfType<RankNumberSetting>().ToList();
                return list.AsReadOnly();
            }
            private set
            {
                // The private setter cannot replace the collection; conditions change only through
                // MakeRankConditions.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// ランク文字数
        /// </summary>
        [Browsable(false)]
        public int RankTextCount
        {
            get
            {
                // Read when each condition is created, so every condition gets the length for the
                // mode in force at that moment.
                return ParallelInput == ParallelInputType.FOUR_BITS
                    ? Constants.Default.RankText4bitCountMax
                    : Constants.Default.RankText8bitCountMax;
            }
        }

        /// <summary>
        /// 必要な関数を取得
        /// </summary>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions()
        {
            return GetMyValidFunction();
        }

        /// <summary>
        /// 子オブジェクト用の制限対象関数を取得
        /// </summary>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetChildValidFunctions()
        {
            return GetMyValidFunction();
        }

        /// <summary>
        /// 自オブジェクト用の制限対象関数を取得
        /// </summary>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
        {
            IList<MarkingDataBase.CombCheckFunctions> ret = new List<MarkingDataBase.CombCheckFunctions>();

            // RANK is required as soon as at least one condition exists, which after construction
            // is always the case.
            if (RankConditionSettings.Count > 0)
            {
                ret.Add(MarkingDataBase.CombCheckFunctions.RANK);
            }

            return ret;
        }

        private void MakeRankConditions()
        {
            // Removing children while looping is allowed here because the loop walks the snapshot
            // list, not the live children.
            foreach (RankNumberSetting setting in RankConditionSettings)
            {
                Remove(setting);
            }

            // Enum.GetValues returns ids in ascending value order, and the loop adds each one up
            // to and including lastId, then stops.
            RankIDType lastId = (ParallelInput == ParallelInputType.FOUR_BITS) ? RankIDType.SECOND : RankIDType.FOURTH;

            foreach (RankIDType id in Enum.GetValues(typeof(RankIDType)))
            {
                Add(new RankNumberSetting(this, RankTextCount, id));
                if (lastId == id)
                {
                    break;
                }
            }
        }
    }
}
