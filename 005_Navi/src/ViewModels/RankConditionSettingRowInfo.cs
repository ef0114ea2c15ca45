/*
 * Describes one rank marking-character row. It locates its RankText within the parent
 * RankNumberSetting, shows the text's Data as the row summary, and names Data as the only property
 * whose errors feed that summary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Livet;
using Livet.Commands;
using Livet.Messaging;

using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ランク別印字文字設定行情報の定義を表わすクラスです。
    /// </summary>
    [Localizable(false)]
    public class RankConditionSettingRowInfo : SummarizedFunctionSettingBase
    {
        /// <summary>
        /// <see cref="RankConditionSettingRowInfo"/>クラスのインスタンスを
        /// 初期化します。
        /// </summary>
        public RankConditionSettingRowInfo()
        {
        }

        //IIndexedFunctionSetting
        /// <summary>
        /// 情報が保持しているインデックスを取得します。
        /// </summary>
        /// <param name="setting">対象設定</param>
        /// <returns>インデックス値</returns>
        protected override int GetIndex(SettingBase setting)
        {
            // The position is the zero-based index in the parent's MarkingCharacter collection.
            // The first entry therefore gives 0, the same value returned when the setting or its
            // parent has another type.
            var ramSetting = setting as RankText;
            if (ramSetting != null)
            {
                var parentRamSetting = ramSetting.Parent as RankNumberSetting;
                if (parentRamSetting != null)
                {
                    return parentRamSetting.MarkingCharacter.IndexOf(ramSetting);
                }
            }

            return 0;
        }

        //SummarizedFunctionSettingBase
        /// <summary>
        /// 明細設定から明細表示文字を生成します。
        /// </summary>
        /// <param name="setting">設定情報</param>
        /// <returns>明細表示文字列を返却します。</returns>
        protected override string BuildSummary(SettingBase setting)
        {
            var ramSetting = setting as RankText;
            if (ramSetting != null)
            {
                return ramSetting.Data;
            }
            return string.Empty;
        }

        //SummarizedFunctionSettingBase
        /// <summary>
        /// 明細表示文字の編集に関わるプロパティ名を列挙します。
        /// </summary>
        /// <returns>プロパティ名のコレクションを返却します。</returns>
        protected override IEnumerable<string> GetSummarizedPropertyErrorKeys()
        {
            var names = new List<string>();
            RankText ramSetting = null;

            // nameof is evaluated at compile time, so the null variable is never dereferenced; the
            // list holds the single name Data.
            names.Add(nameof(ramSetting.Data));

            return names;
        }
    }
}
