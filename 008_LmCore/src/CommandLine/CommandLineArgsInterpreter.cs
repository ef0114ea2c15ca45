/*
 * Turns command-line arguments into a CommandLineOption by walking them once with CommandLineArgs
 * and offering each argument to four small interpreters, one per option. Each interpreter sets its
 * property only when the argument matches its switch, so a later match overwrites an earlier one
 * and unmatched arguments are ignored. Switch names match case-insensitively through ExtractValue,
 * while values keep their original case.
 */
using System;
using LmCore.Utility;

namespace LmCore.CommandLine
{
    /// <summary>
    /// Provides the functions to read information that includes command-line arguments.
    /// </summary>
    public class CommandLineArgsInterpreter
    {
        /// <summary>
        /// Interprets a specified command-line arguments to <see cref="CommandLineOption"/>.
        /// </summary>
        /// <param name="args">The command-line arguments.</param>
        /// <returns>The instance of <see cref="CommandLineOption"/> class.</returns>
        public CommandLineOption Interpret(CommandLineArgs args)
        {
            // Order matters for "/p": the password interpreter comes first, so the loop can stop
            // after it has consumed the following argument and before the others see it.
            var actionGroup = new Action<CommandLineArgs, CommandLineOption>[]
            {
                InterpretPassword,
                InterpretExportType,
                InterpretSourceFilePath,
                InterpretOutputFilePath,
            };

            var option = new CommandLineOption();

            while (args.MoveNext())
            {
                // Every interpreter runs on every argument, except that "/p" is handled by the
                // password interpreter alone, since it consumes the next argument as its value.
                var current = args.Current;
                foreach (var action in actionGroup)
                {
                    action(args, option);
                    if (StringHelper.CompareOrdinal(current.ToLower(), "/p"))
                    {
                        break;
                    }
                }
            }

            return option;
        }

        private void InterpretPassword(CommandLineArgs args, CommandLineOption option)
        {
            var text = args.Current;
            var lowerText = text.ToLower();

            if (StringHelper.CompareOrdinal(lowerText, "/p"))
            {
                // For "/p" the value is the next argument, e.g. "/p secret" sets Password to
                // "secret"; if "/p" is the last argument, Password is left unchanged. The outer
                // loop's MoveNext then steps past the consumed value.
                if (args.MoveNext())
                {
                    option.Password = args.Current;
                }
                return;
            }

            else if (ExtractValue(text, "-password", "-p", out string value))
            {
                option.Password = value;
            }
        }

        private void InterpretExportType(CommandLineArgs args, CommandLineOption option)
        {
            if (ExtractValue(args.Current, "-export", "-e", out var valueText))
            {
                // Compared case-sensitively, so "-e:serviceinfo" selects ServiceInfo, while
                // "-e:ServiceInfo" or any other value leaves ExportType at its default.
                if (valueText == "serviceinfo")
                {
                    option.ExportType = CommandLineExportType.ServiceInfo;
                }
            }
        }

        private void InterpretSourceFilePath(CommandLineArgs args, CommandLineOption option)
        {
            if (ExtractValue(args.Current, "-source", "-s", out var value))
            {
                option.SourceFilePath = value;
            }
        }

        private void InterpretOutputFilePath(CommandLineArgs args, CommandLineOption option)
        {
            if (ExtractValue(args.Current, "-output", "-o", out var value))
            {
                option.OutputFilePath = value;
            }
        }

        private static bool ExtractValue(string text, string switchName, string shortSwitchName, out string value)
        {
            var lowerText = text.ToLower();

            var longPrefix = switchName + ":";
            var shortPrefix = shortSwitchName + ":";

            // A long switch needs at least one character after the colon, so "-output:" alone
            // fails here; a short switch accepts an empty value, so "-o:" yields an empty string.
            // Values are cut from the original text, so "-SOURCE:C:\Data" gives "C:\Data".
            if (lowerText.StartsWith(longPrefix) && (longPrefix.Length < text.Length))
            {
                var valueLength = text.Length - longPrefix.Length;
                value = text.Substring(longPrefix.Length, valueLength);
                return true;
            }

            else if (lowerText.StartsWith(shortPrefix))
            {
                var valueLength = text.Length - shortPrefix.Length;
                value = text.Substring(shortPrefix.Length, valueLength);
                return true;
            }

            else
            {
                value = null;
                return false;
            }
        }
    }
}
