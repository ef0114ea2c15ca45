/*
 * Imports a graphic file as a logo resource. Execute creates the argument holder from the subclass
 * and parses it: the first argument is a path and the rest are options handed to SetOptions. It
 * then lets the subclass resolve those options and read and convert the file. If the host status
 * is updatable, it adds the resulting resource with AddLogo. CopyToWorkingDir and
 * ResolveConvertedFilePaths are helpers for the subclass conversion step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Actions;

internal abstract class PutGraphicFileCommandActionBase : ICommandAction
{
    public ResultInfo Execute(CommandActionParameter actionParameter)
    {
        var args = actionParameter.CommandArguments;
        // A subclass may return a derived InterpretedArgs with its own option fields; this one
        // instance is passed through SetOptions, ResolveOptions and ReadAndConvertFile.
        var interpretedArgs = CreateNewInterpretedArgs();

        var result = InterpretArgs(args, interpretedArgs);
        if (result != ResultCode.OK)
        {
            return new ResultInfo(result);
        }

        // ResolveOptions runs only after parsing succeeded and returns no code, so it cannot
        // reject the command.
        ResolveOptions(interpretedArgs);

        // Reading and conversion happen before the host status check; when the status is not
        // updatable, the converted resource is not added.
        result = ReadAndConvertFile(interpretedArgs, out var resourceFile);
        if (result != ResultCode.OK)
        {
            return new ResultInfo(result);
        }

        var targetMarker = actionParameter.TargetMarker;

        // Workingファイルの状態確認
        if (!targetMarker.IsUpdateableHostStatus())
        {
            return new ResultInfo(ResultCode.HostStatusError);
        }

        var fileManager = targetMarker.GetFileManager();
        var globalData = LmUtilGlobalData.GetInstance();
        var workingDirPath = globalData.WorkingDirPath;

        // Workingファイルの確定
        return new ResultInfo(LmUtilResourceFileUtil.GetInstance()
            .AddLogo(fileManager, workingDirPath, resourceFile));
    }

    protected abstract InterpretedArgs CreateNewInterpretedArgs();

    private ResultCode InterpretArgs(string[] args, InterpretedArgs interpretedArgs)
    {
        if (1 > args.Length)
        {
            // An empty argument array means the count was not checked beforehand, so it is treated
            // as a programming error.
            throw new UnreachableException("ParameterErrorを事前に検出できていません。");
        }

        // 入力パスの確認
        var result = ValidatePath(args[0], out var filePath);
        if (result != ResultCode.OK)
        {
            return result;
        }

        // オプションのチェック
        var options = args.Skip(1).ToArray();
        result = SetOptions(options, interpretedArgs);
        if (result != ResultCode.OK)
        {
            return result;
        }

        // Update
        interpretedArgs.ImportingFilePath = filePath;

        return ResultCode.OK;
    }

    protected ResultCode ValidatePath(string path, out string resolved)
    {
        // resolved holds the expanded path even when FileNotExist or FileNameError is returned.
        resolved = WinFilePath.ExpandEnvironmentVariables(path);
        if (!WinFilePath.IsReadableFilePath(resolved))
        {
            return ResultCode.FileNotExist;
        }

        var fileName = PathHelper.GetFileName(resolved);
        // The subclass's supported types limit which file types the validator accepts for the Logo
        // resource type.
        var supportedTypes = GetSupportedTypes().ToArray();
        if (!ResourceFileNameValidator.GetInstance()
                .Validate(fileName, out _, ResourceType.Logo, supportedTypes))
        {
            return ResultCode.FileNameError;
        }

        return ResultCode.OK;
    }

    protected abstract IEnumerable<LmFileType> GetSupportedTypes();
    protected abstract ResultCode SetOptions(string[] args, InterpretedArgs interpretedArgs);

    protected abstract void ResolveOptions(InterpretedArgs interpretedArgs);

    /// <summary>
    /// Copies ImportingFilePath into the working directory through the logo registration spec and
    /// returns the string CopyFileTo gives back.
    /// </summary>
    protected static string CopyToWorkingDir(InterpretedArgs interpretedArgs)
    {
        var registrationSpec = LogoFileRegistrationSpec.GetInstance();
        var importingFilePath = interpretedArgs.ImportingFilePath;
        var globalData = LmUtilGlobalData.GetInstance();
        var workingDirPath = globalData.WorkingDirPath;

        return registrationSpec.CopyFileTo(importingFilePath, workingDirPath, false);
    }

    protected abstract ResultCode ReadAndConvertFile(InterpretedArgs interpretedArgs, out ResourceFile resourceFile);

    protected static (string Original, string Converted) ResolveConvertedFilePaths(
        VecConvertParameter cnvParam, DateTime lastWriteTime)
    {
        // 固定値
        var fileNameWithoutExtension =
            PathHelper.GetFileNameWithoutExtension(cnvParam.DataResourceKey);
        // The logo file type is mapped to LmFileType so that one type yields both the original
        // extension (false) and the converted extension (true).
        var lmFileType = LogoFileTypeExtention.ToLmFileType(cnvParam.FileType);
        var originalFileExt = lmFileType.GetFileExtension(false);
        var convertedFileExt = lmFileType.GetFileExtension(true);

        // 出力ファイルパスの補完
        // オリジナルファイルの補完はlastWriteTimeを使用
        // コンバートファイルの補完は単なる可読性向上
        //     (VectorGraphicsConverterで正しく書き直したファイルか否かを確認できる)
        var registrationSpec = LogoFileRegistrationSpec.GetInstance();
        var originalFilePath = cnvParam.OriginalFilePath;
        var convertedFilePath = cnvParam.ConvertedFilePath;
        // Both paths start from the values already in cnvParam and share the base name taken from
        // DataResourceKey. The original is completed with the source file's last write time and
        // the converted one with the current time.
        originalFilePath = registrationSpec.EnsureFilePath(
            originalFilePath, fileNameWithoutExtension, originalFileExt, lastWriteTime);
        convertedFilePath = registrationSpec.EnsureFilePath(
            convertedFilePath, fileNameWithoutExtension, convertedFileExt, DateTime.Now);

        return (originalFilePath, convertedFilePath);
    }

    /// <summary>
    /// Base argument holder that keeps only the import path; subclasses add option fields by
    /// deriving from it.
    /// </summary>
    protected class InterpretedArgs
    {
        public string? ImportingFilePath { get; set; }
    }
}
