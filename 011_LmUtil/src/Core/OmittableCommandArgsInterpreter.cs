/*
 * Matches each command-line argument against an ordered list of matcher/setter pairs and runs the
 * setter of the first matcher that accepts it. IsMatch offers the exact or prefix key test,
 * ignoring case, for building matchers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.Utility;
using LmUtil.Commands;

namespace LmUtil.Core
{
    /// <summary>
    /// 書式化されたコマンド引数の取得と実行が困難なオプションを想定できます。
    /// </summary>
    internal class OmittableCommandArgsInterpreter
    {
        /// <summary>
        /// コマンド引数を解釈して、書式化された全てのコマンド引数を取得します。
        /// </summary>
        /// <param name="args">呼び出し元から渡されたコマンド引数</param>
        /// <param name="handlers">コマンド引数ごとのマッチング処理とコマンド引数解釈ロジックの組</param>
        /// <returns>解釈の処理が成功したことを示す結果コード</returns>
        internal static ResultCode InterpretArgs(
            string[] args, IEnumerable<(OmittableCommandArgMatcher matcher, OmittableCommandArgSetter setter)> handlers)
        {
            // The pairs are copied into local arrays so that disabling a setter below affects only
            // this call, not the caller's handlers.
            var matchers = handlers.Select(h => h.matcher).ToArray();
            var setters = handlers.Select(h => h.setter).ToArray();
            for (int i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                // Null and empty arguments are skipped rather than rejected.
                if (!string.IsNullOrEmpty(arg))
                {
                    int handlingIndex = -1;
                    for (int j = 0; j < matchers.Length; j++)
                    {
                        if (!matchers[j].Invoke(arg)) continue;
                        var backup = setters[j]; // setterとしてOKを返す処理に置き換え、関数内で２回以上呼ばれてもエラーを防止する
                        setters[j] = _ => ResultCode.OK;
                        var result = backup.Invoke(arg);
                        // A failing setter stops interpretation at once and its code is returned;
                        // setters for earlier arguments have already run.
                        if (ResultCode.OK != result) return result;
                        handlingIndex = j;
                        break;
                    }
                    // An argument no matcher accepts yields ParameterError; handler order decides
                    // which pair wins when several matchers accept the same argument.
                    if (0 > handlingIndex) return ResultCode.ParameterError;
                }
            }
            return ResultCode.OK;
        }

        /// <summary>
        /// コマンド引数が指定したキーに一致するかどうかを取得します。
        /// </summary>
        /// <param name="arg">コマンド引数</param>
        /// <param name="key">一致判定の基準となるキー</param>
        /// <param name="isPartialMatch">key引数による一致条件を部分一致とするなら<c>true</c></param>
        /// <returns>一致したと判断した場合は<c>true</c>、それ以外は<c>false</c></returns>
        internal static bool IsMatch(string arg, string key, bool isPartialMatch)
        {
            // Example: key "/Out" matches "/OUT" either way, and "/out=a.txt" only as a partial
            // match.
            if (!isPartialMatch)
                return StringHelper.CompareOrdinalIgnoreCase(arg, key);
            return arg.StartsWith(key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
