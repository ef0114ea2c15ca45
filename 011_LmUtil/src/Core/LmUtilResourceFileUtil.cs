/*
 * Helps add logo and font resource files to a marker through LmUtilFileManager and find font files
 * by slot number or wildcard pattern. An add runs its checks in a fixed order: the resource-file
 * count limit, then cluster capacity, then, for fonts only, the font-slot update. Only after these
 * does it copy the file into the send folder and call SendFile, and the first step that fails
 * decides the ResultCode. The class keeps no state of its own beyond a singleton instance that is
 * created on the first GetInstance call.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace LmUtil.Core
{
    internal class LmUtilResourceFileUtil
    {
        #region Constructor and destructor

        private LmUtilResourceFileUtil() { }

        #endregion
        #region Operation

        internal static LmUtilResourceFileUtil GetInstance()
        {
            return instance ?? (instance = new LmUtilResourceFileUtil());
        }

        /// <summary>
        /// Lazy: yields the Filepath of VecFile entries only, in input order, and reads the input
        /// only while the result is enumerated.
        /// </summary>
        internal static IEnumerable<string> TakeVecFilePath(IEnumerable<ResourceFile> resourceFiles)
        {
            foreach (ResourceFile file in resourceFiles)
            {
                if (LmFileType.VecFile == file.FileType)
                {
                    yield return file.Filepath;
                }
            }
        }

        internal static bool ValidateVecFileContents(string path)
        {
            uint numPrimitives;
            // The primitive count from the validator is discarded; only pass or fail is returned.
            return VecFileHelper.ValidateVecFile(path, out numPrimitives);
        }

        internal ResultCode AddLogo(LmUtilFileManager fileManager, string workingDirPath, ResourceFile addingFile)
        {
            if (!ValidateResourceFileCount(fileManager, new ResourceFile[] { addingFile }))
            {
                return ResultCode.ExceedNumOfFile;
            }

            if (!ClusterCapacityCheckerFacade.HasCapacity((FileManager)fileManager, addingFile))
            {
                return ResultCode.ExceedClusterCapacity;
            }

            if (!AddResourceCore(fileManager, workingDirPath, addingFile))
            {
                return ResultCode.FailedSendingFile;
            }

            return ResultCode.OK;
        }

        internal ResultCode AddFont(LmUtilFileManager fileManager, string workingDirPath, ResourceFile addingFile)
        {
            if (!ValidateResourceFileCount(fileManager, new ResourceFile[] { addingFile }))
            {
                return ResultCode.ExceedNumOfFile;
            }

            if (!ClusterCapacityCheckerFacade.HasCapacity((FileManager)fileManager, addingFile))
            {
                return ResultCode.ExceedClusterCapacity;
            }

            // The slot is updated before the file is sent, so if the send fails afterwards this
            // update has already been made; both failures report FailedSendingFile.
            if (!fileManager.UpdateFontSlot(addingFile))
            {
                return ResultCode.FailedSendingFile;
            }

            if (!AddResourceCore(fileManager, workingDirPath, addingFile))
            {
                return ResultCode.FailedSendingFile;
            }

            return ResultCode.OK;
        }

        #endregion
        #region Inquiry
        /// <summary>
        /// Lazy; yields each font entry whose key equals slotNo, which may be none.
        /// </summary>
        internal IEnumerable<KeyValuePair<int, LmFileInfo>> FindFontFiles(LmUtilFileManager fileManager, int slotNo)
        {
            foreach (KeyValuePair<int, LmFileInfo> fileInfo in fileManager.GetFontFileInfos())
            {
                if (fileInfo.Key == slotNo)
                {
                    yield return fileInfo;
                }
            }
        }

        internal IList<KeyValuePair<int, LmFileInfo>> FindFontFiles(LmUtilFileManager fileManager, string pattern)
        {
            pattern = System.Text.RegularExpressions.Regex.Escape(pattern); // 特殊文字が含まれるリソースファイルを対応するため、メタ文字をエスケープ
            pattern = pattern.Replace("\\?", ".").Replace("\\*", ".*"); // または代替文字(?, *)をRegexの表記に置換
            // Anchoring makes the pattern match the whole name, e.g. "ab*" becomes ^ab.*$, which
            // matches "abc" but not "xabc".
            pattern = "^" + pattern + "$";

            // Matching ignores case.
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            List<KeyValuePair<int, LmFileInfo>> result = new List<KeyValuePair<int, LmFileInfo>>();

            foreach (KeyValuePair<int, LmFileInfo> pair in fileManager.GetFontFileInfos())
            {
                // The name that is matched is built from the slot key, not from the stored file
                // name.
                string cnvName = FontSlot.ConvertToDisplayName(FontSlot.ConvertToSlotKey(pair.Key));

                if (regex.IsMatch(cnvName))
                {
                    result.Add(pair);
                }
                else
                {
                    int i;
                    if (int.TryParse(cnvName, out i)) // リソースファイル名が数字の場合パターンの完全一致または包含判定
                    {
                        // A numeric name gets a second try in its plain int form, but only when
                        // the converted pattern has no .*, which any * in the input produces; e.g.
                        // a name "007" fails ^7$ but parses to 7, and "7" matches.
                        if (!pattern.Contains(".*") && regex.IsMatch(i.ToString()))
                        {
                            result.Add(pair);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// A false from RetrieveFile gives FileNotExist, and any exception gives FailedGettingFile.
        /// </summary>
        internal ResultCode RetrieveFile(LmUtilFileManager fileManager, string path, LmFileInfo fileInfo)
        {
            ResultCode result = ResultCode.OK;
            try
            {
                if (!fileManager.RetrieveFile(path, fileInfo))
                {
                    result = ResultCode.FileNotExist;
                }
            }
            catch
            {
                result = ResultCode.FailedGettingFile;
            }
            return result;
        }

        /// <summary>
        /// Keeps the stored base name but takes the extension from the file type, so a stored
        /// extension that differs is replaced.
        /// </summary>
        internal static string BuildPublicFileName(LmFileInfo fileInfo)
        {
            string name = Path.GetFileNameWithoutExtension(fileInfo.Filename);
            string extension = fileInfo.FileType.GetFileExtension(false);
            return name + extension;
        }

        #endregion
        #region Internal and private methods

        internal bool ValidateResourceFileCount(LmUtilFileManager fileManager, IEnumerable<ResourceFile> addingFiles)
        {
            // Files whose names are already on the marker, compared ordinally and ignoring case,
            // add nothing to the total; e.g. with 3 registered and a maximum of 4, adding "B" and
            // "A" where "a" exists gives 3 + 1 = 4, which passes.
            IEnumerable<LmFileInfo> res = fileManager.GetResourceFileInfos();
            int count = res.Count();

            int num = 0;
            // With nothing registered, every adding file counts. Duplicate names within
            // addingFiles are counted each time in both branches.
            if (count == 0)
            {
                num = addingFiles.Count();
            }
            else foreach (ResourceFile file in addingFiles)
            {
                string fileName = file.InnerFileInfo.Filename;
                if (!res.Any(r => StringHelper.CompareOrdinalIgnoreCase(r.Filename, fileName)))
                {
                    num++;
                }
            }

            return LmData.Properties.Constants.Default.ResourceFileCountMax >= (count + num);
        }

        private bool AddResourceCore(LmUtilFileManager fileManager, string workingDirPath, ResourceFile resource)
        {
            // A failure to create the folder throws here, outside the try, so it reaches the
            // AddLogo or AddFont caller instead of returning false.
            string sendDir = LmUtilSystemDirectory.CreateSubDirectory(workingDirPath, LmUtilSystemDirectory.SendingDirName);

            try
            {
                string filepath = System.IO.Path.Combine(sendDir, resource.InnerFileInfo.Filename);
                // An earlier copy is removed first, because File.Copy without overwrite fails on
                // an existing target.
                WinFileSystemHelper.TryDeleteFile(filepath);

                System.IO.File.Copy(resource.InnerFilepath, filepath);
                fileManager.SendFile(filepath, null, -1, resource.InnerFileInfo.FileType, resource.DateModified);

                return true;
            }
            catch
            {
                // The cause of the failure is dropped; the callers map false to FailedSendingFile.
                return false;
            }
        }

        #endregion

        #region Static variable declaratino

        private static LmUtilResourceFileUtil instance;

        #endregion
    }
}
