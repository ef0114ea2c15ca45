/*
 * Converts the Table section into the rank and external-offset settings of a marking file.
 * OnInitialize creates a FunctionRankSetting and an ExternalOffsetSetting for a MarkingFile owner,
 * stores them on targets and adds them to the file. OnConvert reads them back from targets, so it
 * depends on initialization having run for the same targets. One integer Mode entry drives both
 * parts: its low byte picks the parallel input width, and with it how many rank conditions are
 * read, and its second byte picks the external offset usage. Keys built with the L and O prefixes
 * fill the rank marking texts and the offset rows, and problems are logged through
 * context.Logger2.
 */
using Lmu = LmData.Properties.Constants;
using M = LmCore.MarkingData;
using Prop = LmData.Properties;
using System;
using System.Linq;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// Table セクションの変換を実装したクラスを表します。
    /// </summary>
    internal class NlmTableSectionConverter : NlmSectionConverter
    {
        #region - Constructors -

        /// <summary>
        /// 「Table」セクションの変換を実装した、
        /// <see cref="NlmTableSectionConverter"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        public NlmTableSectionConverter()
            : base()
        {
        }

        #endregion

        #region - Properties -

        /// <summary>
        /// このセクションの初期化処理の実行順序を示す整数値を取得します。
        /// </summary>
        /// <returns>
        /// 初期化処理の実行順序を表す整数値。このセクションの初期化処理を行わない場合は null。
        /// </returns>
        internal override int? InitializationPriority
        {
            get
            {
                // Both the initialization and conversion steps of this section run at order 2.
                return 2;
            }
        }

        /// <summary>
        /// このセクションの変換処理の実行順序を示す整数値を取得します。
        /// </summary>
        /// <returns>
        /// 変換処理の実行順序を表す整数値。このセクションの変換処理を行わない場合は null。
        /// </returns>
        internal override int? ConversionPriority
        {
            get
            {
                return 2;
            }
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// セクションの初期化処理を実行します。
        /// </summary>
        /// <param name="context">
        /// セクション変換に必要な情報を格納した <see cref="FileConversionContext"/> オブジェクト。
        /// </param>
        /// <param name="targets">
        /// セクションの変換先となるファイルオブジェクト。
        /// </param>
        protected override void OnInitialize(FileConversionContext context,
                                             SectionConverterTargets targets)
        {
            M::MarkingFile markingFile;
            // Only a MarkingFile owner gets these settings; for other owners, targets.Rank and
            // targets.External are not set here.
            if ((markingFile = targets.Owner as M::MarkingFile) != null)
            {
                targets.Rank = new LmCore.MarkingData.FunctionRankSetting(markingFile);
                targets.External = new LmCore.MarkingData.ExternalOffsetSetting(markingFile);
                markingFile.Add(targets.Rank);
                markingFile.Add(targets.External);
            }
        }

        /// <summary>
        /// セクションの変換を実行します。
        /// </summary>
        /// <param name="context">
        /// セクション変換に必要な情報を格納した <see cref="FileConversionContext"/> オブジェクト。
        /// </param>
        /// <param name="targets">
        /// セクションの変換先となるファイルオブジェクト。
        /// </param>
        protected override void OnConvert(FileConversionContext context,
                                          SectionConverterTargets targets)
        {
            // Rank and external offset are converted independently, so a bad Mode byte for one
            // does not stop the other.
            this.OnConvertRank(context, targets.Rank);
            this.OnConvertExternalOffset(context, targets.External);
        }

        #endregion

        #region - Private Methods -

        private void OnConvertRank(FileConversionContext context, 
                                   M::FunctionRankSetting rank)
        {
            string sectionName = "Table";
            // When Mode is absent, the default 4 selects EIGHT_BITS, while OnConvertExternalOffset
            // reads the same missing entry as 0 and sets NO_USED.
            int modeValue = context.InputData.GetInt32(sectionName, "Mode", 4); //: DEFAULT=4,8
            // Only the low byte counts here; for example, Mode 0x0104 gives 4 here and 1 in the
            // external-offset byte.
            switch (modeValue & 0xFF)
            {
                case 4:
                    // Value 4 maps to EIGHT_BITS and value 8 maps to FOUR_BITS.
                    rank.ParallelInput = M::ParallelInputType.EIGHT_BITS;
                    break;
                case 8:
                    rank.ParallelInput = M::ParallelInputType.FOUR_BITS;
                    break;
                // An unknown width is logged with the raw Mode and the unchanged ParallelInput,
                // and no rank texts are read.
                default:
                    string[] propName = { Properties.Resources.NLM_Rank, Properties.Resources.NLM_ParallelInput };
                    string[] children = { Utility.PropertyNameHelper.ToDisplayName(rank.GetType()) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, propName, children, modeValue, rank.ParallelInput));
                    return;
            }

            // EIGHT_BITS reads rank conditions FIRST through SECOND; any other width reads FIRST
            // through FOURTH.
            M::RankIDType maxId = (rank.ParallelInput == M::ParallelInputType.EIGHT_BITS)
                ? M::RankIDType.SECOND
                : M::RankIDType.FOURTH;
            for (M::RankIDType rankId = M::RankIDType.FIRST; rankId <= maxId; rankId++)
            {
                int rankIdAsInt32 = (int)rankId;
                M::RankNumberSetting rankSeting = rank.RankConditionSettings[rankIdAsInt32];

                string keyPropName = Properties.Resources.NLM_Rank;
                string keyIndexName = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_RankNo, rankIdAsInt32);
                string idPropName = Utility.PropertyNameHelper.ToDisplayName(rank.GetType());
                string idIndexName = RankIdToDisplayName(rankId);

                for (int rankTextId = 0; rankTextId < rank.RankTextCount; rankTextId++)
                {
                    // Texts are numbered in one flat sequence across ranks: with a RankTextCount
                    // of 8, text 3 of the rank whose integer value is 1 uses key number 11.
                    int keyValue = rankTextId + (rankIdAsInt32 * rank.RankTextCount);
                    string key = ConvertToKey("L", keyValue);
                    string value;
                    if (!context.InputData.TryGetString(sectionName, key, out value))
                    {
                        // A missing key keeps the text already in the setting.
                        continue;
                    }

                    M::RankText markingText = rankSeting.MarkingCharacter[rankTextId];
                    var propDesc = Utility.PropertyNameHelper.GetPropertyDescriptor(markingText, "Data");
                    string childText = FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_MarkChar, rankTextId);
                    string[] propNames = { keyPropName, keyIndexName, childText };
                    string indexedName = FileConversionLogFormatter.FormatIndexedName("MarkingCharacter", rankTextId);
                    string[] children = { idPropName, idIndexName, indexedName };
                    string validatedValue = value;

                    // IsValidStringLength may rewrite validatedValue through ref. On failure, both
                    // the original and the adjusted values are logged, and the adjusted value is
                    // stored either way.
                    if (!context.Validator.IsValidStringLength(propDesc, ref validatedValue, true))
                    {
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.OverAllocation, propNames, children, value, validatedValue));
                    }
                    markingText.Data = validatedValue;
                }
            }
        }

        /// <summary>
        /// Returns the resource name of the rank condition, or an empty string for any value other
        /// than FIRST through FOURTH.
        /// </summary>
        private string RankIdToDisplayName(M::RankIDType id)
        {
            switch (id)
            {
                case M::RankIDType.FIRST:
                    return Prop::Resources.RankCondition1Name;
                case M::RankIDType.SECOND:
                    return Prop::Resources.RankCondition2Name;
                case M::RankIDType.THIRD:
                    return Prop::Resources.RankCondition3Name;
                case M::RankIDType.FOURTH:
                    return Prop::Resources.RankCondition4Name;
                default:
                    return string.Empty;
            }
        }

        private void OnConvertExternalOffset(FileConversionContext context,
                                             M::ExternalOffsetSetting external)
        {
            string sectionName = "Table";
            // Here the default for a missing Mode is 0, which leads to NO_USED.
            int modeValue = context.InputData.GetInt32(sectionName, "Mode", 0x0);
            // The second byte selects the usage; for Mode 0x0104 it is 1, which gives LOW10BIT.
            switch ((modeValue >> 8) & 0xFF)
            {
                case 0x00:
                    external.Usage = M::ExternalOffsetUsage.NO_USED;
                    // When offsets are unused, the O entries are not read at all.
                    return;
                case 0x01:
                    external.Usage = M::ExternalOffsetUsage.LOW10BIT;
                    break;
                case 0x04:
                    external.Usage = M::ExternalOffsetUsage.LOW8BIT;
                    break;
                // Unknown usage values are logged with the raw Mode and the current Usage, and the
                // offsets are skipped.
                default:
                    string[] propName = { Properties.Resources.NLM_ExtOffset, Properties.Resources.NLM_ParallelInput };
                    string[] children = { Utility.PropertyNameHelper.ToDisplayName(external.GetType()) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, propName, children, modeValue, external.Usage));
                    return;
            }

            var adjusts = external.OffsetSettings;
            if (adjusts == null)
            {
                return; //| 通常ルートにこないので、念のため
            }

            // The required field count is the number of entries in ExternalOffsetListLength.
            int limitCount = NlmFileDefinitions.ExternalOffsetListLength.Count();
            int count = adjusts.Count;
            // A row is read for each existing offset setting, keyed by the O prefix and the row
            // index.
            for (int id = 0; id < count; id++)
            {
                string key = ConvertToKey("O", id);
                string value;
                if (!context.InputData.TryGetString(sectionName, key, out value))
                {
                    continue; //| Key が無い≠Key が無い + 書式違反: どう扱ってもDefault

                }
                string[] values = value.Split(',');
                // A line with too few comma-separated fields is logged, and its row is left
                // unchanged.
                if (values.Length < limitCount)
                {
                    //: 無効な書式 "{0} [{1}] - {2}"
                    string[] propName = { FileConversionLogFormatter.FormatIndexedName(LmCore.Conversion.Properties.Resources.NLM_ExtOffset, id) };
                    string[] children = { FileConversionLogFormatter.FormatIndexedName(external, id) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, propName, children));
                    continue;
                }

                M::OffsetAdjustSetting offset = adjusts[id];

                int offsetXValue;
                // Each field is applied only if it parses as an integer; a field that fails to
                // parse keeps the current value.
                if (Int32.TryParse(values[0], out offsetXValue))
                {
                    if (!context.Validator.IsInRange(LmCore.Utility.PropertyNameHelper.GetPropertyDescriptor(offset, "OffsetX"), offsetXValue))
                    {
                        context.Logger2.LogOutOfRange(new[] {
                            LmCore.Conversion.Properties.Resources.NLM_ExtOffset,
                            LmCore.Conversion.FileConversionLogFormatter.FormatIndexedName(LmCore.Conversion.Properties.Resources.NLM_ExtOffsetParallelNo, id),
                            LmCore.Conversion.Properties.Resources.NLM_ExtOffsetX
                        });
                    }
                    // An out-of-range value is logged but still stored.
                    offset.OffsetX = offsetXValue;
                }

                int offsetYValue;
                if (Int32.TryParse(values[1], out offsetYValue))
                {
                    if (!context.Validator.IsInRange(LmCore.Utility.PropertyNameHelper.GetPropertyDescriptor(offset, "OffsetY"), offsetYValue))
                    {
                        context.Logger2.LogOutOfRange(new[] {
                            LmCore.Conversion.Properties.Resources.NLM_ExtOffset,
                            LmCore.Conversion.FileConversionLogFormatter.FormatIndexedName(LmCore.Conversion.Properties.Resources.NLM_ExtOffsetParallelNo, id),
                            LmCore.Conversion.Properties.Resources.NLM_ExtOffsetY
                        });
                    }
                    offset.OffsetY = offsetYValue;
                }

                int offsetThetaValue;
                if (Int32.TryParse(values[2], out offsetThetaValue))
                {
                    // Theta is scaled by ten before the range check and before storage, so an
                    // input of 5 is stored as 50.
                    int offsetThetaValue_ = offsetThetaValue * 10;
                    if (!context.Validator.IsInRange(LmCore.Utility.PropertyNameHelper.GetPropertyDescriptor(offset, "OffsetTheta"), offsetThetaValue_))
                    {                        
                        context.Logger2.LogOutOfRange(new[] {
                            LmCore.Conversion.Properties.Resources.NLM_ExtOffset,
                            LmCore.Conversion.FileConversionLogFormatter.FormatIndexedName(LmCore.Conversion.Properties.Resources.NLM_ExtOffsetParallelNo, id),
                            LmCore.Conversion.Properties.Resources.NLM_ExtOffsetTheta
                        });
                    }
                    offset.OffsetTheta = offsetThetaValue_;
                }

                // Fields past the required count are not converted; whenever they are present,
                // power and Z are both logged as not converted, whatever their values.
                if (limitCount < values.Length)
                {
                    context.Logger2.LogNotConversionTarget(new[] {
                        LmCore.Conversion.Properties.Resources.NLM_ExtOffset,
                        LmCore.Conversion.FileConversionLogFormatter.FormatIndexedName(LmCore.Conversion.Properties.Resources.NLM_ExtOffsetParallelNo, id),
                        LmCore.Conversion.Properties.Resources.NLM_ExtOffsetPower
                    });

                    context.Logger2.LogNotConversionTarget(new[] {
                        LmCore.Conversion.Properties.Resources.NLM_ExtOffset,
                        LmCore.Conversion.FileConversionLogFormatter.FormatIndexedName(LmCore.Conversion.Properties.Resources.NLM_ExtOffsetParallelNo, id),
                        LmCore.Conversion.Properties.Resources.NLM_ExtOffsetZ
                    });
                }
            }
        }

        #endregion
    }    
}
