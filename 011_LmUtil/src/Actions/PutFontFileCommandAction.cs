/*
 * Registers a font file into a numbered font slot of the target marker. Execute parses the slot
 * and path with InterpretArgs, then rejects the font if another slot already holds a font of the
 * same registered name, or if the font does not suit the slot. It then copies the file into the
 * working directory and checks the host status. Last, it builds a resource from the working copy
 * and adds it through AddFont.
 */
using System.IO;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Actions;

internal class PutFontFileCommandAction : ICommandAction
{
    public ResultInfo Execute(CommandActionParameter actionParameter)
    {
        var args = actionParameter.CommandArguments;
        var interpretedArgs = new InterpretedArgs();

        // InterpretArgs fills interpretedArgs only when it returns OK, so the values read below
        // are set on every path that reaches them.
        var result = InterpretArgs(args, interpretedArgs);
        if (result != ResultCode.OK)
        {
            return new ResultInfo(result);
        }

        var slotNo = interpretedArgs.SlotNo;
        var importingFilePath = interpretedArgs.ImportingFilePath;

        var fileName = PathHelper.GetFileName(importingFilePath);
        // Registered fonts are stored under the converted font extension (GetFileExtension(true)),
        // so the imported name's extension is swapped before the duplicate check; the check skips
        // the target slot itself and compares ordinally, ignoring case.
        var searchFileName = Path.ChangeExtension(fileName, LmFileType.FontFile.GetFileExtension(true));

        // 読込対象のデータ種で登録済みファイルを取得
        LmUtilFileManager fileManager = actionParameter.TargetMarker.GetFileManager();

        // 同名データのスロット指定以外での登録確認
        if (fileManager.GetFontFileInfos().Any(
                f => f.Key != slotNo && StringHelper.CompareOrdinalIgnoreCase(f.Value.Filename, searchFileName)))
        {
            return new ResultInfo(ResultCode.SameFontNameExist);
        }

        // 読込対象データの妥当性確認
        // 指定のスロット先へ格納するフォントデータの妥当性確認
        if (!VectorHelper.ValidateFontFile(importingFilePath, FontSlot.ConvertToSlotKey(slotNo)))
        {
            return new ResultInfo(ResultCode.InvalidFontToSlot);
        }

        var globalData = LmUtilGlobalData.GetInstance();
        var workingDirPath = globalData.WorkingDirPath;
        var workingFilePath = Path.Combine(workingDirPath, fileName);

        // Workingファイル作成
        File.Copy(importingFilePath, workingFilePath, true);
        // The copy overwrites any working file of the same name, and read-only and hidden
        // attributes carried over from the source are cleared on the copy.
        WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(workingFilePath);

        // Workingファイルの状態確認
        if (!actionParameter.TargetMarker.IsUpdateableHostStatus())
        {
            return new ResultInfo(ResultCode.HostStatusError);
        }

        // ベクタリソースデータ構築
        try
        {
            // The try block covers both building the resource and AddFont, so an exception from
            // either is reported as FailedConvertingFont.
            ResourceFile resourceFile = FontFileRegistrationSpec.GetInstance().CreateNewResource(
                FontSlot.ConvertToSlotKey(slotNo), workingFilePath, workingDirPath);

            // Workingファイルの確定
            return new ResultInfo(
                LmUtilResourceFileUtil.GetInstance().AddFont(fileManager, workingDirPath, resourceFile));
        }
        catch
        {
            return new ResultInfo(ResultCode.FailedConvertingFont);
        }
    }

    private static ResultCode InterpretArgs(
        string[] args, InterpretedArgs interpretedArgs)
    {
        if (2 > args.Length)
        {
            // Fewer than two arguments means the argument count was not checked before this action
            // ran, so it is raised as an exception rather than returned as a result code.
            throw new UnreachableException("ParameterErrorを事前に検出できていません。");
        }

        var slotNo = FontFileUtil.ToFontSlotNo(args[0]);
        // ToFontSlotNo signals an unrecognised slot argument with -1.
        if (-1 == slotNo)
        {
            return ResultCode.ParameterError;
        }

        // Environment variables are expanded before the readability check, so a path such as
        // %TEMP%\a.ttf is tested in expanded form.
        var filePath = WinFilePath.ExpandEnvironmentVariables(args[1]);
        if (!WinFilePath.IsReadableFilePath(filePath))
        {
            return ResultCode.FileNotExist;
        }

        var fileName = PathHelper.GetFileName(filePath);
        if (!ResourceFileNameValidator.GetInstance()
                .Validate(fileName, out _, LmFileType.FontFile))
        {
            return ResultCode.FileNameError;
        }

        // Update
        interpretedArgs.SlotNo = slotNo;
        interpretedArgs.ImportingFilePath = filePath;

        return ResultCode.OK;
    }

    /// <summary>
    /// Carries parsed values from InterpretArgs to Execute; ImportingFilePath is nullable but is
    /// always set when InterpretArgs returns OK.
    /// </summary>
    private class InterpretedArgs
    {
        public int SlotNo { get; set; }
        public string? ImportingFilePath { get; set; }
    }
}
