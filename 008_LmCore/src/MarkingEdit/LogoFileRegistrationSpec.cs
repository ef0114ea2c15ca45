/*
 * Validates and prepares logo resource files before they are registered in the current root's
 * marking data. It covers which file types the enabled options allow, building an unattached
 * ResourceFile with a normalized key, copying or renaming files on disk, and checks on names,
 * counts, duplicates, host and CAD directory. GetRegisteredFile normalizes a name and looks it up
 * among Logo resources. HasDuplicatedKey and ExceedsLimit build on that lookup, so only new keys
 * count toward the limit. UpgradeVecExFile generates DRA data from a source file and writes it
 * into an already converted file. The single instance holds no state; data comes from arguments,
 * CommonFeatures and the function limit checker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LmCore.Utility;
using LmData.Properties;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.Session;
using VeltaLor;
using LmConv;
using LmVect;
using LmVect.LogoConv;

namespace LmCore.MarkingEdit
{
    public class LogoFileRegistrationSpec
    {
        #region Singleton

        /// <summary>
        /// Holds the lazily created single instance; with the constructor private, GetInstance is
        /// the only way to obtain it.
        /// </summary>
        private static LogoFileRegistrationSpec instance;
        private LogoFileRegistrationSpec()
        {
        }

        /// <summary>
        /// シングルトンインスタンスを、遅延生成および取得します。
        /// </summary>
        /// <returns>シングルトンインスタンス</returns>
        public static LogoFileRegistrationSpec GetInstance()
        {
            // 遅延生成
            instance ??= new LogoFileRegistrationSpec();

            return instance;
        }

        #endregion

        #region Validation

        /// <summary>
        /// VecFile is always included. The DXF, HPGL, BMP and JPEG types are added only under
        /// VecExFileOption, and TtdFile only when withTtd is true and PlotResEncryptionOption is
        /// supported. With everything enabled the array has six entries, in the order added, with
        /// TtdFile last.
        /// </summary>
        public LmFileType[] GetSupportedTypes(bool withTtd)
        {
            var supportedTypes = new List<LmFileType>
            {
                LmFileType.VecFile,
            };

            if(FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.VecExFileOption))
            {
                supportedTypes.Add(LmFileType.DxfFile);
                supportedTypes.Add(LmFileType.HpglFile);
                supportedTypes.Add(LmFileType.BmpFile);
                supportedTypes.Add(LmFileType.JpegFile);
            }

            if(withTtd && FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.PlotResEncryptionOption))
            {
                supportedTypes.Add(LmFileType.TtdFile);
            }

            return supportedTypes.ToArray();
        }



        /// <summary>
        /// Returns a ResourceFile with no root attached. The inner path is checked before filePath,
        /// so a missing inner file is reported first even when filePath is also missing.
        /// </summary>
        public ResourceFile CreateNewResource(
            string filePath,
            string key,
            string innerFilePath)
        {
            if (!string.IsNullOrEmpty(innerFilePath))
            {
                // An inner path equal to filePath (ignoring case) is cleared, so the file is never
                // recorded as its own inner file.
                if (StringHelper.CompareOrdinalIgnoreCase(filePath, innerFilePath))
                {
                    innerFilePath = string.Empty;
                }
                else if (!File.Exists(innerFilePath))
                {
                    throw new ArgumentException("File does not exist.", nameof(innerFilePath));
                }
            }

            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                throw new ArgumentException("File does not exist.", nameof(filePath));
            }

            // With no key given, the file name of filePath becomes the key.
            if (string.IsNullOrEmpty(key))
            {
                key = PathHelper.GetFileName(filePath);
            }

            var type = LmFileTypeExtention.GetFileType(filePath);

            // The key goes through the same BuildKeyWithRegistrableExtension normalization that
            // GetRegisteredFile applies, so keys created here match later duplicate lookups.
            key = ResourceFile.BuildKeyWithRegistrableExtension(type, key);

            return new ResourceFile(filePath, (RootFile)null, key, innerFilePath);
        }


        /// <summary>
        /// 対象のファイルを指定の親ディレクトリにコピーします。
        /// </summary>
        /// <param name="path">コピーするファイルのパス</param>
        /// <param name="parentDir">コピー先の親ディレクトリ</param>
        /// <returns>コピー後のファイルのパス</returns>
        public string CopyFileTo(
            string path,
            string parentDir,
            bool hidden = false)
        {
            var type = LmFileTypeExtention.GetFileType(path);

            // The destination keeps the source base name but takes its extension from the detected
            // file type and the hidden flag, so it may differ from the source extension.
            var extension = LmFileTypeExtention.GetFileExtension(type, hidden);
            var name = PathHelper.GetFileNameWithoutExtension(path) + extension;
            var dstPath = Path.Combine(parentDir, name);

            // When source and destination resolve to the same path, nothing on disk is touched and
            // dstPath is returned as is.
            if (!PathHelper.PathEquals(path, dstPath))
            {
                // LastWrite 日付を事前に退避する
                var savedLastWriteTime = WinFileSystemHelper.GetLastWriteTime(path);

                if (File.Exists(path))
                {
                    // The copy overwrites any existing file at the destination.
                    WinFileSystemHelper.Copy(path, dstPath, true);
                }

                // Attributes are cleared before the timestamp is written, leaving the result
                // writable and visible.
                WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstPath);

                // コピーでファイルが新規作成された場合も含め、常に LastWrite 日付を上書き設定する
                WinFileSystemHelper.SetLastWriteTime(dstPath, savedLastWriteTime);
            }

            return dstPath;
        }


        /// <summary>
        /// The base name and extension come from path unless newName or newExtension is non-empty.
        /// newExtension is appended as given, so it must be in the form PathHelper.GetExtension
        /// returns. For example, "C:\d\logo.vec" with newName "x" and no extension gives
        /// "C:\d\x.vec".
        /// </summary>
        public string EnsureFilePath(
            string path,
            string newName,
            string newExtension,
            DateTime? newDateModified)
        {
            // 新しい名前の生成
            var baseName = PathHelper.GetFileNameWithoutExtension(path);
            if (!string.IsNullOrEmpty(newName))
            {
                baseName = newName;
            }

            var extension = PathHelper.GetExtension(path);
            if (!string.IsNullOrEmpty(newExtension))
            {
                extension = newExtension;
            }

            // 名前の変更が必要な場合
            var newPath = path;
            // The comparison is ordinal and case-sensitive, so a change only in letter case still
            // counts as a rename.
            if (!StringHelper.CompareOrdinal(PathHelper.GetFileName(path), baseName + extension))
            {
                newPath = Path.Combine(
                    Path.GetDirectoryName(path),
                    baseName + extension);

                // The move is skipped if the source is missing or PathEquals reports the same
                // path, but newPath is still returned and has its attributes cleared.
                if (File.Exists(path)
                    && !PathHelper.PathEquals(path, newPath))
                {
                    File.Move(path, newPath);
                }
            }

            // 読み取り専用属性、隠し属性を解除します。
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath);

            // 更新日時を設定します。
            if (newDateModified.HasValue)
            {
                // Without a date, the timestamp the file already has is left unchanged.
                WinFileSystemHelper.SetLastWriteTime(newPath, newDateModified.Value);
            }

            return newPath;
        }

        /// <summary>
        /// Delegates to the ResourceFileNameValidator singleton with ResourceType.Logo. On failure
        /// errorMessage carries the validator's message; on success it is empty.
        /// </summary>
        public bool IsRegistrableFileName(
            string fileName,
            out string errorMessage,
            params LmFileType[] supportedTypes)
        {
            string message;
            if (!ResourceFileNameValidator.GetInstance().Validate(fileName, out message, ResourceType.Logo, supportedTypes))
            {
                errorMessage = message;
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        public bool ExceedsLimit(string fileName, out string errorMessage)
        {
            return ExceedsLimit(new[] { fileName }, out errorMessage);
        }

        /// <summary>
        /// Returns false with E2123 when registering would push the count past
        /// ResourceFileCountMax, and true otherwise. Names already registered as Logo keys are not
        /// counted, but a name repeated within the list is counted each time. Example: 3 existing
        /// non-Default resources, 2 new names and a maximum of 4 gives 5 &gt; 4, so false.
        /// </summary>
        public bool ExceedsLimit(IEnumerable<string> fileNames, out string errorMessage)
        {
            int registrableNum = 0;
            foreach (var fileName in fileNames)
            {
                if (!HasDuplicatedKey(fileName))
                {
                    registrableNum++;
                }
            }

            // 重複ファイルが含まれている場合は上限オーバーの判定を行わない
            if (0 < registrableNum)
            {
                // デフォルト状態のファイルを除外したロゴファイルの個数を取得
                var resourceFiles = CommonFeatures.MarkingDataManager.MyRoot.ResourceFilesInternal.Values;
                // Every non-Default resource counts toward the limit, whatever its type, while
                // duplicates are matched only against Logo resources.
                var currentLogoFileNum = resourceFiles.Count(f => ResourceType.Default != f.Type);

                if (currentLogoFileNum + registrableNum > Constants.Default.ResourceFileCountMax)
                {
                    errorMessage = "E2123".GetErrorMessage();
                    return false;
                }
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// 重複しているファイル名かチェックします。
        /// </summary>
        /// <param name="fileName">チェックするファイル名</param>
        /// <returns>戻り値が true 上書き確認が必要 / 戻り値が false 登録してOK</returns>
        public bool HasDuplicatedKey(string fileName)
        {
            // True means a Logo resource with the same normalized key already exists, so
            // registering would overwrite it.
            return GetRegisteredFile(fileName) != null;
        }


        public ResourceFile GetRegisteredFile(string fileName)
        {
            // Looks up the resources of the current root held by
            // CommonFeatures.MarkingDataManager.
            var registeredResources = CommonFeatures.MarkingDataManager.MyRoot.ResourceFilesInternal;
            return GetRegisteredFile(fileName, registeredResources);
        }

        /// <summary>
        /// キーに該当する登録済ファイルを取得
        /// </summary>
        public ResourceFile GetRegisteredFile(
            string fileNameOrKey,
            IDictionary<string, ResourceFile> registeredResources)
        {
            var fType = LmFileTypeExtention.GetFileType(fileNameOrKey);
            // The name is normalized exactly as CreateNewResource builds keys, so a raw file name
            // finds the entry stored under its registrable key.
            var key = ResourceFile.BuildKeyWithRegistrableExtension(fType, fileNameOrKey);

            ResourceFile registeredFile = null;
            // A null dictionary is treated as empty, and the result is then null.
            var resources = registeredResources ?? new Dictionary<string, ResourceFile>();
            foreach (var pair in resources)
            {
                var ri = pair.Value;
                // Only Logo entries are compared. Keys match ordinally ignoring case, and the
                // first match wins.
                if (ResourceType.Logo != ri.Type)
                {
                    continue;
                }

                if (StringHelper.CompareOrdinalIgnoreCase(pair.Key, key))
                {
                    registeredFile = pair.Value;
                    break;
                }
            }
            return registeredFile;
        }

        public bool IsRegistrableHost(IDestinationHost host, out string errorMessage)
        {
            // The host is only null-checked. Either a null host or a failed
            // CommonFeatures.CanSave(true, false) gives E2083.
            if (host == null
                || !CommonFeatures.CanSave(true, false))
            {
                errorMessage = "E2083".GetErrorMessage();
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        public bool IsValidCadDirectory(string cadDirPath, out string errorMessage)
        {
            var dir = Directory.GetParent(cadDirPath);
            // The name of the parent directory must equal the current machine model name, ignoring
            // case. For "...\ModelX\cad" the parent name is "ModelX". A path with no parent yields
            // an empty name.
            var plotterDir = dir?.Name ?? string.Empty;

            var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelNameForTools();
            if (!StringHelper.CompareOrdinalIgnoreCase(plotterDir, modelName))
            {
                errorMessage = "E2084".GetErrorMessage();
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        public bool CanUpgradeVecExFile(VecConvertParameter cnvParam, out string errorMessage)
        {
            // Fails only for a type that supports intermediate data when the parameters have none
            // and cannot generate it; the message is then the parameters' own generation error.
            if (cnvParam.FileType.IsIntermediateDataSupportedType()
                && !cnvParam.HasIntermediateData
                && !cnvParam.IsGeneratableIntermediateData)
            {
                errorMessage = cnvParam.IntermediateDataGenerationErrorMsg;
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// The coordinate range is checked only if DRA generation returned Normal. A non-Normal
        /// code from either step produces an error message and leaves convertedFilePath untouched.
        /// The converted file name the message builder reports is not used.
        /// </summary>
        public bool UpgradeVecExFile(
            string originalFilePath,
            string convertedFilePath,
            out string errorMessage,
            bool hasSizeLimit)
        {
            // 基礎データの作成
            var cComp = new VectorEngineUtility();

            // DRAデータ生成
            var rt = cComp.GenerateDraData(
                originalFilePath,
                hasSizeLimit,
                out var draData,
                out var draSize);

            // プロット可能範囲チェック
            if (rt == VecReturnCode.Normal)
            {
                rt = cComp.ValidateCoordinateRange(draData);
            }

            if (rt != VecReturnCode.Normal)
            {
                string convertedFileName;
                errorMessage = rt.BuildDraGenerationErrorMessage(
                    () => PathHelper.GetFileName(originalFilePath),
                    out convertedFileName);

                return false;
            }

            // Null DRA data is replaced by an empty array before upgrading the converted file.
            VecExFile.GetComposer().Upgrade(convertedFilePath, draData ?? new byte[0]);

            errorMessage = string.Empty;
            return true;
        }
        #endregion
    }
}
