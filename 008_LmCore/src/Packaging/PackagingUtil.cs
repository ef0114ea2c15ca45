/*
 * Shared helpers for the packaging code. They classify NAVI data files by extension, build new
 * marking files, root files and environment settings for a set of machine parameters, keep counter
 * values and referenced resource keys in step with their side lists, and check resource files
 * before archiving. CreateDefaultArchivedMarkingFile ties most of them together: under a
 * MachineParameterContext it builds default data for file number 0, runs PrepareArchiveFile and
 * the Wash methods, registers a sample logo if one exists, filters the root file and hands
 * everything to a PackageFileManager. The validation methods collect every problem first and then
 * throw a single LaserMarkerException with a grouped message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using VeltaLor;
using LmConv.MarkFile;
using LmCore.DataInvalidation;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using PathHelper = LmCore.Utility.PathHelper;

namespace LmCore.Packaging
{
    /// <summary>
    /// パッケージに関するユーティリティクラスです。
    /// </summary>
    /// <remarks>
    /// パッケージ関連のすべてのクラスからアクセスされることを想定して pulbic にしています。
    /// ただし、すべてのメソッドをアセンブリ公開するのではなく、
    /// LmCore.Packaging 名前空間配下のクラスでのみ使用することとしています。
    /// </remarks>
    public class PackagingUtil
    {
        /// <summary>
        /// Lazily created shared instance returned by GetInstance. The constructor is private, so
        /// all callers reach the class through this one object, which holds no other state.
        /// </summary>
        private static PackagingUtil instance;

        private PackagingUtil()
        {
        }

        /// <summary>
        /// クラスのインスタンスを返します。
        /// </summary>
        /// <returns></returns>
        public static PackagingUtil GetInstance()
        {
            // Creates the instance on the first call and returns the stored one on every later
            // call.
            return instance ?? (instance = new PackagingUtil());
        }

        /// <summary>
        /// パスの指す NAVI データファイルの種類を返します。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public NaviFileType ConvertToFileType(string path)
        {
            // Stays UnknownFile for a null or empty path and for any extension that matches none
            // of the four listed types.
            NaviFileType fileType = NaviFileType.UnknownFile;

            if (!string.IsNullOrEmpty(path))
            {
                // 判定順は、設計書の通り。
                NaviFileType[] validTypes =
                {
                    NaviFileType.MarkerFile,
                    NaviFileType.BackupFile,
                    NaviFileType.Package,
                    NaviFileType.CommentPackage
                };

                // Only the extension text is compared; the file is not opened and need not exist.
                string extension = PathHelper.GetExtension(path);
                // The first type whose GetFileExtension() equals the extension, compared ordinally
                // and ignoring case, wins and ends the loop. If two types ever shared an
                // extension, the array order would decide which one is returned.
                foreach (NaviFileType type in validTypes)
                {
                    if (StringHelper.CompareOrdinalIgnoreCase(type.GetFileExtension(), extension))
                    {
                        fileType = type;
                        break;
                    }
                }
            }

            return fileType;
        }

        /// <summary>
        /// パスの指すファイルが、パスの指すアーカイブファイルに上書き可能か返します。
        /// </summary>
        /// <param name="openedFilePath"></param>
        /// <returns></returns>
        public bool CanOverwriteArchivedFile(string openedFilePath)
        {
            // The checks run from the general to the specific. A null or empty path, a missing
            // file, a read-only file and a file without write permission are all refused before
            // the type is looked at.
            if (string.IsNullOrEmpty(openedFilePath) || !File.Exists(openedFilePath))
            {
                return false;
            }

            if (WinFileSystemHelper.IsReadOnly(openedFilePath))
            {
                return false;
            }

            if (!WinFileSystemHelper.HasWriteFilePermission(openedFilePath)) 
            {
                return false;
            }

            // Package and MarkerFile are refused even when writable. BackupFile, CommentPackage
            // and UnknownFile (any other extension) fall through to true.
            var type = ConvertToFileType(openedFilePath);

            if (type == NaviFileType.Package || type == NaviFileType.MarkerFile)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// パスの指す NAVI データファイルにスニペットデータを書き込めるかどうかを返します。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool CanSaveBackupComment(string path)
        {
            // Only BackupFile qualifies. A null, empty or unrecognized path yields UnknownFile and
            // so false. Because only the extension is checked, the file need not exist.
            var type = ConvertToFileType(path);
            if (type == NaviFileType.BackupFile)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// パスの指す NAVI データファイルからスニペットデータを読み込めるかどうかを返します。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool CanReadSnippetData(string path)
        {
            // Uses the same rule as CanSaveBackupComment: the answer depends on the extension
            // alone.
            var type = ConvertToFileType(path);
            if (type == NaviFileType.BackupFile)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a managed file kind to the name its content is stored under in BackupFileSpec.
        /// Unknown and any unlisted value give an empty string, so callers must treat an empty
        /// result as having no content name.
        /// </summary>
        internal string ConvertToContentName(ManageFileType type)
        {
            switch (type)
            {
                case ManageFileType.BackupInfo:
                    return BackupFileSpec.BackupInfoContentName;
                case ManageFileType.LmFileList:
                    return BackupFileSpec.LmFileListContentName;
                case ManageFileType.CounterList:
                    return BackupFileSpec.CounterListContentName;
                case ManageFileType.ReferenceLogoList:
                    return BackupFileSpec.LogoListContentName;
                case ManageFileType.ReferenceFontList:
                    return BackupFileSpec.FontListContentName;
                case ManageFileType.Unknown:
                    // fall-through
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds an empty marking file for the named model. The name must be non-empty and must
        /// resolve through GetOrFailByModelName. The object group type is chosen from the platform
        /// compatible mode in the environment settings, as described below.
        /// </summary>
        internal MarkingFile CreateNewMarkingFile(string modelName)
        {
            ThrowIf.NullOrEmpty(modelName, "modelName");

            MachineParameters newMp =
                MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName);

            var env = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();
            // A missing compatible mode counts as NotUsed; only Lp400Compat and LpMSZCompat change
            // the group type, every other mode keeps Basic.
            var compatMode = env.GetPlatformCompatibleMode() ?? PlatformCompatibleMode.NotUsed;
            var groupType = ObjectGroupType.Basic;
            switch (compatMode)
            {
                case PlatformCompatibleMode.Lp400Compat:
                    groupType = ObjectGroupType.Compatible_1;
                    break;

                case PlatformCompatibleMode.LpMSZCompat:
                    groupType = ObjectGroupType.Compatible_2;
                    break;

                default:
                    break;
            }

            // Delegates to the private overload, which opens the machine parameter context itself.
            return CreateNewMarkingFile(newMp, groupType);
        }

        /// <summary>
        /// Assembles the skeleton of a new marking file: one object group holding one step-repeat
        /// setting, followed by the fixed set of per-file settings. The default file name comes
        /// from the constants.
        /// </summary>
        private MarkingFile CreateNewMarkingFile(MachineParameters dstMachineParameters, ObjectGroupType groupType)
        {
            ThrowIf.Null(dstMachineParameters, "dstMachineParameters");

            // MachineParameterImplement.Instance の値を参照するクラスへの呼び出しがあるため、
            // 引数の machineParameters の値を MachineParameterImplement.Instance に設定する。
            using (new MachineParameterContext(dstMachineParameters))
            {
                var group = new ObjectGroup(groupType);

                var step = new StepRepeatSetting(group);
                group.Add(step);

                MarkingFile markFile = new MarkingFile(LmData.Properties.Constants.Default.DefaultFileName);
                markFile.Add(group);

                // Each of these settings receives markFile in its constructor, so they can only be
                // created after the marking file exists.
                markFile.Add(new LaserBaseSetting(markFile));
                markFile.Add(new ExternalOffsetSetting(markFile));
                markFile.Add(new GeneralSetting(markFile));
                markFile.Add(new FunctionRankSetting(markFile));
                markFile.Add(new FlyingSetting(markFile));
                markFile.Add(new FinderSetting(markFile));

                // The laser group is copied from the target machine parameters.
                markFile.LaserGroup = dstMachineParameters.LaserGroup;

                // Returning inside the using block still disposes the MachineParameterContext
                // before the caller receives the file.
                return markFile;
            }
        }

        /// <summary>
        /// The three overloads each initialize a different target from machine parameters. This one
        /// does nothing when the environment or its Compatibility section is null; otherwise it
        /// initializes the text fonts.
        /// </summary>
        internal void SetInitialValuesWithMachineParameters(EnvironmentSetting env, MachineParameters machineParameters)
        {
            if (env != null && env.Compatibility != null)
            {
                env.Compatibility.InitializeTextFonts(machineParameters);
            }
        }

        /// <summary>
        /// A null root file is ignored. Otherwise its target model name is initialized from the
        /// parameters.
        /// </summary>
        internal void SetInitialValuesWithMachineParameters(RootFile rootFile, MachineParameters machineParameters)
        {
            if (rootFile != null)
            {
                rootFile.InitializeTargetModelName(machineParameters);
            }
        }

        /// <summary>
        /// Calls Initialize on each item in order. The sequence must not be null, and an exception
        /// from one item stops the items after it.
        /// </summary>
        internal void SetInitialValuesWithMachineParameters(
            IEnumerable<IDelayInitializeItem> delayInitializeItems, MachineParameters machineParameters)
        {
            foreach (var item in delayInitializeItems)
            {
                item.Initialize(machineParameters);
            }
        }

        /// <summary>
        /// Pushes the stored current values for file number fno from the counter list into the
        /// counters of the marking file. This is the reverse direction of UpdateCounterList. It
        /// returns without change when either input is null, when the synchronizer finds no target
        /// counters, or when the list has nothing for fno.
        /// </summary>
        internal void SetCounterCurrentValues(int fno, MarkingFile markFile, CounterList counterList)
        {
            if (markFile == null || counterList == null)
            {
                return;
            }

            var funcCounters = markFile.FindCounters(false);
            var synchronizer = new CounterCurrentValueSynchronizer(funcCounters);
            if (!synchronizer.HasTargets())
            {
                return;
            }

            // Only null ends the method here; any non-null result, even an empty one, is passed to
            // Synchronize.
            var currentValues = counterList.GetCurrentValues(fno);
            if (currentValues == null)
            {
                return;
            }

            synchronizer.Synchronize(currentValues);
        }

        /// <summary>
        /// Same flow as the marking-file overload, but it fills the root file's counters from the
        /// common values, which are not tied to a file number.
        /// </summary>
        internal void SetCounterCurrentValues(RootFile rootFile, CounterList counterList)
        {
            if (rootFile == null || counterList == null)
            {
                return;
            }

            var funcCounters = rootFile.FindCounters(false);
            var synchronizer = new CounterCurrentValueSynchronizer(funcCounters);
            if (!synchronizer.HasTargets())
            {
                return;
            }

            var currentValues = counterList.GetCommonCurrentValues();
            if (currentValues == null)
            {
                return;
            }

            synchronizer.Synchronize(currentValues);
        }

        /// <summary>
        /// Brings the side lists in line with a marking file before it is archived. It records the
        /// resources the marking file references, copies counter current values from both files
        /// into the counter list, then updates the marking file's scripts. All four reference
        /// arguments are required.
        /// </summary>
        internal void PrepareArchiveFile(int fno, MarkingFile markFile, RootFile rootFile, CachedResourceInfo refResourceList, CounterList counterList)
        {
            ThrowIf.Null(markFile, "markFile");
            ThrowIf.Null(rootFile, "rootFile");
            ThrowIf.Null(refResourceList, "refResourceList");
            ThrowIf.Null(counterList, "counterList");

            refResourceList.Set(markFile);

            UpdateCounterList(counterList, fno, markFile, rootFile);

            ScriptHelper.UpdateScript(markFile);
        }

        /// <summary>
        /// Copies the function counters' current values into the counter list. Marking-file
        /// counters are stored under fno and root-file counters as the common set. A null file is
        /// skipped, and a null list does nothing. For repeated IDs only the first value is kept:
        /// IDs 3, 5, 3 with values 10, 20, 30 give {3: 10, 5: 20}.
        /// </summary>
        internal void UpdateCounterList(CounterList counterList, int fno, MarkingFile markFile, RootFile rootFile)
        {
            if (counterList != null)
            {
                if (markFile != null)
                {
                    // Values are int?, so a counter without a current value is stored as a null
                    // entry rather than left out.
                    Dictionary<int, int?> markFileCounters = new Dictionary<int, int?>();

                    foreach (FunctionCounterSetting counter in markFile.Settings.OfType<FunctionCounterSetting>())
                    {
                        if (!markFileCounters.ContainsKey(counter.ID))
                        {
                            markFileCounters.Add(counter.ID, counter.CurrentValue);
                        }
                    }
                    counterList.AddOrUpdate(fno, markFileCounters);
                }

                if (rootFile != null)
                {
                    Dictionary<int, int?> rootFileCounters = new Dictionary<int, int?>();

                    foreach (FunctionCounterSetting counter in rootFile.Settings.OfType<FunctionCounterSetting>())
                    {
                        if (!rootFileCounters.ContainsKey(counter.ID))
                        {
                            rootFileCounters.Add(counter.ID, counter.CurrentValue);
                        }
                    }
                    counterList.AddOrUpdateCommon(rootFileCounters);
                }
            }
        }

        /// <summary>
        /// Takes resources whose type supports intermediate data and skips those that already have
        /// it. It upgrades the rest in a temporary working directory and registers each upgraded
        /// resource back into the root file. It returns only the replaced resources; a null root
        /// file or resource collection gives an empty sequence.
        /// </summary>
        internal IEnumerable<ResourceFile> ReplaceToUpgradedVecExFiles(RootFile rootFile)
        {
            var resourceFiles = rootFile?.ResourceFilesInternal?.Values;
            if (resourceFiles == null)
            {
                return Enumerable.Empty<ResourceFile>();
            }

            // Materialized into an array so the loop works on a fixed snapshot while
            // rootFile.AddResource runs inside it.
            ResourceFile[] vecExFiles =
                resourceFiles
                .Where(r => r != null && r.FileType.IsIntermediateDataSupportedType())
                .ToArray();

            // The temporary directory is deleted in the finally block whether the loop completes
            // or throws.
            var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ReplaceVecExToUpgraded);
            try
            {
                var replacedFile = new List<ResourceFile>();
                foreach (var vecFile in vecExFiles)
                {
                    if (vecFile.DetermineIntermediateDataExists())
                    {
                        // すでに中間データがあるファイルは対象外
                        continue;
                    }

                    var upgradedFile = UpgradeVecExFile(vecFile, workingDir, false);
                    if (upgradedFile != null)
                    {
                        rootFile.AddResource(upgradedFile, true, false, false);

                        replacedFile.Add(upgradedFile);
                    }
                }

                // The returned resources point at their inner file paths, not into workingDir, so
                // deleting the directory in finally leaves them usable.
                return replacedFile;
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
        }

        /// <summary>
        /// Upgrades one resource using copies in workingDir, then writes the upgraded inner file
        /// back over the original inner path. It returns null and touches nothing when the resource
        /// is null, when either path is empty, when the type does not support intermediate data,
        /// when both paths are equal ignoring case, or when the upgrade fails.
        /// </summary>
        private ResourceFile UpgradeVecExFile(ResourceFile origResource, string workingDir, bool hasSizeLimit)
        {
            if (origResource == null)
            {
                return null;
            }

            string origFilePath = origResource.Filepath ?? string.Empty;
            string innerFilePath = origResource.InnerFilepath ?? string.Empty;

            if (string.IsNullOrEmpty(origFilePath) ||
                string.IsNullOrEmpty(innerFilePath) ||
                !origResource.FileType.IsIntermediateDataSupportedType() ||
                StringHelper.CompareOrdinalIgnoreCase(origFilePath, innerFilePath))
            {
                // アーカイブ対象外のファイルタイプ、もしくはインナーファイルパスが空・ファイルパスと同じの場合
                return null;
            }

            var serviceLogoReg = LogoFileRegistrationSpec.GetInstance();

            string origFileCopy = serviceLogoReg.CopyFileTo(origFilePath, workingDir, false);
            string innerFileCopy = serviceLogoReg.CopyFileTo(innerFilePath, workingDir, true);

            string figPath;
            // hasSizeLimit is passed through unchanged; ReplaceToUpgradedVecExFiles always passes
            // false.
            if (!serviceLogoReg.UpgradeVecExFile(origFileCopy, innerFileCopy, out figPath, hasSizeLimit))
            {
                return null;
            }

            // The inner file is overwritten only after a successful upgrade. Its read-only and
            // hidden attributes are cleared and it takes the original file's last write time, so
            // the pair keeps matching timestamps.
            WinFileSystemHelper.Copy(innerFileCopy, innerFilePath, true);
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(innerFilePath);
            WinFileSystemHelper.SetLastWriteTime(innerFilePath, WinFileSystemHelper.GetLastWriteTime(origFilePath));

            // The new resource keeps the original path together with the now upgraded inner path.
            return serviceLogoReg.CreateNewResource(origFilePath, string.Empty, innerFilePath);
        }

        /// <summary>
        /// For each file-system resource, any package entry with the same file type and inner file
        /// name is removed before the resource is added, so adding again replaces that entry. Null
        /// items and other types are skipped. A null sequence does nothing, but the manager is
        /// required.
        /// </summary>
        internal void AddFsysResourceFiles(IEnumerable<ResourceFile> resourceFiles, string workingDir, PackageFileManager packFileManager)
        {
            ThrowIf.Null(packFileManager, "packFileManager");

            if (resourceFiles == null)
            {
                return;
            }

            var fsysRfs = resourceFiles.Where(r => r != null && r.FileType.IsFsysResourceFileType());
            foreach (var rf in fsysRfs)
            {
                var rfType = rf.FileType;
                var rfFileName = rf.InnerFileInfo.Filename;

                packFileManager.RemoveFsysResourceFile(rfType, rfFileName);
                packFileManager.AddFsysResourceFile(rf, workingDir);
            }
        }

        /// <summary>
        /// Removal counterpart of AddFsysResourceFiles. It uses the same filter and the same key of
        /// file type plus inner file name.
        /// </summary>
        internal void RemoveFsysResourceFiles(IEnumerable<ResourceFile> resourceFiles, PackageFileManager packFileManager)
        {
            ThrowIf.Null(packFileManager, "packFileManager");

            if (resourceFiles == null)
            {
                return;
            }

            var fsysRfs = resourceFiles.Where(r => r != null && r.FileType.IsFsysResourceFileType());
            foreach (var rf in fsysRfs)
            {
                var rfType = rf.FileType;
                var rfFileName = rf.InnerFileInfo.Filename;

                packFileManager.RemoveFsysResourceFile(rfType, rfFileName);
            }
        }

        /// <summary>
        /// Collects the resource files that logo and TrueType objects in the marking file refer to,
        /// looked up by data resource key among the root file's resources. Keys that resolve to
        /// nothing are skipped, and each resource appears once, in order of first reference.
        /// refMarkFile is dereferenced directly; a null root file passes a null dictionary to
        /// GetRegisteredFile.
        /// </summary>
        internal IEnumerable<ResourceFile> FindReferenceLogoFiles(MarkingFile refMarkFile, RootFile refRootFile)
        {
            var objects = refMarkFile.FindObjects<ResourcedObjectBase>((o => o is LogoObject || o is TrueTypeObject));

            var resKeys = new List<string>(objects.Select(o => o.DataResourceKey));

            List<ResourceFile> results = new List<ResourceFile>();
            if (0 < resKeys.Count)
            {
                var serviceLogoReg = LogoFileRegistrationSpec.GetInstance();
                var refResourceFiles = refRootFile?.ResourceFilesInternal;
                foreach (var rKey in resKeys)
                {
                    var resFileType = serviceLogoReg.GetRegisteredFile(rKey, refResourceFiles);
                    // List.Contains keeps repeats out when several objects resolve to the same
                    // resource.
                    if (resFileType != null && !results.Contains(resFileType))
                    {
                        results.Add(resFileType);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Validates every name and throws a single E2112 listing all invalid names grouped by
        /// message. Nothing is thrown when every name passes. This message starts without a ruled
        /// line.
        /// </summary>
        internal void ThrowIfInvalidResourceFileNames(IEnumerable<ResourceFile> resourceFiles)
        {
            var errorMessages = ValidateResourceFileNames(resourceFiles, r => r.FileType, r => r.Filename);

            var errorMessage = FormatInvalidResourceNamesError(errorMessages.ToArray(), false);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new LaserMarkerException("E2112", LaserMarkerException.ErrorType.Error, errorMessage);
            }
        }

        /// <summary>
        /// Runs the same check over the file info list plus altpInfo, raising E2103 and starting
        /// the message with a ruled line.
        /// </summary>
        internal void ThrowIfInvalidResourceFileNames(LmFileInfoList infoList, LmAltpInfo altpInfo)
        {
            var infos = Merge(infoList, altpInfo);

            var errorMessages = ValidateResourceFileNames(infos, i => i.FileType, i => i.Filename);

            var errorMessage = FormatInvalidResourceNamesError(errorMessages.ToArray(), true);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new LaserMarkerException("E2103", LaserMarkerException.ErrorType.Error, errorMessage);
            }
        }

        /// <summary>
        /// Either argument may be null. The result then holds only the other's entries, or is
        /// empty.
        /// </summary>
        private static IEnumerable<LmFileInfo> Merge(LmFileInfoList infoList, LmAltpInfo altpInfo)
        {
            var list = new List<LmFileInfo>();
            
            if (infoList != null)
            {
                list.AddRange(infoList);
            }

            if (altpInfo != null)
            {
                list.Add(altpInfo);
            }

            return list;
        }

        /// <summary>
        /// Lazily yields (message, checked name) pairs for items whose type has validatable names.
        /// Callers materialize it with ToArray, so validation runs once. Items themselves must not
        /// be null. A null name is treated as an empty string.
        /// </summary>
        private static IEnumerable<(string, string)> ValidateResourceFileNames<T>(
            IEnumerable<T> items, Func<T, LmFileType> typeSelector, Func<T, string> nameSelector)
        {
            foreach (var item in items)
            {
                var fileType = typeSelector(item);
                if (IsValidatableResourceFileName(fileType))
                {
                    var origFileName = nameSelector(item) ?? string.Empty;
                    // The name is checked with the standard extension for its file type in place
                    // of its own. Example: a TtdFile named "a.xyz" is checked as "a" plus the
                    // extension that GetFileExtension(false) gives for TtdFile.
                    var stdFileName = ToStandardFileExtension(origFileName, fileType);

                    string errorMes;
                    if (!ResourceFileNameValidator.GetInstance().Validate(stdFileName, out errorMes, fileType))
                    {
                        yield return (errorMes, stdFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Only VecFile, JpegFile, TtdFile, AlSettingFile and font types are checked. Every other
        /// type, including the vecEx-related ones noted below, is passed over.
        /// </summary>
        private static bool IsValidatableResourceFileName(LmFileType fileType)
        {
            if (fileType == LmFileType.VecFile || fileType == LmFileType.JpegFile |
                fileType == LmFileType.TtdFile ||
                fileType == LmFileType.AlSettingFile ||
                fileType.IsFontFileType())
            {
                return true;
            }

            // "vecEx"関連のファイルタイプは、拡張子から決められないため除外する。

            return false;
        }

        /// <summary>
        /// An empty name stays empty rather than becoming a bare extension.
        /// </summary>
        private static string ToStandardFileExtension(string fileName, LmFileType fileType)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            return PathHelper.GetFileNameWithoutExtension(fileName) + fileType.GetFileExtension(false);
        }

        /// <summary>
        /// Builds the error text: one block per distinct message, in order of first appearance.
        /// Each block holds the message, a blank line, the file label with a colon, and one line
        /// per name indented by one space. Returns an empty string when there are no errors, which
        /// callers take as the signal not to throw.
        /// </summary>
        private static string FormatInvalidResourceNamesError(IEnumerable<(string, string)> errorMessages, bool addRuledLine)
        {
            // Count() enumerates the input. Callers pass an array, so validation is not run a
            // second time.
            if (0 >= errorMessages.Count())
            {
                return string.Empty;
            }

            var results = errorMessages.GroupBy(i => i.Item1);

            string ruledLine = new string('-', 50);
            var sb = new StringBuilder();

            bool first = true;
            foreach (var r in results)
            {
                if (first)
                {
                    first = false;

                    if (addRuledLine)
                    {
                        sb.AppendLine(ruledLine);
                    }
                }
                else
                {
                    // The previous block's last name has no line end yet. This AppendLine finishes
                    // it, so blocks are separated by a 50-dash ruled line with no blank line
                    // before it. addRuledLine adds one more ruled line ahead of the first block.
                    sb.AppendLine().AppendLine(ruledLine);
                }

                var items = r.Select(i => " " + i.Item2);

                sb.AppendLine(r.Key).AppendLine()
                    .AppendLine(LmData.Properties.Resources.RES_File + ":")
                    .Append(string.Join(Environment.NewLine, items));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Counts non-null resources whose type is a file-system file type and throws E2124 when
        /// the count exceeds the configured maximum. A count equal to the maximum passes, and a
        /// null sequence counts as zero.
        /// </summary>
        internal void ThrowIfInvalidResourceFileCount(IEnumerable<ResourceFile> resourceFiles)
        {
            int fsysFileCount = (resourceFiles != null) ?
                resourceFiles.Count(r => r != null && r.FileType.IsFsysFileType()) : 0;

            if (LmData.Properties.Constants.Default.ResourceFileCountMax < fsysFileCount)
            {
                throw new LaserMarkerException("E2124", LaserMarkerException.ErrorType.Error);
            }
        }

        /// <summary>
        /// For each font resource, regenerates the font file from whichever of its two paths exists
        /// when the other is missing. If both exist or neither exists, no path is chosen and
        /// nothing is generated. A generation failure throws InvalidOperationException and stops
        /// the remaining fonts.
        /// </summary>
        internal void MakeMissingFontFiles(IEnumerable<ResourceFile> resourceFiles)
        {
            if (resourceFiles == null)
            {
                return;
            }

            var fontFiles = resourceFiles.Where(r => r != null && r.FileType.IsFontFileType());
            foreach (var f in fontFiles)
            {
                var origPath = f.Filepath;
                var innerPath = f.InnerFilepath;

                // Fontディレクトリからフォントファイルを作成するため、元のファイルパスを取得する。
                string fontFilePath = string.Empty;

                if (!WinFileSystemHelper.FileExists(origPath))
                {
                    fontFilePath = innerPath;
                }
                else if (!WinFileSystemHelper.FileExists(innerPath))
                {
                    fontFilePath = origPath;
                }

                // パスがからの場合は、出力処理をするファイルが存在しないため抜ける。
                if (WinFileSystemHelper.FileExists(fontFilePath))
                {
                    // Generation reads from the directory of the chosen file and uses the resource
                    // key as the relative path.
                    string sourceDir = Path.GetDirectoryName(fontFilePath);
                    var relPath = f.Key;
                    string outputDir;
                    string outputFileName;

                    if (!FontFileGenerator.GetInstance().Generate(fontFilePath, sourceDir, relPath, out outputDir, out outputFileName))
                    {
                        throw new InvalidOperationException("Failed to generate font file.");
                    }
                }
            }
        }

        /// <summary>
        /// Creates a root file stamped with dateModified and the model name, with DateFontChanged
        /// set to the current local time, then initializes its target model name.
        /// </summary>
        internal RootFile CreateDefaultRootFile(DateTime dateModified, MachineParameters machineParameters)
        {
            ThrowIf.Null(machineParameters, "machineParameters");

            RootFile rootFile = new RootFile(dateModified, machineParameters.ModelName)
            {
                DateFontChanged = DateTime.Now,
            };

            SetInitialValuesWithMachineParameters(rootFile, machineParameters);

            return rootFile;
        }

        /// <summary>
        /// Builds an environment setting with either the default auth file or an empty one. It
        /// initializes the text fonts from the machine parameters and fills empty system info model
        /// types with the model name.
        /// </summary>
        internal EnvironmentSetting CreateDefaultEnvironmentSetting(
           MachineParameters machineParameters, bool needsDefaultAuthFile)
        {
            ThrowIf.Null(machineParameters, "machineParameters");

            EnvironmentSetting environment = new EnvironmentSetting(null);

            if (needsDefaultAuthFile)
            {
                environment.SetAuthFile(AuthFile.CreateDefaultFile(null));
            }
            else
            {
                environment.SetAuthFile(AuthFile.CreateEmptyFile());
            }

            SetInitialValuesWithMachineParameters(environment, machineParameters);

            SetSystemInfoModelTypeIfEmpty(environment.SystemInfoSetting, machineParameters.ModelName);

            return environment;
        }

        /// <summary>
        /// All four model type fields are set together, and only when ModelType is empty. A
        /// non-empty ModelType is never overwritten, even if the other three are empty.
        /// </summary>
        internal void SetSystemInfoModelTypeIfEmpty(SystemInfo systemInfo, string modelName)
        {
            ThrowIf.Null(systemInfo, "systemInfo");
            ThrowIf.NullOrEmpty(modelName, "modelName");

            // モデルタイプ系が空の場合はコントロールホストから作成された場合。
            // 新規作成時に navirc 側で用いているモデル種別を設定する。
            if (string.IsNullOrEmpty(systemInfo.ModelType))
            {
                systemInfo.ModelType = modelName;
                systemInfo.HeadModelType = modelName;
                systemInfo.MainModelType = modelName;
                systemInfo.OscillatorModelType = modelName;
            }
        }

        /// <summary>
        /// True for any non-empty version text; the text itself is not examined.
        /// </summary>
        internal bool IsCreatedFromControlHost(string mainVersion)
        {
            return !string.IsNullOrEmpty(mainVersion);
        }

        /// <summary>
        /// Both arguments are required. The system info is reset through
        /// InitializeFieldsWithoutModelType and the version info through InitializeFields.
        /// </summary>
        internal void WashSystemInfo(SystemInfo systemInfo, VersionInfo versionInfo)
        {
            ThrowIf.Null(systemInfo, "systemInfo");
            ThrowIf.Null(versionInfo, "versionInfo");

            systemInfo.InitializeFieldsWithoutModelType();
            versionInfo.InitializeFields();
        }

        /// <summary>
        /// Writes zero at every address from GetWashingSystemConfigAddress in the reserve setting.
        /// WashSystemConfig zeroes the same list in the raw config data, so both are washed alike.
        /// </summary>
        internal void WashSystemReserve(SystemReserveSetting systemReserve)
        {
            ConfigAddr[] addrs = GetWashingSystemConfigAddress();

            foreach (var addr in addrs)
            {
                SystemConfigHelper.SetValue(systemReserve, addr, 0u, false);
            }
        }

        internal void WashSystemConfig(SystemConfig systemConfig)
        {
            ThrowIf.Null(systemConfig, "systemConfig");

            ConfigAddr[] addrs = GetWashingSystemConfigAddress();
            // The accessor writes into systemConfig.Data, so the zeroing lands in the config
            // object passed in.
            var dataAccessor = new SystemConfigAccessor(systemConfig.Data);
            foreach (var addr in addrs)
            {
                dataAccessor.SetData(addr, 0u);
            }
        }

        /// <summary>
        /// Builds a new array on each call, so a caller that changes it cannot affect later washes.
        /// The entries are zeroed in the order listed.
        /// </summary>
        private ConfigAddr[] GetWashingSystemConfigAddress()
        {
            ConfigAddr[] addrs =
            {
                (ConfigAddr)2628,
                (ConfigAddr)2632,
                (ConfigAddr)2636,
                (ConfigAddr)2640,
                (ConfigAddr)2624,
                (ConfigAddr)2648,
                (ConfigAddr)2652,
                (ConfigAddr)2644,
                (ConfigAddr)52,
                (ConfigAddr)48,
                (ConfigAddr)2660,
                (ConfigAddr)2664,
                (ConfigAddr)2668,
                (ConfigAddr)2672,
                (ConfigAddr)2656,
                (ConfigAddr)2680,
                (ConfigAddr)2684,
                (ConfigAddr)2676,
                (ConfigAddr)4032,
                (ConfigAddr)4040,
                (ConfigAddr)4048,
                (ConfigAddr)4044,
                (ConfigAddr)56,
                (ConfigAddr)4064,
                (ConfigAddr)4072,
                (ConfigAddr)4080,
                (ConfigAddr)4076,
                (ConfigAddr)60,
                (ConfigAddr)2716,
                (ConfigAddr)4296,
                (ConfigAddr)4300,
                (ConfigAddr)4304,
                (ConfigAddr)4308,
                (ConfigAddr)4292,
                (ConfigAddr)4316,
                (ConfigAddr)4320,
                (ConfigAddr)4312,
                (ConfigAddr)4096,
                (ConfigAddr)4104,
                (ConfigAddr)4108,
                (ConfigAddr)4112,
                (ConfigAddr)4116,
                (ConfigAddr)2708,
                (ConfigAddr)2164
            };

            return addrs;
        }

        /// <summary>
        /// Drops cached resource keys for every file number except fileNo. The keys for fileNo must
        /// be read before Clear, or they would be lost; they are then stored again.
        /// </summary>
        internal void WashReferenceResourceList(LmCore.Session.CachedResourceInfo refResourceList, int fileNo)
        {
            if (refResourceList != null)
            {
                var currentResourceKeys = refResourceList.Get(fileNo);

                refResourceList.Clear();

                // fileNo のキャッシュを保つ。
                refResourceList.Set(currentResourceKeys);
            }
        }

        /// <summary>
        /// Keeps only the counter values for fileNo and, when withCommon is true, the common
        /// values, reading both before Clear. When withCommon is false, null is passed to
        /// AddOrUpdateCommon.
        /// </summary>
        internal void WashCounterList(CounterList counterList, int fileNo, bool withCommon)
        {
            if (counterList != null)
            {
                var currentValues = counterList.GetCurrentValues(fileNo);

                IDictionary<int, int?> commonCounters = null;
                if (withCommon)
                {
                    commonCounters = counterList.GetCommonCurrentValues();
                }

                counterList.Clear();

                // 共通カウンタか fileNo に該当するデータを保つ。
                counterList.AddOrUpdateCommon(commonCounters);
                counterList.AddOrUpdate(fileNo, currentValues);
            }
        }

        /// <summary>
        /// Both overloads build a checker that does not force the version or system configuration
        /// limits. This one carries the host version text and reserve setting; the other uses an
        /// empty version and no reserve.
        /// </summary>
        internal IFunctionLimitChecker CreateFunctionLimitChecker(MachineParameters machineParameters, string hostVersion, SystemReserveSetting systemReserve)
        {
            ThrowIf.Null(machineParameters, "machineParameters");

            var checker = new FunctionLimitChecker()
            {
                MachineParams = machineParameters,
                HostVersionText = hostVersion,
                IsForceVersionLimit = false,
                SysReserve = systemReserve,
                IsForceSysConfLimit = false,
            };

            return checker;
        }

        internal IFunctionLimitChecker CreateFunctionLimitChecker(MachineParameters machineParameters)
        {
            ThrowIf.Null(machineParameters, "machineParameters");

            var checker = new FunctionLimitChecker()
            {
                MachineParams = machineParameters,
                HostVersionText = string.Empty,
                IsForceVersionLimit = false,
                SysReserve = null,
                IsForceSysConfLimit = false,
            };

            return checker;
        }

        /// <summary>
        /// Filters the root file with the default invalidate behavior, then the environment, and
        /// appends both outcomes into one result. Only the checker is null-checked here.
        /// </summary>
        internal LmCore.Utility.MarkingDataFilterResults Filter(
            LmCore.MarkingData.RootFile rootFile,
            LmCore.MarkingData.EnvironmentSetting envSetting, IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(funcLimChecker, "funcLimChecker");

            LmCore.DataInvalidation.MarkingDataFilter filter = new LmCore.DataInvalidation.MarkingDataFilter(funcLimChecker);
            LmCore.Utility.MarkingDataFilterResults results = new LmCore.Utility.MarkingDataFilterResults();

            results.Append(filter.FilterRootFile(rootFile, RootFileInvalidateBehavior.Default));
            results.Append(filter.FilterEnvironment(envSetting));

            return results;
        }

        /// <summary>
        /// Root-file-only variant of the method above.
        /// </summary>
        internal LmCore.Utility.MarkingDataFilterResults Filter(
            RootFile rootFile, IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(funcLimChecker, "funcLimChecker");

            LmCore.DataInvalidation.MarkingDataFilter filter = new LmCore.DataInvalidation.MarkingDataFilter(funcLimChecker);
            LmCore.Utility.MarkingDataFilterResults results = new LmCore.Utility.MarkingDataFilterResults();

            results.Append(filter.FilterRootFile(rootFile, RootFileInvalidateBehavior.Default));

            return results;
        }

        /// <summary>
        /// Builds a complete default package in memory and in workingDir for the target model. It
        /// contains a root file, CommentPackage backup info, an environment with an empty auth
        /// file, and one Basic marking file as file number 0. workingDir must already exist.
        /// </summary>
        internal ArchivedFileLocalData CreateDefaultArchivedMarkingFile(MachineParameters dstMachineParameters, string workingDir)
        {
            ThrowIf.Null(dstMachineParameters, "dstMachineParameters");
            ThrowIf.DirectoryNotFound(workingDir, "workingDir");

            // MachineParameterImplement.Instance の値を参照するクラスへの呼び出しがあるため、
            // 引数の machineParameters の値を MachineParameterImplement.Instance に設定する。
            using (new MachineParameterContext(dstMachineParameters))
            {
                string modelName = dstMachineParameters.ModelName;

                PackageFileList packList = new PackageFileList();
                LmFileInfoList lmFileList = new LmFileInfoList();
                CounterList counters = new CounterList();
                CachedResourceInfo refLogos = new CachedResourceInfo();
                
                PackageFileManager packFileManager = new PackageFileManager(packList, lmFileList);

                RootFile rootFile = CreateDefaultRootFile(DateTime.Now, dstMachineParameters);

                // The backup info carries the current NAVI and spec versions and the marking file
                // format version. It has no creation time, is not marked as created from a control
                // host, and has an empty comment and marker name.
                var backupInfo = new BackupInfo(NaviFileType.CommentPackage, modelName, NaviVersion.Current, SpecVersion.Current);
                backupInfo.SetFileVersion(MarkFileSpec.FILE_VERSION);
                backupInfo.SetCreationTime(null);
                backupInfo.SetIsCreatedFromControlHost(false);
                backupInfo.SetComment(string.Empty);
                backupInfo.SetMarkerName(string.Empty);

                EnvironmentSetting environment = CreateDefaultEnvironmentSetting(dstMachineParameters, false);

                // Basic is used directly, without reading the platform compatible mode as
                // CreateNewMarkingFile(string) does.
                MarkingFile markFile = CreateNewMarkingFile(dstMachineParameters, ObjectGroupType.Basic);
                int fno = 0;
                // The counter list and reference cache are filled from the new files and then
                // washed down to file number 0. Common counters are dropped because withCommon is
                // false.
                PrepareArchiveFile(fno, markFile, rootFile, refLogos, counters);
                WashReferenceResourceList(refLogos, fno);
                WashCounterList(counters, fno, false);
                // The root file's file number is passed to AddMarkingFile as its version argument.
                int ver = rootFile.FileInfo.Fileno;
                // Any existing entry for file 0 is removed first, so the add always replaces.
                packFileManager.RemoveMarkingFile(fno);
                packFileManager.AddMarkingFile(fno, markFile, workingDir, ver, true);

                // The sample logo is added only when it exists in the default logo directory and
                // is not yet registered. It is copied into workingDir with its original timestamp
                // and registered from there.
                string logoFileName = "sample.vec";
                string origLogoFilePath = Path.Combine(SystemDirectory.GetDefaultLogoDirectoryPath(), logoFileName);

                if (!string.IsNullOrEmpty(origLogoFilePath) && File.Exists(origLogoFilePath))
                {
                    var serviceLogoReg = LogoFileRegistrationSpec.GetInstance();

                    var refResourceFiles = rootFile.ResourceFilesInternal ?? new Dictionary<string, ResourceFile>();
                    ResourceFile registeredLogo = serviceLogoReg.GetRegisteredFile(logoFileName, refResourceFiles);
                    if (registeredLogo == null)
                    {
                        // サンプルロゴファイルが未登録なら格納する。
                        var modifiedTime = File.GetLastWriteTime(origLogoFilePath);

                        string transferredLogoPath = Path.Combine(workingDir, logoFileName);

                        // 常に上書きコピーをするため事前にコピー先のファイルを削除する。
                        WinFileSystemHelper.DeleteFile(transferredLogoPath);

                        WinFileSystemHelper.Copy(origLogoFilePath, transferredLogoPath, true);
                        WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(transferredLogoPath);
                        WinFileSystemHelper.SetLastWriteTime(transferredLogoPath, modifiedTime);

                        var logoRf = serviceLogoReg.CreateNewResource(transferredLogoPath, string.Empty, string.Empty);
                        rootFile.AddResource(logoRf, true, false, false);
                    }
                }

                // The root file is filtered against the limits of the target machine parameters
                // before its resources are written.
                IFunctionLimitChecker funcLimChecker = CreateFunctionLimitChecker(dstMachineParameters);
                Filter(rootFile, funcLimChecker);

                var funcResults = new MarkingDataFilterResults();

                var rfs = rootFile.ResourceFilesInternal?.Values;
                var fsysRfs = rfs ?? Enumerable.Empty<ResourceFile>();
                // File-system resources, including a sample logo added above, are written to the
                // package before the root file itself.
                AddFsysResourceFiles(fsysRfs, workingDir, packFileManager);

                packFileManager.AddLmRootFile(rootFile, workingDir, false, false);

                // The result carries the washed counter and reference lists, and SetAltpInfo
                // receives null.
                ArchivedFileLocalData archivedFile = new ArchivedFileLocalData();
                archivedFile.SetBackupInfo(backupInfo);
                archivedFile.SetPackageFileList(packList);
                archivedFile.SetLmFileInfoList(lmFileList);
                archivedFile.SetAltpInfo(null);
                archivedFile.SetEnvironmentSetting(environment);
                archivedFile.SetRootFile(rootFile);
                archivedFile.SetFilterResults(funcResults);
                archivedFile.SetReferenceResourceList(refLogos);
                archivedFile.SetCounterList(counters);

                return archivedFile;
            }
        }

        /// <summary>
        /// Removes resources whose key is null or empty, whose value is null, or which are font
        /// files the given NAVI version cannot use. Keys are collected with ToArray before removal
        /// because FindUnsupportedFontFiles walks the same dictionary lazily.
        /// </summary>
        internal void RemoveUnsupportedFontFiles(RootFile rootFile, NaviVersion naviVersion)
        {
            var resourceFiles = rootFile?.ResourceFilesInternal;
            if (resourceFiles != null)
            {
                var keys = FindUnsupportedFontFiles(resourceFiles, naviVersion).ToArray();

                foreach (var key in keys)
                {
                    resourceFiles.Remove(key);
                }
            }
        }

        private IEnumerable<string> FindUnsupportedFontFiles(IDictionary<string, ResourceFile> resourceFiles, NaviVersion naviVersion)
        {
            ThrowIf.Null(resourceFiles, "resourceFiles");

            bool isGbFontSupportedVer = IsGbFontSupportedVersion(naviVersion);

            foreach (var kv in resourceFiles)
            {
                var rf = kv.Value;
                var rfKey = kv.Key;

                // キーやリソースファイルが null や空の場合は取り除く。
                if (string.IsNullOrEmpty(rfKey) || rf == null)
                {
                    yield return rfKey;
                    continue;
                }

                if (IsFontFileToRemove(rf, isGbFontSupportedVer))
                {
                    yield return rfKey;
                }
            }
        }

        /// <summary>
        /// A font resource is removed when the slot number taken from its key is not a supported
        /// font, or when it is a GB font and the version lacks GB support. Non-font resources
        /// always return false here.
        /// </summary>
        private bool IsFontFileToRemove(ResourceFile resourceFile, bool isGbFontSupportedVer)
        {
            ThrowIf.Null(resourceFile, "resourceFile");

            if (!resourceFile.FileType.IsFontFileType())
            {
                return false;
            }

            var slotNumber = FontSlot.ConvertToSlotNumber(resourceFile.Key);
            if (!FontSlot.IsSupportedFont(slotNumber))
            {
                return true;
            }

            return !isGbFontSupportedVer && FontSlot.IsGbFont(slotNumber);
        }

        /// <summary>
        /// Example: 1.4.0 compares Equal and 1.5.0 compares New, and both give true. 1.3.9 falls
        /// into the default branch and gives false.
        /// </summary>
        private bool IsGbFontSupportedVersion(NaviVersion naviVersion)
        {
            ThrowIf.Null(naviVersion, "naviVersion");

            // GB フォントに対応した最小バージョンは 1.4.0。
            var gbFontSupportedVersion = new ComponentVersion(1, 4, 0);

            switch (ComponentVersionComparer.Compare(naviVersion.ToComponentVersion(), gbFontSupportedVersion))
            {
                case VersionCompareResult.Equal:
                case VersionCompareResult.New:
                    return true;
                default:
                    return false;
            }
        }
    }
}
