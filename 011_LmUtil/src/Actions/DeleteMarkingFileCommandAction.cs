/*
 * Deletes marking files on the target marker whose file numbers match a number pattern.
 * CommandArgsGenericValidator turns the pattern text into a regex, which is kept in a small
 * InterpretedArgs holder until Execute applies it.
 */
using LmCore.Session;
using LmCore.Utility;
using LmUtil.Core;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace LmUtil.Actions
{
    class DeleteMarkingFileCommandAction : ICommandAction
    {
        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;
            var interpretedArgs = new InterpretedArgs();
            var result = InterpretArgs(args, interpretedArgs);
            if (result != ResultCode.OK) return new ResultInfo(result);

            var fileManager = actionParameter.TargetMarker.GetFileManager();
            var regex = interpretedArgs.Regex;
            // File numbers are matched as four-digit zero-padded text; for example, file 12 is
            // tested as 0012.
            var targetFiles = fileManager.GetMarkingFileInfos().Where(f => regex!.IsMatch(f.Fileno.ToString("0000")));
            if (targetFiles.Count() == 0) return new ResultInfo(ResultCode.FileNotExist);
            // Host status is checked only after a match exists, so no match reports FileNotExist
            // first.
            if (!actionParameter.TargetMarker.IsUpdateableHostStatus()) return new ResultInfo(ResultCode.HostStatusError);

            fileManager.DeleteFiles(targetFiles.ToArray());
            return new ResultInfo(ResultCode.OK);
        }

        static ResultCode InterpretArgs(string[] args, InterpretedArgs interpretedArgs)
        {
            if (1 > args.Length) throw new UnreachableException("ParameterErrorを事前に検出できていません。");

            // An invalid pattern returns the validator's code and leaves Regex null; Execute reads
            // Regex only after an OK result.
            var result = CommandArgsGenericValidator.ValidateMarkFileNoPatternText(args[0], out var regex);
            if (result != ResultCode.OK) return result;

            interpretedArgs.Regex = regex;

            return ResultCode.OK;
        }

        private class InterpretedArgs
        {
            public Regex? Regex { get; set; }
        }
    }
}
