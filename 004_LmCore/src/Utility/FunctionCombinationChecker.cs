/*
 * Detects pairs of enabled functions that may not be combined and records the result on a marking
 * file under error code E2107. SetCombinationError merges the functions reported by the file and
 * by the environment setting. GetFirstCombinationError walks a fixed list of conflict rules and
 * returns the first pair that matches, and BuildErrorMessage turns that pair into display names
 * for the message. Only one conflict is reported per call, even when several rules match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

// ReSharper disable once CheckNamespace
namespace LmCore.Utility
{
    public static class FunctionCombinationChecker
    {
        /// <summary>
        /// Holds one conflicting pair in the order its rule found it; BuildErrorMessage may swap
        /// the two for display.
        /// </summary>
        private class FunctionCombinationResult
        {
            /// <summary>
            /// 想定エラー１個目のファンクション。
            /// </summary>
            public LmCore.MarkingData.MarkingDataBase.CombCheckFunctions FunctionA { get; private set; }

            /// <summary>
            /// 想定エラー２個目のファンクション。
            /// </summary>
            public LmCore.MarkingData.MarkingDataBase.CombCheckFunctions FunctionB { get; private set; }

            public FunctionCombinationResult(LmCore.MarkingData.MarkingDataBase.CombCheckFunctions funcA, LmCore.MarkingData.MarkingDataBase.CombCheckFunctions funcB)
            {
                FunctionA = funcA;
                FunctionB = funcB;
            }
        }

        /// <summary>
        /// 指定のMarkingFileの内容に応じ、組み合わせエラーをセットする。
        /// </summary>
        /// <param name="file"></param>
        /// <param name="env"></param>
        public static void SetCombinationError(MarkingFile file, EnvironmentSetting env)
        {
            // A null file returns before anything is recorded, since the error is stored on the
            // file; env may be null and then adds nothing.
            if (file == null)
            {
                return;
            }

            // Functions from both sources go into one list, so a conflict can be found between a
            // file function and an environment function; duplicates do no harm because the rules
            // only test membership.
            var validFunctions = new List<MarkingDataBase.CombCheckFunctions>();

            // 全MarkingDataから、組み合わせプロパティがTrueになっている機能を集める
            if (file != null)
            {
                var funcs = file.GetAllValidFunctions();
                validFunctions = validFunctions.Concat(funcs).ToList();
            }

            if (env != null)
            {
                var funcs = env.GetAllValidFunctions();
                validFunctions = validFunctions.Concat(funcs).ToList();
            }

            // エラー検出
            const string key = "E2107";
            // The message stays empty when no rule matches.
            var message = string.Empty;
            var result = GetFirstCombinationError(validFunctions);
            // SetInstanceError is called under the same key on every run, with an empty message
            // when there is no conflict.
            if (result != null)
            {
                message = BuildErrorMessage(key, result.FunctionA, result.FunctionB);
            }

            // ファイルへエラー登録
            file.SetInstanceError(key, message);
        }

        /// <summary>
        /// エラーメッセージを生成する。
        /// </summary>
        /// <param name="key">エラーコード</param>
        /// <param name="funcA">想定エラー１個目のファンクション。</param>
        /// <param name="funcB">想定エラー２個目のファンクション。</param>
        /// <returns>エラーメッセージ</returns>
        private static string BuildErrorMessage(string key, MarkingDataBase.CombCheckFunctions funcA, MarkingDataBase.CombCheckFunctions funcB)
        {
            // Every pair GetFirstCombinationError returns has two different members, so this guard
            // only holds an invariant.
            if (funcA == funcB)
            {
                throw new ArgumentException("組み合わせエラーとして同じ機能を指定できません。");    // 想定外
            }

            // 想定エラーメッセージの生成
            if (funcA > funcB)
            {
                // Swaps so that the function with the lower enum value comes first; the same two
                // functions then always give the same message, whichever rule found them and in
                // whichever order.
                var tmp = funcA;
                funcA = funcB;
                funcB = tmp;
            }

            var nameA = BuildDisplayName(funcA);
            var nameB = BuildDisplayName(funcB);
            return StringHelper.GetErrorMessage(key, nameA, nameB);
        }

        /// <summary>
        /// Enum要素の表示名を生成する。
        /// </summary>
        /// <param name="type">表示名を生成するEnum要素</param>
        /// <returns>表示名</returns>
        private static string BuildDisplayName(MarkingDataBase.CombCheckFunctions type)
        {
            // The three low-bit external offset variants get a prefix from the ExternOffsetName
            // resource joined by an underscore, giving "<prefix>_<display name>"; every other
            // value, including EXTERNAL_OFFSET itself, uses the plain enum display name.
            var offsetFormat = "{0}_{1}";
            switch (type)
            {
                case MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW4BIT:
                case MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW8BIT:
                case MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW10BIT:
                    return string.Format(offsetFormat, LmData.Properties.Resources.ExternOffsetName, EnumHelper.GetDisplayName(type));
                default:
                    return EnumHelper.GetDisplayName(type);
            }
        }

        /// <summary>
        /// 組み合わせエラーを算出する。
        /// </summary>
        /// <param name="validFunctions"></param>
        /// <returns>組み合わせエラーに該当する場合、FunctionAが１個目のファンクション、FunctionBが２個目のファンクション。合致しない場合、null。</returns>
        private static FunctionCombinationResult GetFirstCombinationError(IEnumerable<MarkingDataBase.CombCheckFunctions> validFunctions)
        {
            // フライング系
            if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.FLYING_SETTING))
            {
                // Rules are checked in a fixed order and the first hit wins, so the order sets
                // precedence: with FLYING_SETTING, SKIP_MARKING and IMAGE_PROCESSOR all enabled,
                // only the FLYING_SETTING and SKIP_MARKING pair is reported.
                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.SKIP_MARKING))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.FLYING_SETTING, MarkingDataBase.CombCheckFunctions.SKIP_MARKING);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.IMAGE_PROCESSOR))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.FLYING_SETTING, MarkingDataBase.CombCheckFunctions.IMAGE_PROCESSOR);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.OVERWRITING_SETTING_INTERVAL))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.FLYING_SETTING, MarkingDataBase.CombCheckFunctions.OVERWRITING_SETTING_INTERVAL);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.DEFOCUS))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.FLYING_SETTING, MarkingDataBase.CombCheckFunctions.DEFOCUS);
                }
            }

            // ３Ｄメモリ系
            if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.THREE_D))
            {
                // The LOW10BIT offset is tested before LOW8BIT and LOW4BIT, so when several are
                // enabled together with THREE_D the LOW10BIT pair is the one reported.
                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW10BIT))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.THREE_D, MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW10BIT);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW8BIT))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.THREE_D, MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW8BIT);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW4BIT))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.THREE_D, MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW4BIT);
                }
            }

            // フライングマルチトリガー系
            MarkingDataBase.CombCheckFunctions? targetFunc = null;
            // Only one flying trigger mode goes into the next checks: when both
            // FLYING_EQUAL_INTERVAL and FLYING_MULTI_TRIGGER are enabled, FLYING_EQUAL_INTERVAL is
            // taken and named in the pair.
            if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.FLYING_EQUAL_INTERVAL))
            {
                targetFunc = MarkingDataBase.CombCheckFunctions.FLYING_EQUAL_INTERVAL;
            }
            else if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.FLYING_MULTI_TRIGGER))
            {
                targetFunc = MarkingDataBase.CombCheckFunctions.FLYING_MULTI_TRIGGER;
            }

            if (targetFunc != null)
            {
                // Contains matches exact values, so here only the plain EXTERNAL_OFFSET conflicts;
                // the low-bit offset variants alone do not trigger this rule.
                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.RESET_BY_CHANGE_DATE))
                {
                    return new FunctionCombinationResult(targetFunc.Value, MarkingDataBase.CombCheckFunctions.RESET_BY_CHANGE_DATE);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET))
                {
                    return new FunctionCombinationResult(targetFunc.Value, MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.AUTO_FOCUS))
                {
                    return new FunctionCombinationResult(targetFunc.Value, MarkingDataBase.CombCheckFunctions.AUTO_FOCUS);
                }
            }

            // ワーク検出機能と画像処理機能の同時指定
            if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.WORK_DETECTION) && validFunctions.Contains(MarkingDataBase.CombCheckFunctions.IMAGE_PROCESSOR))
            {
                // Both functions must be present, and this rule is reached only when none of the
                // flying, 3D or trigger-mode rules above matched.
                return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.WORK_DETECTION, MarkingDataBase.CombCheckFunctions.IMAGE_PROCESSOR);
            }

            // 連続トリガー機能系
            if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.CONTINUOUS_TRIGGER) && !validFunctions.Contains(MarkingDataBase.CombCheckFunctions.FLYING_SETTING))
            {
                // The outer test excludes FLYING_SETTING, so CONTINUOUS_TRIGGER with
                // IMAGE_PROCESSOR or AUTO_FOCUS is reported only without it; with FLYING_SETTING
                // and IMAGE_PROCESSOR the flying rule has already returned. The pair names the
                // other function first.
                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.IMAGE_PROCESSOR))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.IMAGE_PROCESSOR, MarkingDataBase.CombCheckFunctions.CONTINUOUS_TRIGGER);
                }

                if (validFunctions.Contains(MarkingDataBase.CombCheckFunctions.AUTO_FOCUS))
                {
                    return new FunctionCombinationResult(MarkingDataBase.CombCheckFunctions.AUTO_FOCUS, MarkingDataBase.CombCheckFunctions.CONTINUOUS_TRIGGER);
                }
            }

            // Null means no rule matched, which includes an empty list.
            return null;
        }
    }
}
