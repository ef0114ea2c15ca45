/*
 * Deletes graphic files on the target marker whose public file names match a wildcard pattern
 * given as the first argument.
 */
using LmCore.Session;
using LmUtil.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LmCore.Utility;

namespace LmUtil.Actions
{
    class DeleteGraphicFileCommandAction : ICommandAction
    {
        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;
            if (1 > args.Length) throw new UnreachableException("ParameterErrorを事前に検出できていません。");

            var pattern = args[0];
            // Converts the wildcard to an anchored, case-insensitive regex. Regex.Escape turns ?
            // and * into \? and \*, which then become . and .*, so LOGO* gives ^LOGO.*$ and other
            // regex characters stay literal.
            var regex = new Regex($"^{Regex.Escape(pattern).Replace("\\?", ".").Replace("\\*", ".*")}$", RegexOptions.IgnoreCase);

            var fileManager = actionParameter.TargetMarker.GetFileManager();
            // Names are matched as built by BuildPublicFileName, and ToArray fixes the list before
            // it is counted and deleted.
            var targetfiles = FindGraphicFiles(fileManager, regex).ToArray();
            if (targetfiles.Count() == 0) return new ResultInfo(ResultCode.FileNotExist);
            // Host status is checked only after a match exists, so an empty match reports
            // FileNotExist instead.
            if (!actionParameter.TargetMarker.IsUpdateableHostStatus()) return new ResultInfo(ResultCode.HostStatusError);

            fileManager.DeleteFiles(targetfiles);
            return new ResultInfo(ResultCode.OK);
        }

        static IEnumerable<LmFileInfo> FindGraphicFiles(LmUtilFileManager fileManager, Regex regex)
        {
            foreach (var file in fileManager.GetGraphicFileInfos(true))
            {
                var fileName = LmUtilResourceFileUtil.BuildPublicFileName(file);
                if (regex.IsMatch(fileName)) yield return file;
            }
        }
    }
}
