using System.Collections.Generic;
using System.Linq;
using LmUtil.Core;

namespace LmUtil.Commands
{
    /// <summary>
    /// コマンドと引数の組を保持するコンテナです。
    /// </summary>
    internal class CommandParameter
    {
        /// <summary>
        /// <see cref="CommandParameter"/>のインスタンスを生成します。
        /// </summary>
        /// <param name="code">コマンド識別子</param>
        /// <param name="args">コマンドに与えられた引数</param>
        internal CommandParameter(CommandCode code, IEnumerable<string> args)
        {
            // Code and IsUnknown are both read through this spec, so the factory must return a
            // spec for every code.
            Spec = CommandSpecFactory.GetInstance().Create(code);
            // Null arguments become an empty array. ToArray copies the sequence, so later changes
            // to the source do not show here.
            Arguments = (args?.ToArray()) ?? new string[] { };
        }

        /// <summary>
        /// コマンド識別子を取得します。
        /// </summary>
        internal CommandCode Code => Spec.Code;
        /// <summary>
        /// コマンド仕様を取得します。
        /// </summary>
        internal CommandSpec Spec { get; private set; }
        /// <summary>
        /// コマンドに与えられた引数を取得します。
        /// </summary>
        internal string[] Arguments { get; private set; }
        /// <summary>
        /// 未知のコマンドとして手続きされたことを示す値を取得します。
        /// </summary>
        internal bool IsUnknown => Code == CommandCode.Unknown;
    }
}
