/*
 * Converts an object's rank setting to a rank-info parameter element followed by its rank texts.
 * Reading builds a new FunctionRankSetting for the scope from the stored rank mode, and the
 * rank-data elements read afterwards fill in its texts. Writing emits the rank-info element first,
 * then passes each rank text that is not at its initial value to RankDataParamConverter with a
 * flat index. The rank mode is mapped both ways between two stored values and two
 * ParallelInputType values, and any other value throws.
 */
using System;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// Rank設定とRank数の変換を行うクラス
    /// </summary>
    internal class RankParamConverter : ParamElementConverter
    {
        /// <summary>
        /// 共通設定を読み込む
        /// </summary>
        /// <param name="paramEntry">バイナリデータ</param>
        /// <param name="scope"></param>
        /// <returns></returns>
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            //親がobject依存(glvcontroldataのScopeに入っているのはobject)
            var setting = new FunctionRankSetting(scope);
            var group = (TRankParamElement*)paramEntry;
            //パラレルホミッションからRank数
            setting.ParallelInput = ConvertRankMode(group->rank_mode);
            return setting;
        }

        /// <summary>
        /// LMF形式に変換してデータをセットする
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="position"></param>
        /// <param name="count"></param>
        protected override unsafe void WriteEntry(SettingBase setting,
            LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count)
        {
            var modificationSetting = setting as FunctionRankSetting;
            if (modificationSetting == null)
            {
                throw new System.InvalidOperationException("setting isn't FunctionRankSetting.");
            }

            int size = sizeof(TRankParamElement);
            buffer.Alloc(size);

            fixed (byte* p = &buffer.Buffer[position])
            {
                TRankParamElement* e = (TRankParamElement*)p;
                e->super.element.size = (ushort)size;
                e->super.element.type = ELEMENT_TYPE.ELEMENT_TYPE_PARAM;
                e->super.param_type = (ushort)GET_PARAM_TYPE.RANK_INFO;
                e->rank_mode = ConvertRankMode(modificationSetting.ParallelInput);
            }
            position += size;

            count++;

            // 組ごとに該刻印文字を変換開始
            var rankDataConverter = new RankDataParamConverter();
            foreach (RankNumberSetting rankNumberSetting in modificationSetting.RankConditionSettings)
            {
                foreach (RankText rankText in rankNumberSetting.MarkingCharacter)
                {
                    // Texts still at their initial value get no element, so no rank-data entry
                    // exists for them in the file.
                    if (!rankText.IsInitializeValue())      //本体情報に取り込まない
                    {
                        //刻印文字列はRank数を考慮したインデックスを採用
                        var convertIndex = ConvertToIndex(
                            rankNumberSetting.MarkingCharacter.IndexOf(rankText), rankNumberSetting.ID, modificationSetting.RankTextCount);

                        rankDataConverter.Write(buffer, ref position, ref count, convertIndex, rankText);
                    }
                }
            }
        }

        /// <summary>
        /// Example: text position 1 in rank ID 2 with RankTextCount 4 gives 1 + 4 × 2 = 9, which
        /// RankDataParamConverter splits back into 2 and 1.
        /// </summary>
        private static int ConvertToIndex(int textIndex, int rankNum, int rankTextCount)
        {
            return (textIndex + (rankTextCount * rankNum));
        }

        private static ParallelInputType ConvertRankMode(byte type)
        {
            // Stored Sixteen maps to EIGHT_BITS and stored Eight maps to FOUR_BITS; the overload
            // below maps them back the same way.
            TRankParamElement.RankMode mode = (TRankParamElement.RankMode)type;

            switch (mode)
            {
                case TRankParamElement.RankMode.Sixteen:
                    return ParallelInputType.EIGHT_BITS;
                case TRankParamElement.RankMode.Eight:
                    return ParallelInputType.FOUR_BITS;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static byte ConvertRankMode(ParallelInputType type)
        {
            switch (type)
            {
                case ParallelInputType.EIGHT_BITS:
                    return (byte)TRankParamElement.RankMode.Sixteen;
                case ParallelInputType.FOUR_BITS:
                    return (byte)TRankParamElement.RankMode.Eight;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
