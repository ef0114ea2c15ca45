/*
 * Groups a flat argument array into CommandParameter entries. A token that matches a command spec
 * starts a new entry, and tokens that match none are collected as arguments of the entry before
 * them. Blank tokens are skipped, and a null array gives an empty result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LmUtil.Commands;

namespace LmUtil.Core
{
    internal static class CommandArgsInterpreter
    {
        internal static IEnumerable<CommandParameter> Interpret(string[] args)
        {
            var parameters = new List<CommandParameter>();

            // 直前の引数
            CommandSpec prevSpec = null;
            var prevArgs = new List<string>();

            // Flushes the pending command with its collected arguments, then clears both. Tokens
            // collected before any command matched become a CommandCode.Unknown entry. With no
            // command pending and no tokens, nothing is added.
            void addParam()
            {
                if (null != prevSpec)
                {
                    parameters.Add(new CommandParameter(prevSpec.Code, prevArgs));

                    prevSpec = null;
                    prevArgs.Clear();
                }
                else
                {
                    if (0 < prevArgs.Count)
                    {
                        parameters.Add(new CommandParameter(CommandCode.Unknown, prevArgs));

                        prevSpec = null;
                        prevArgs.Clear();
                    }
                }
            }

            var specs = CommandSpecFactory.GetInstance().CreateAllWithoutUnknown();
            var specUnknown = CommandSpecFactory.GetInstance().Create(CommandCode.Unknown);

            var currArgs = args ?? new string[] { };

            for (int i = 0; i < currArgs.Length; i++)
            {
                var arg = currArgs[i];

                // 空（nullか空文字かspace文字列）が指定されてきたらスルーする
                if (false == string.IsNullOrWhiteSpace(arg))
                {
                    // The Unknown spec is tried only after all others fail, so a token matching
                    // both belongs to its real command. Example: for cmd1 a b cmd2, where only
                    // cmd1 and cmd2 match specs, the result is cmd1 with a and b, followed by cmd2
                    // with no arguments.
                    var foundSpec = specs.FirstOrDefault(s => s.IsMatch(arg));

                    if (null == foundSpec)
                    {
                        if (specUnknown.IsMatch(arg))
                        {
                            foundSpec = specUnknown;
                        }
                        else
                        {
                            prevArgs.Add(arg);
                            continue;
                        }
                    }

                    addParam();

                    prevSpec = foundSpec;
                }
            }

            // Flushes the last command, which no later token closes.
            addParam();

            return parameters;
        }
    }
}
