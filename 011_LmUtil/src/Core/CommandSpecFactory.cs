/*
 * Holds one CommandSpec per CommandCode, giving each command's allowed argument count and its
 * flags. The singleton constructor fills a cache by calling Create for every enum value. From then
 * on Create returns the cached object, so all callers share one spec per code.
 * CommandArgsInterpreter matches tokens against CreateAllWithoutUnknown, and CommandActionExecutor
 * checks argument counts against a parameter's spec.
 */
using System;
using System.Collections.Generic;
using LmUtil.Commands;

namespace LmUtil.Core
{
    internal class CommandSpecFactory
    {
        #region シングルトン

        /// <summary>
        /// Created on the first GetInstance call; its constructor runs Initialize, so the cache is
        /// full before any caller sees the instance.
        /// </summary>
        private static CommandSpecFactory Instance = null;

        private CommandSpecFactory()
        {
            this.Initialize();
        }

        internal static CommandSpecFactory GetInstance()
        {
            return Instance ?? (Instance = new CommandSpecFactory());
        }

        #endregion

        /// <summary>定義済みのコマンドコードに対応するコマンド規定一覧（コマンドコードと1:1）を保持する</summary>
        private readonly IDictionary<CommandCode, CommandSpec> _cachedSpecs = new Dictionary<CommandCode, CommandSpec>();

        /// <summary>
        /// During Initialize the cache does not yet hold code, so the switch builds the spec. Every
        /// later call finds the spec in the cache and never reaches the switch.
        /// </summary>
        internal CommandSpec Create(CommandCode code)
        {
            if (_cachedSpecs.ContainsKey(code))
            {
                return _cachedSpecs[code];
            }

            switch (code)
            {
                // 特別なコマンド
                case CommandCode.Unknown:
                    // Unknown takes no arguments; CommandArgsInterpreter falls back to it only
                    // when no other spec matches a token.
                    return new CommandSpec(code, minArgLength: 0, maxArgLength: 0);

                // 通常のコマンド
                case CommandCode.Target:
                    // Target, Config, Help and Version are the only specs built with isExecutable
                    // true.
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: 1, isExecutable: true);
                case CommandCode.Config:
                    return new CommandSpec(code, minArgLength: 0, maxArgLength: 2, isExecutable: true);
                case CommandCode.Help:
                    return new CommandSpec(code, minArgLength: 0, maxArgLength: 1, isExecutable: true);
                case CommandCode.PutMarkingFile:
                    // Where maxArgLength is omitted, the CommandSpec constructor's default
                    // applies. Backup and Restore pass null explicitly, which the executor's count
                    // check treats as no upper limit.
                    return new CommandSpec(code, minArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.GetMarkingFile:
                    return new CommandSpec(code, minArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.DeleteMarkingFile:
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: 1, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.PutLegacyMarkingFile:
                    return new CommandSpec(code, minArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.PutVecGraphicFile:
                    return new CommandSpec(code, minArgLength: 1, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.PutDxfGraphicFile:
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: 1, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.PutImgGraphicFile:
                    return new CommandSpec(code, minArgLength: 1, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.GetGraphicFile:
                    return new CommandSpec(code, minArgLength: 2, maxArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.DeleteGraphicFile:
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: 1, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.PutFontFile:
                    return new CommandSpec(code, minArgLength: 2, maxArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.GetFontFile:
                    return new CommandSpec(code, minArgLength: 2, maxArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.DeleteFontFile:
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: 1, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.Execute:
                    // Execute and the three List commands pass hasFileCommitSideEffect false.
                    // Target, Config, Help, Version, Backup and Restore leave that flag to the
                    // constructor's default.
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: 1, isExecutable: false, hasFileCommitSideEffect: false);
                case CommandCode.ListMarkingFile:
                    return new CommandSpec(code, minArgLength: 0, maxArgLength: 0, isExecutable: false, hasFileCommitSideEffect: false);
                case CommandCode.ListGraphicFile:
                    return new CommandSpec(code, minArgLength: 0, maxArgLength: 0, isExecutable: false, hasFileCommitSideEffect: false);
                case CommandCode.ListFontFile:
                    return new CommandSpec(code, minArgLength: 0, maxArgLength: 0, isExecutable: false, hasFileCommitSideEffect: false);
                case CommandCode.Version:
                    return new CommandSpec(code, minArgLength: 0, maxArgLength: 0, isExecutable: true);
                case CommandCode.Backup:
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: null, isExecutable: false);
                case CommandCode.Restore:
                    return new CommandSpec(code, minArgLength: 1, maxArgLength: null, isExecutable: false);
                case CommandCode.VerifyMarkingFile:
                    return new CommandSpec(code, minArgLength: 2, maxArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                case CommandCode.VerifyLegacyMarkingFile:
                    return new CommandSpec(code, minArgLength: 2, isExecutable: false, hasFileCommitSideEffect: true);
                default:
                    return null;
            }
        }

        /// <summary>
        /// An iterator, so it walks the cache again on every enumeration. CommandArgsInterpreter
        /// calls FirstOrDefault on it once per token, so if two specs matched a token, the one
        /// enumerated first would win.
        /// </summary>
        internal IEnumerable<CommandSpec> CreateAllWithoutUnknown()
        {
            foreach (var spec in _cachedSpecs.Values)
            {
                if (false == spec.IsUnknown)
                {
                    yield return spec;
                }
            }
        }

        private void Initialize()
        {
            // Clearing first keeps Add from throwing on a key that is already present.
            this._cachedSpecs.Clear();

            // Enum.GetValues includes Unknown, so its spec is cached too; CreateAllWithoutUnknown
            // filters it out by IsUnknown.
            foreach (CommandCode code in Enum.GetValues(typeof(CommandCode)))
            {
                this._cachedSpecs.Add(code, this.Create(code));
            }
        }
    }
}
