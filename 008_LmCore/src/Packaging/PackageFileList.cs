/*
 * Keeps a list of file paths to be saved into a package and looks entries up by their file-name
 * part: either by a number parsed from that name, or by names built and matched through
 * PackageFileNameFormatter. Entries are added through AddOrUpdate, which lets only one path per
 * file name stay in the list. The Remove methods can also delete the files from disk. The FindAll
 * methods return new PackageFileList instances and leave this list unchanged.
 */
using System.Linq;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging
{
    /// <summary>
    /// DigyまたはLDS保存対象のファイルリスト
    /// </summary>
    internal class PackageFileList : System.Collections.Generic.List<string>
    {
        internal PackageFileList()
        {
        }
        /// <summary>
        /// A null collection gives an empty list instead of an exception.
        /// </summary>
        internal PackageFileList(System.Collections.Generic.IEnumerable<string> collection)
            : base(collection ?? System.Linq.Enumerable.Empty<string>())
        {
        }
        /// <summary>
        /// Copies the entries of orig; a null orig gives an empty list.
        /// </summary>
        internal PackageFileList(PackageFileList orig)
        {
            if (orig != null)
            {
                AddRange(orig);
            }
        }

        /// <summary>
        /// Null or empty paths are ignored. For example, with "x\5" in the list, AddOrUpdate("y\5")
        /// drops "x\5" and appends "y\5".
        /// </summary>
        internal void AddOrUpdate(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                // The older entry is removed only from the list; its file is not deleted, because
                // it may be the same file being re-added.
                RemoveAllByFileName(PathHelper.GetFileName(filePath), false);
                WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(filePath);
                Add(filePath);
            }
        }

        /// <summary>
        /// Matches only paths whose file name parses as an integer equal to fileNo.
        /// </summary>
        internal void RemoveAllByFileNo(int fileNo, bool doRemoveFile)
        {
            // FindAll takes a snapshot first, because removing items while enumerating this list
            // would throw.
            System.Collections.Generic.List<string> removed =
                FindAll(p => IsSameFileNo(p, fileNo));
            foreach (string path in removed)
            {
                // A file is deleted only if its path was actually removed from the list.
                if (Remove(path))
                {
                    if (doRemoveFile)
                    {
                        WinFileSystemHelper.DeleteFile(path);
                    }
                }
            }
        }
        internal void RemoveAllByFileName(string fileName, bool doRemoveFile)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                System.Collections.Generic.List<string> removed =
                    FindAll(p => IsSameFileName(p, fileName));
                foreach (string path in removed)
                {
                    if (Remove(path))
                    {
                        if (doRemoveFile)
                        {
                            WinFileSystemHelper.DeleteFile(path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns string.Empty for a null or empty name, but null when no path matches, because
        /// List.Find returns the default value.
        /// </summary>
        internal string FindByFileName(string fileName)
        {
            string path = string.Empty;
            if (!string.IsNullOrEmpty(fileName))
            {
                path = Find(p => IsSameFileName(p, fileName));
            }
            return path;
        }


        internal string FindLmFilePath(LmFileInfo lmFileInfo)
        {
            if (lmFileInfo == null)
            {
                return string.Empty;
            }
            return FindLmFilePath(lmFileInfo.Fileno);
        }
        /// <summary>
        /// Returns the first path whose file name parses as an integer equal to fileNo, or null if
        /// there is none.
        /// </summary>
        internal string FindLmFilePath(int fileNo)
        {
            string path = Find(p =>
            {
                string fileName = PathHelper.GetFileName(p);
                int tmpFileNo;
                return int.TryParse(fileName, out tmpFileNo) &&
                    fileNo == tmpFileNo;
            });
            return path;
        }

        internal string FindLmFileInfoPath(int fileNo)
        {
            string fileName = PackageFileNameFormatter.GetInstance()
                .FormatLmFileInfoFileName(fileNo);
            return FindByFileName(fileName);
        }
        /// <summary>
        /// Returns the numbers in list order, including duplicates. Paths whose names do not match
        /// the info-file pattern are skipped.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<int> FindAllFileNo()
        {
            System.Collections.Generic.List<int> fileNos = new System.Collections.Generic.List<int>();
            foreach (string path in this)
            {
                string fileName = PathHelper.GetFileName(path);
                int fileNo;
                if (PackageFileNameFormatter.GetInstance()
                    .IsMatchLmFileInfoFileName(fileName, out fileNo))
                {
                    fileNos.Add(fileNo);
                }
            }
            return fileNos;
        }

        internal string FindBackupContentFilePath(BackupContentFileType type)
        {
            string fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(type);
            return FindByFileName(fileName);
        }


        /// <summary>
        /// Selects numeric file names that LmFileSpec accepts as marking file numbers. A name that
        /// does not parse is never included.
        /// </summary>
        internal PackageFileList FindAllMarkFilePath()
        {
            System.Collections.Generic.List<string> markFilePathList = FindAll(p =>
            {
                string fileName = PathHelper.GetFileName(p);
                int fileNo;
                return int.TryParse(fileName, out fileNo) && LmFileSpec.IsInRangeMarkingFileNo(fileNo);
            });
            return new PackageFileList(markFilePathList);
        }

        /// <summary>
        /// Unlike FindAllMarkFilePath, matches by the serialized-marking name pattern rather than
        /// by a number.
        /// </summary>
        internal PackageFileList FindAllSerializedMarkingFilePath()
        {
            System.Collections.Generic.List<string> markFilePathList = FindAll(p =>
            {
                string fileName = PathHelper.GetFileName(p);
                return PackageFileNameFormatter.GetInstance().IsMatchSerializedMarkingFileName(fileName);
            });
            return new PackageFileList(markFilePathList);
        }


        /// <summary>
        /// Names such as "05" parse to 5, so they match fileNo 5 as well.
        /// </summary>
        private bool IsSameFileNo(string path, int fileNo)
        {
            string fileName = PathHelper.GetFileName(path);
            int tmpFileNo;
            return int.TryParse(fileName, out tmpFileNo) &&
                fileNo == tmpFileNo;
        }

        /// <summary>
        /// Compares only the file-name parts, so paths in different folders with the same name
        /// count as the same file.
        /// </summary>
        private bool IsSameFileName(string path, string fileName)
        {
            string tmpFileName = PathHelper.GetFileName(path);
            return StringHelper.CompareOrdinalIgnoreCase(fileName, tmpFileName);
        }

    }
}
