/*
 * Holds the parsed command/argument pairs and checks that their combination is one the tool
 * accepts. Initialize replaces the contents, GetPrimaries and GetSecondaries split them by the
 * spec's IsPrimary flag, and Validate applies the counting and Target rules on those two groups.
 * Entries whose Spec is null fall into neither group, so Validate ignores them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LmUtil.Core;

namespace LmUtil.Commands
{
    /// <summary>
    /// コマンドと引数の組を保持するコンテナが一覧として列挙可能であることを示します。
    /// 一覧がコマンド仕様として有効な状態を保てます。
    /// </summary>
    internal class CommandParameterList : IEnumerable<CommandParameter>
    {
        private readonly IList<CommandParameter> _commandParameters = new List<CommandParameter>();

        /// <summary>
        /// Clears before copying, so a reused instance holds only the latest set; returns itself so
        /// the call can be chained into Validate.
        /// </summary>
        internal CommandParameterList Initialize(IEnumerable<CommandParameter> commandParameters)
        {
            _commandParameters.Clear();
            foreach (var cp in commandParameters) _commandParameters.Add(cp);
            return this;
        }

        internal IEnumerable<CommandParameter> GetPrimaries() =>
            _commandParameters.Where(p => p.Spec != null && p.Spec.IsPrimary);

        internal IEnumerable<CommandParameter> GetSecondaries() =>
            _commandParameters.Where(p => p.Spec != null && !p.Spec.IsPrimary);

        internal ResultCode Validate()
        {
            var primaries = GetPrimaries();
            var secondaries = GetSecondaries();
            int primaryCount = primaries.Count();
            int secondaryCount = secondaries.Count();
            // コマンドが指定されていないまたは重複して指定されている場合はエラー
            if (0 >= primaryCount && 0 >= secondaryCount) return ResultCode.OptionError;
            if (1 < primaryCount) return ResultCode.OptionError;
            if (1 < secondaryCount) return ResultCode.OptionError;

            // 未知のコマンドはエラー
            if (secondaries.Any(p => p.IsUnknown)) return ResultCode.OptionError;
            // セカンダリのコマンドを指定する場合はTargetの指定が必須
            if (0 < secondaryCount)
            {
                // Example: a secondary command together with a primary /Target gives OK; the same
                // secondary with a non-Target primary, or with no primary at all, gives
                // TargetNotExist.
                if (0 < primaryCount)
                {
                    var targets = primaries.Where(p => CommandCode.Target == p.Code);
                    if (!targets.Any()) return ResultCode.TargetNotExist;
                }
                else return ResultCode.TargetNotExist;
            }

            return ResultCode.OK;
        }

        /// <inheritdoc/>
        public IEnumerator<CommandParameter> GetEnumerator()
            => _commandParameters.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator()
            => GetEnumerator();
    }
}
