/*
 * Deletes font files on the target marker that match the slot argument, which may be a wildcard
 * pattern or one of the font slot display names. Only after that argument is validated are
 * matching files looked up and deleted.
 */
using LmCore.Session;
using LmCore.Utility;
using LmUtil.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmUtil.Actions
{
    class DeleteFontFileCommandAction : ICommandAction
    {
        public ResultInfo Execute(CommandActionParameter actionParameter)
        {
            var args = actionParameter.CommandArguments;
            if (1 > args.Length) throw new UnreachableException("ParameterErrorを事前に検出できていません。");

            var result = ValidateSlotNo(args[0], out var slotNoPattern);
            if (result != ResultCode.OK) return new ResultInfo(result);

            var fileManager = actionParameter.TargetMarker.GetFileManager();
            var targetFiles = LmUtilResourceFileUtil.GetInstance().FindFontFiles(fileManager, slotNoPattern);
            // Host status is checked only after matching files were found, so an empty match
            // reports FileNotExist first.
            if (targetFiles.Count() == 0) return new ResultInfo(ResultCode.FileNotExist);
            if (!actionParameter.TargetMarker.IsUpdateableHostStatus()) return new ResultInfo(ResultCode.HostStatusError);

            fileManager.DeleteFiles(targetFiles.Select(f => f.Value).ToArray());
            return new ResultInfo(ResultCode.OK);
        }

        static ResultCode ValidateSlotNo(string slotNoText, out string pattern)
        {
            // Text containing * or ? is passed on as a pattern without being checked against the
            // slot names.
            if (slotNoText.Contains("*") || slotNoText.Contains("?"))
            {
                pattern = slotNoText;
                return ResultCode.OK;
            }

            // Numeric input is zero-padded to two digits before it is compared with the slot
            // display names; for example, 3 becomes 03.
            if (int.TryParse(slotNoText, out var intValue)) slotNoText = intValue.ToString("00");

            // Any other text must equal one of the slot display names under
            // CompareOrdinalIgnoreCase, or the result is ParameterError.
            var slotNoList = new HashSet<string>(FontSlot.GetSlotKeys().Select(n => FontSlot.ConvertToDisplayName(n)));

            if (slotNoList.Any(n => StringHelper.CompareOrdinalIgnoreCase(n, slotNoText)))
            {
                pattern = slotNoText;
                return ResultCode.OK;
            }

            pattern = string.Empty;
            return ResultCode.ParameterError;
        }
    }
}
