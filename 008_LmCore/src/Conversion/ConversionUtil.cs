/*
 * Classifies a path as one of the known compatible file or backup-directory types and routes
 * queries about it to the matching reader. ConvertToFileType is the common first step. The
 * backup-name, model-name, serial-number and composition queries all switch on its result and
 * return a neutral value for types they don't handle. Model-name lists come from the two singleton
 * machine-parameter lists, which also decide the compatible VEC scale and narrow the selectable
 * target machines. One shared instance is created lazily through GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion
{
    public class ConversionUtil
    {
        [DebuggerStepThrough]
        private ConversionUtil()
        {
        }

        [DebuggerStepThrough]
        public static ConversionUtil GetInstance()
        {
            // The instance is created on the first call, and the same one is returned afterwards.
            return instance ?? (instance = new ConversionUtil());
        }

        /// <summary>
        /// UnknownFile is the "unrecognised" result: for a path whose kind can't be determined,
        /// a directory whose parent name doesn't match, or a file with an unknown extension.
        /// </summary>
        public NaviFileType ConvertToFileType(string path)
        {
            var resultType = NaviFileType.UnknownFile;
            // PathIsDirectory returns a nullable flag; null skips both branches and leaves the
            // result at UnknownFile.
            var isDirectory = WinFileSystemHelper.PathIsDirectory(path);
            if (isDirectory != null)
            {
                // ディレクトリの場合
                if ((bool)isDirectory)
                {
                    var daryDirs = new[]
                    {
                        NaviFileType.SolsaviaBkupDirectory,
                        NaviFileType.SolsaviaBackupDirectory
                    };

                    var dirInfo = new System.IO.DirectoryInfo(path);
                    // PLTディレクトリはマーキング名フォルダの中にある。
                    var markingDirName = dirInfo.Parent?.Name ?? string.Empty;
                    // The directory's own name is not checked. Its parent's name is compared,
                    // ignoring case, with each backup type's directory name, and the first match
                    // wins. A directory with no parent stays UnknownFile.
                    if (!string.IsNullOrEmpty(markingDirName))
                    {
                        foreach (var fileType in daryDirs)
                        {
                            if (StringHelper.CompareOrdinalIgnoreCase(fileType.GetDirectoryName(), markingDirName))
                            {
                                resultType = fileType;
                                break;
                            }
                        }
                    }
                }
                // ファイルの場合
                else
                {
                    var daryFiles = new[]
                    {
                        NaviFileType.NlmFile,
                        NaviFileType.ZlmFile
                    };

                    // Only the extension decides a file's type, compared ignoring case, so any
                    // file carrying a known extension is classified as that format.
                    var ext = PathHelper.GetExtension(path);
                    foreach (var fileType in daryFiles)
                    {
                        if (StringHelper.CompareOrdinalIgnoreCase(fileType.GetFileExtension(), ext))
                        {
                            resultType = fileType;
                            break;
                        }
                    }
                }
            }

            return resultType;
        }


        public string GetBackupName(string path)
        {
            var backupName = string.Empty;
            // Types without a reader, including UnknownFile, leave the empty string.
            switch (ConvertToFileType(path))
            {
                case NaviFileType.NlmFile:
                case NaviFileType.ZlmFile:
                    backupName = CompatibleMarkingFileReader.GetBackupName(path);
                    break;
                case NaviFileType.SolsaviaBackupDirectory:
                case NaviFileType.SolsaviaBkupDirectory:
                    backupName = CompatibleBackupFileReader.GetBackupName(path);
                    break;
            }

            return backupName;
        }

        public IEnumerable<string> GetAllModelNames()
        {
            var nlmModelNames = GetModelNames(NaviFileType.NlmFile);
            var zlmModelNames = GetModelNames(NaviFileType.ZlmFile);
            // The two lists are joined with the NlmFile names first, and duplicates are dropped
            // ignoring case; the query is lazy, so it runs when the caller enumerates it.
            return nlmModelNames.Concat(zlmModelNames).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<string> GetModelNames(NaviFileType fileType)
        {
            CompatibleMachineParameters machineInfoList = null;
            // Each backup-directory type shares the machine list of its file format; any other
            // type has no list and yields an empty sequence.
            switch (fileType)
            {
                case NaviFileType.NlmFile:
                case NaviFileType.SolsaviaBkupDirectory:
                    machineInfoList = Nlm.LmdauMachineParameters.GetInstance();
                    break;
                case NaviFileType.ZlmFile:
                case NaviFileType.SolsaviaBackupDirectory:
                    machineInfoList = Zlm.LmuMachineParameters.GetInstance();
                    break;
            }

            return machineInfoList?.GetModelNames() ?? Enumerable.Empty<string>();
        }

        public IEnumerable<MachineParameters> GetCompatibleTargetModels(IEnumerable<string> srcModelNames)
        {
            var selectableParams = MachineParameterProvider.GetInstance().GetSelectableMachines();
            var zlmModelNames = GetModelNames(NaviFileType.ZlmFile);

            // Narrowing happens only when the source names contain the first name of the ZlmFile
            // model list, compared with default case-sensitive equality. In that case, only
            // machines whose model name starts with the series constant remain.
            if (!srcModelNames.IsNullOrEmpty()
                && !zlmModelNames.IsNullOrEmpty()
                && srcModelNames.Contains(zlmModelNames.First()))
            {
                selectableParams = selectableParams.Where(model => model.ModelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpZv));
            }
            // ToArray runs the query once, so callers get a fixed snapshot.
            return selectableParams.ToArray();
        }

        public uint GetCompatibleVecScale(string modelName)
        {
            uint? vecX = null;

            var nlmModelNames = GetModelNames(NaviFileType.NlmFile);
            if (nlmModelNames.Contains(modelName))
            {
                var lmdauMachineParameters = Nlm.LmdauMachineParameters.GetInstance();
                vecX = lmdauMachineParameters.GetCompatibleVecScale(modelName);
            }

            var zlmModelNames = GetModelNames(NaviFileType.ZlmFile);
            // Both lists are checked in turn, so a name present in both gets the scale from the
            // ZlmFile list.
            if (zlmModelNames.Contains(modelName))
            {
                var lmuMachineParameters = Zlm.LmuMachineParameters.GetInstance();
                vecX = lmuMachineParameters.GetCompatibleVecScale(modelName);
            }

            // If neither list knows the name, vecX stays null and NotSupportedException is thrown.
            if (vecX == null)
            {
                throw new NotSupportedException("指定された機種のVEC倍率が見つかりませんでした。");
            }
            return (uint)vecX;
        }

        public string GetModelName(string path)
        {
            var modelName = string.Empty;
            switch (ConvertToFileType(path))
            {
                case NaviFileType.NlmFile:
                case NaviFileType.ZlmFile:
                    modelName = CompatibleMarkingFileReader.GetModelName(path);
                    break;
                case NaviFileType.SolsaviaBackupDirectory:
                case NaviFileType.SolsaviaBkupDirectory:
                    modelName = CompatibleBackupFileReader.GetModelName(path);
                    break;
            }

            return modelName;
        }

        public string GetSerialNumber(string path)
        {
            var serialNo = string.Empty;
            // Only backup directories carry a serial number; every other listed type, and any
            // unlisted one, returns an empty string.
            switch (ConvertToFileType(path))
            {
                case NaviFileType.SolsaviaBackupDirectory:
                case NaviFileType.SolsaviaBkupDirectory:
                    serialNo = CompatibleBackupFileReader.GetSerialNumber(path);
                    break;
                case NaviFileType.UnknownFile:
                case NaviFileType.NlmFile:
                case NaviFileType.Lmp:
                case NaviFileType.ZlmFile:
                case NaviFileType.LmTarget:
                    break;
            }
            return serialNo;
        }

        public bool IsValidFileComposition(string path)
        {
            var result = true;
            // Validity is checked only for backup directories; every other path, including
            // unrecognised ones, counts as valid.
            switch (ConvertToFileType(path))
            {
                case NaviFileType.SolsaviaBackupDirectory:
                case NaviFileType.SolsaviaBkupDirectory:
                    result = CompatibleBackupFileReader.IsValidFileComposition(path);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Backing field for GetInstance; null until the first call.
        /// </summary>
        private static ConversionUtil instance = null;
    }
}
