/*
 * Splits a single command line string into arguments on spaces, rejoining quoted values so that "a
 * b" and key="a b" each stay one argument with their quotes removed.
 */
using System.Collections.Generic;

namespace LmUtil.Core
{
    internal static class CommandArgsBuilder
    {
        /// <summary>
        /// コマンド引数を取得する
        /// </summary>
        /// <param name="line">コマンド引数文字列</param>
        /// <returns>コマンド引数文字リスト</returns>
        internal static string[] BuildArgs(string line)
        {
            // A null, empty or all-whitespace line gives an empty array.
            if (string.IsNullOrWhiteSpace(line)) { return new string[] { }; }

            var list = new List<string>();

            var allArgs = line.Split(new char[] { ' ' });
            // Holds a token that opened a quote but has not closed it; later tokens are appended
            // to it with one space until one ends the quote. Empty tokens from repeated spaces are
            // skipped, so two spaces inside quotes come back as one. If the line ends while a
            // quote is still open, the held text is not added.
            var unclosedArg = string.Empty;
            foreach (var oneArg in allArgs)
            {
                var arg = oneArg;

                if (!string.IsNullOrEmpty(arg))
                {
                    if (!string.IsNullOrEmpty(unclosedArg))
                    {
                        // 前回分と連結する
                        arg = unclosedArg + " " + arg;
                        unclosedArg = string.Empty;
                    }

                    // Example: "a and b.txt" are joined to "a b.txt" with both quotes, which this
                    // branch strips to a b.txt.
                    if ((1 < arg.Length) && arg.StartsWith("\"") && arg.EndsWith("\""))
                    {
                        // "abc"
                        arg = arg.Substring(1);
                        arg = arg.Substring(0, arg.Length - 1);
                    }
                    else
                    {
                        if (arg.StartsWith("\""))
                        {
                            unclosedArg = arg;
                            continue;
                        }

                        // Example: name="a b" splits into name="a and b". The first part is held,
                        // and the joined text ends with a quote, so the quote after = and the
                        // final quote are removed, giving name=a b.
                        if ((2 < arg.Length) && arg.Contains("=\"") && arg.EndsWith("\""))
                        {
                            // aaa="abc"
                            arg = arg.Remove(arg.IndexOf("=\"") + 1, 1);
                            arg = arg.Substring(0, arg.Length - 1);
                        }
                        else if (arg.Contains("=\""))
                        {
                            unclosedArg = arg;
                            continue;
                        }
                    }

                    list.Add(arg);
                }
            }

            return list.ToArray();
        }
    }
}
