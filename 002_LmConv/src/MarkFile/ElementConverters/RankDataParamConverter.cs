/*
 * Stores each rank text as its own parameter element, keyed by a flat index that combines rank and
 * text position. RankParamConverter calls Write for every text that is not at its initial value.
 * Reading splits the index back into rank ID and text position with division and remainder by
 * RankTextCount, and puts the text into the matching RankText of the FunctionRankSetting found in
 * scope. Text is copied one character at a time into the element's fixed buffer, up to
 * MarkFileSpec.MaxLengthOfRankText characters.
 */
using System;
using System.Linq;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
    /// <summary>
    /// 刻印文字列と組の変換を行うクラス
    /// </summary>
    internal class RankDataParamConverter : ParamElementConverter
    {
        /// <summary>
        /// [INDEX(STRING ID + 組 No) , TYPE, STRING]
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="position"></param>
        /// <param name="count"></param>
        /// <param name="index"></param>
        /// <param name="rankText"></param>
        internal unsafe void Write(LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count, int index, RankText rankText)
        {
            int size = sizeof(TRankDataParamElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var element = (TRankDataParamElement*)p;
                element->super.element.type = ELEMENT_TYPE.ELEMENT_TYPE_PARAM;
                element->super.element.size = (ushort)size;
                element->super.param_type = (ushort)GET_PARAM_TYPE.RANK_DATA;
                // The index is stored as given; RankParamConverter computes it from the rank ID
                // and the text's position.
                element->index = (uint)index;
                SetString(element, rankText.Data);
            }

            count++;
            position += size;                     
        }

        /// <summary>
        /// Sets the text on the rank condition and text position that the flat index names, in the
        /// FunctionRankSetting read earlier into the same scope, and returns null.
        /// </summary>
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            var element = (TRankDataParamElement*)paramEntry;
            var setting = scope?.Settings?.OfType<FunctionRankSetting>().FirstOrDefault();
            if (setting != null)
            {
                // Example: with RankTextCount 4, index 9 gives rank 9 / 4 = 2 and text position 9
                // % 4 = 1. A RankTextCount of 0 throws DivideByZeroException in both helpers.
                var rankNum = ConvertToRankNum((int)element->index, setting.RankTextCount);
                var textIndex = ConvertToSettingIndex((int)element->index, setting.RankTextCount);
                // An unknown rank ID, or a text position past the end of MarkingCharacter, yields
                // null, and the entry is then skipped.
                var condition = setting.RankConditionSettings.FirstOrDefault(r => r.ID == rankNum);
                var rankText = condition?.MarkingCharacter.ElementAtOrDefault(textIndex);
                if (rankText != null)
                {
                    // new string(char*) reads the fixed buffer up to its first null character.
                    rankText.Data = new string(element->text);
                }
            }

            return null;
        }

        protected override void WriteEntry(SettingBase setting, LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count)
        {
            // RankParamConverter から Write を呼ぶので、この要素単体での変換処理は不要です。
            throw new NotImplementedException();
        }

        private static unsafe void SetString(TRankDataParamElement* element, string str)
        {
            // A null text is treated as empty, so no characters are copied.
            str = str ?? string.Empty;
            // The length is checked before any character is copied, so an over-long text throws
            // with no characters written to the buffer.
            if (str.Length > MarkFileSpec.MaxLengthOfRankText)
            {
                throw new ArgumentOutOfRangeException();
            }

            for (var i = 0; i < str.Length; i++)
            {
                element->text[i] = str[i];
            }
        }

        //メモ
        //組数＝（刻印文字数＋（組＊刻印文字数））/刻印文字数
        //刻印文字数分で割って商が組、余りが刻印文字列のインデックスになる
        private static int ConvertToRankNum(int value, int rankTextCount)
        {
            return (value / rankTextCount);
        }

        private static int ConvertToSettingIndex(int value, int rankTextCount)
        {
            return (value % rankTextCount);
        }

    }
}
