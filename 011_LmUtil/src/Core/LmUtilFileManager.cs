/*
 * Wraps the core file manager with pending-change tracking and counter bookkeeping for the
 * utility. Queries copy the core file list and filter it by file type. Sends, deletes and font
 * slot updates set a pending flag, and Commit pushes those changes only while that flag is set.
 * Commit also always resets the counter state. Deleting a marking file also drops its counter list
 * and disables its counters through the counter manager, which wraps the same core file manager.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilFileManager
    {
        private readonly LmUtilCounterManager _counterManager;
        private readonly FileManager _fileManager;

        /// <summary>
        /// Set by SendFile and DeleteFiles and cleared only by a successful Commit, so several
        /// edits can be batched into one commit.
        /// </summary>
        private bool _hasSuspendedFiles = false;

        internal LmUtilFileManager(FileManager fileManager)
        {
            _fileManager = fileManager;
            _counterManager = new LmUtilCounterManager(fileManager);
        }

        /// <summary>
        /// Lets callers that need the core API get the wrapped instance back; it may be null if the
        /// wrapper was built around null.
        /// </summary>
        public static explicit operator FileManager(LmUtilFileManager m)
        {
            return m._fileManager;
        }

        internal IEnumerable<LmFileInfo> GetMarkingFileInfos()
        {
            // Filtering runs eagerly through ToList, and a missing file manager or file list gives
            // an empty sequence rather than null.
            var list = _fileManager?.CopyFiles()?.Where(i => i.FileType == LmFileType.MarkingFile)?.ToList();
            return list ?? Enumerable.Empty<LmFileInfo>();
        }

        /// <summary>
        /// This is an iterator, so CopyFiles runs only when the result is enumerated and runs again
        /// on every new enumeration; incTtd is passed straight to the graphic type check.
        /// </summary>
        internal IEnumerable<LmFileInfo> GetGraphicFileInfos(bool incTtd)
        {
            var list = _fileManager?.CopyFiles();
            if (list == null)
            {
                yield break; // no items.
            }

            foreach (var info in list)
            {
                if (info.FileType.IsGraphicFileType(incTtd))
                {
                    yield return info;
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change which files count as resources; like the graphic
        /// query, it is evaluated lazily.
        /// </summary>
        internal virtual IEnumerable<LmFileInfo> GetResourceFileInfos()
        {
            var list = _fileManager?.CopyFiles();
            if (list == null)
            {
                yield break; // no items.
            }

            foreach (var info in list)
            {
                if (info.FileType.IsFsysResourceFileType())
                {
                    yield return info;
                }
            }
        }

        internal IDictionary<int, LmFileInfo> GetFontFileInfos()
        {
           // Returns the root file's font map keyed by int, or a new empty dictionary when the
           // manager or root file is missing.
           var allinfos = _fileManager?.LmRootFile?.GetAllFontFileInfo();
           return allinfos ?? new Dictionary<int, LmFileInfo>();
        }

        /// <summary>
        /// The workspace copy is checked before the device, so a file sent in this batch but not
        /// yet committed is returned in place of the stored one.
        /// </summary>
        internal bool RetrieveFile(string path, LmFileInfo target)
        {
            if (_fileManager == null)
            {
                return false;
            }

            if (_fileManager.GetSendingFile(path, target))
            {
                // Fetch from workspace.
                return true;
            }

            if (_fileManager.RetrieveFile(path, target))
            {
                // Fetch from Navi.
                return true;
            }

            return false;
        }

        internal void SendFile(string path, string newFilename, int fileNo, LmFileType fileType, System.DateTime dateModified)
        {
            if (_fileManager == null)
            {
                return;
            }

            _fileManager.SendFile(path, newFilename, fileNo, fileType, dateModified);
            _hasSuspendedFiles = true;
        }

        /// <summary>
        /// For each marking file, counter cleanup runs after the delete; other file types are only
        /// deleted. An empty call leaves the pending flag unchanged.
        /// </summary>
        internal void DeleteFiles(params LmFileInfo[] list)
        {
            if (_fileManager == null)
            {
                return;
            }

            foreach (var info in list)
            {
                _fileManager.DeleteFile(info.Fileno);
                if (LmFileType.MarkingFile == info.FileType)
                {
                    _fileManager.RemoveCounterList(info.Fileno);
                    _counterManager.DisableAll(info.Fileno);
                }
            }

            _hasSuspendedFiles |= list.Any();
        }

        /// <summary>
        /// The counter manager and counter list are reset even when nothing was pending, so a
        /// Commit with no edits still clears counter state.
        /// </summary>
        internal void Commit()
        {
            if (_fileManager == null)
            {
                return;
            }

            if (_hasSuspendedFiles)
            {
                _fileManager.Commit();
                _hasSuspendedFiles = false;
            }

            _counterManager.Reset();
            _fileManager.ResetCounterList();
        }

        /// <summary>
        /// Any exception from the core work is swallowed and reported as false, so callers only
        /// learn success or failure.
        /// </summary>
        internal bool UpdateFontSlot(ResourceFile resourceFile)
        {
            try
            {
                return UpdateFontSlotCore(resourceFile);
            }
            catch
            {
                // May raise exceptions (caused by .NET framework).
                return false;
            }
        }

        /// <summary>
        /// Returns false without any change for a null file, a non-font resource, or a missing
        /// manager or root file.
        /// </summary>
        private bool UpdateFontSlotCore(ResourceFile resourceFile)
        {
            if (resourceFile == null)
            {
                return false;
            }

            if (resourceFile.Type != ResourceType.Font)
            {
                return false;
            }

            if (_fileManager == null)
            {
                return false;
            }

            var fm = _fileManager?.LmRootFile;
            if (fm == null)
            {
                return false;
            }

            // The resource key is turned into a slot number, and every user font already in that
            // slot is deleted, so the slot ends up holding only the new file. The deletions also
            // set the pending flag for Commit.
            int oldSlotNo = FontSlot.ConvertToSlotNumber(resourceFile.Key);
            var userFiles = fm.FindAllFontFileInfoBySlotNo(oldSlotNo).ToArray();
            DeleteFiles(userFiles);

            fm.AddToFonts(oldSlotNo, resourceFile.InnerFileInfo.Filename);
            _fileManager.UpdateRootFile(fm);
            return true;
        }

        /// <summary>
        /// Both arguments passed as false are forwarded unchanged to the core update; the counter
        /// manager then refreshes its enable states from the same marking file.
        /// </summary>
        internal void UpdateCounterSetting(MarkingFile markingFile)
        {
            if (_fileManager == null)
            {
                return;
            }
            _fileManager.UpdateCounterSetting(markingFile, false, false);
            _counterManager.UpdateEnables(markingFile);
        }

        internal CounterCurrentValueTable GetCounterCurrentValues(int fileNo)
        {
            return _fileManager?.GetCounterCurrentValues(fileNo);
        }

        internal uint GetAvailableCountNum()
        {
            return _counterManager.GetAvailableCountNum();
        }

        internal uint GetUsedCountNum(int fileNo)
        {
            return _counterManager.GetUsedCountNum(fileNo);
        }
    }
}
