/*
 * Synchronizes a local root file and its directory with the device's root file held by a
 * FileManager, in either direction. Calls go in order: Enter picks source and target, StartSync
 * compares them into a SyncOperationStatistics, the caller resolves conflicts, Commit applies the
 * plan, and Leave disposes the FileManager. Files are matched by GetWinFileName, which is also the
 * name each file has in the local directory. LocalToRemote sends and deletes through the
 * FileManager under its lock, while RemoteToLocal retrieves files into the directory and rewrites
 * the local root file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using LmConv.RootFile;
using LmCore.Utility;

namespace LmCore.Session
{
    internal class WorkgroupSynchronizer : IReportableInsideAsyncOperation
    {
        private FileManager _fileManager;
        private LmRootFileInfo _remoteRootFile;
        private LmRootFile _source;
        private LmRootFile _target;
        private string _localDirectoryPath;
        private SyncDirection _direction;

        Action<ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction { get; set; }

        public WorkgroupSynchronizer(FileManager fileManager)
        {
            _fileManager = fileManager;
        }

        internal void Enter(LmRootFile local, string directoryPath, SyncDirection direction)
        {
            // Captured here and returned by Commit; its Fileno also names the root file that
            // Commit writes locally.
            _remoteRootFile = _fileManager.LmRootFileInfo;
            _direction = direction;
            _localDirectoryPath = directoryPath;

            // A direction not listed here leaves _source and _target as they were.
            switch (direction)
            {
                case SyncDirection.LocalToRemote:
                    _source = local;
                    _target = _fileManager.LmRootFile;
                    break;

                case SyncDirection.RemoteToLocal:
                    _source = _fileManager.LmRootFile;
                    _target = local;
                    break;
            }
        }

        internal SyncOperationStatistics StartSync()
        {
            // Every target file starts as a delete candidate, and each one matched by a source
            // file is removed below, so only target files missing from the source are deleted.
            var statistics = SyncOperationStatistics.Create(_target.Files);
            var dic = new Dictionary<string, LmFileInfo>();

            foreach (var content in _target.Files)
            {
                // Dictionary.Add throws ArgumentException if two target files share a Windows
                // name, and its keys compare case-sensitively.
                dic.Add(GetWinFileName(content), content);
            }

            foreach (var source in _source.Files)
            {
                LmFileInfo content;

                if (!dic.TryGetValue(GetWinFileName(source), out content))
                {
                    statistics.TransferItems.Add(new TransferItem(source, source.Filename));
                    continue;
                }

                statistics.DeleteItems.Remove(content);

                // A target newer than its source is not overwritten automatically but recorded as
                // a conflict; equal dates fall through to the content check.
                if (content.DateModified > source.DateModified)
                {
                    statistics.ConflictedItems.Add(new ConflictedItem(source, content));
                    continue;
                }

                // With the target not newer, a differing hash or a name that differs beyond case
                // means a transfer. For example, MarkingFile 12 named A in the source and B in the
                // target share the key "12" and is sent again. Equal files are skipped.
                if (!content.HashEquals(source) || string.Compare(content.Filename, source.Filename, ignoreCase: true) != 0)
                {
                    statistics.TransferItems.Add(new TransferItem(source, source.Filename));
                    continue;
                }
            }

            return statistics;
        }

        internal LmRootFileInfo Commit(SyncOperationStatistics statistics)
        {
            // Runs first so that conflicts marked Overwrite are transferred along with the rest;
            // Undecided ones are dropped.
            foreach (var item in statistics.ConflictedItems)
            {
                if (item.Decision == ConflictedItem.DecisionType.Overwrite)
                {
                    statistics.TransferItems.Add(new TransferItem(item.Source, item.Source.Filename));
                }
            }

            if (_direction == SyncDirection.LocalToRemote)
            {
                // Deletes, sends and the commit all run while the handle from ReadWriteLock.Wait
                // is held, and it is released when the using block ends.
                using (_fileManager.ReadWriteLock.Wait())
                {
                    foreach (var lmFileInfo in statistics.DeleteItems)
                    {
                        _fileManager.DeleteFile(lmFileInfo.Fileno);
                    }

                    foreach (var item in statistics.TransferItems)
                    {
                        // The local file is read from the directory under its Windows name and
                        // sent with the file's number, type and modification date.
                        _fileManager.SendFile(Path.Combine(_localDirectoryPath, GetWinFileName(item.FileInfo)), item.NewFilename, item.FileInfo.Fileno, item.FileInfo.FileType, item.FileInfo.DateModified);
                    }

                    this._target.Settings = _source.Settings;
                    this._target.Fonts = _source.Fonts;
                    this._target.DateFontChanged = _source.DateFontChanged;

                    using (new ReportableInsideAsyncOperationContext(_fileManager, this))
                    {
                        _fileManager.Commit();
                    }
                }
            }
            else
            {
                // Deletes happen before the dictionary below is built, so removed entries are not
                // matched as existing files.
                foreach (var lmFileInfo in statistics.DeleteItems)
                {
                    WinFileSystemHelper.DeleteFile(Path.Combine(_localDirectoryPath, GetWinFileName(lmFileInfo)));
                    _target.Files.Remove(lmFileInfo);
                }

                var dic = new Dictionary<string, LmFileInfo>();

                foreach (var content in _target.Files)
                {
                    dic.Add(GetWinFileName(content), content);
                }

                foreach (var item in statistics.TransferItems)
                {
                    var newFilename = item.NewFilename;

                    if (string.IsNullOrEmpty(newFilename))
                    {
                        newFilename = item.FileInfo.Filename;
                    }

                    var winFileName = GetWinFileName(item.FileInfo);

                    // Only a successful retrieval changes the target list; a failed one leaves the
                    // old entry in place.
                    if (_fileManager.RetrieveFile(Path.Combine(_localDirectoryPath, winFileName), item.FileInfo))
                    {
                        var copy = item.FileInfo.DeepCopy();
                        copy.Filename = newFilename;

                        // The entry found under the same Windows name is replaced by the renamed
                        // copy rather than kept beside it.
                        if (dic.ContainsKey(winFileName))
                        {
                            _target.Files.Remove(dic[winFileName]);
                        }

                        _target.AddNewFile(copy);
                    }
                }

                _target.Settings = _source.Settings;
                _target.Fonts = _source.Fonts;
                _target.DateFontChanged = _source.DateFontChanged;

                var writer = new RootFileWriter();
                // The updated root file is written into the directory under the remote root file's
                // number, e.g. Fileno 1 gives the file "1".
                writer.Write(_target, Path.Combine(_localDirectoryPath, _remoteRootFile.Fileno.ToString()));
            }

            return _remoteRootFile;
        }

        internal void Leave()
        {
            _source = null;
            _target = null;
            _localDirectoryPath = null;

            // After Leave the FileManager is gone, so the instance cannot enter another sync.
            if (_fileManager != null)
            {
                _fileManager.Dispose();
                _fileManager = null;
            }
        }

        /// <summary>
        /// A font, TTD or graphic file keeps its Filename; a MarkingFile with Fileno 12 becomes "12".
        /// Any other type, including unlisted ones, uses the number.
        /// </summary>
        internal static string GetWinFileName(LmFileInfo lmFileInfo)
        {
            ThrowIf.Null(lmFileInfo, nameof(lmFileInfo));

            switch (lmFileInfo.FileType)
            {
                case LmFileType.FontFile :
                case LmFileType.TtdFile :
                case LmFileType.VecFile:
                case LmFileType.DxfFile:
                case LmFileType.HpglFile:
                case LmFileType.BmpFile:
                case LmFileType.JpegFile:
                    return lmFileInfo.Filename;

                case LmFileType.RootFile:
                case LmFileType.CommonFile:
                case LmFileType.MarkingFile:
                case LmFileType.ScriptFile:
                case LmFileType.EnvironmentFile:
                case LmFileType.BackgroundImage:
                case LmFileType.AuthUsers:
                case LmFileType.AuthSettings:
                case LmFileType.SystemBackupFile:
                case LmFileType.AlSettingFile:
                case LmFileType.UnknownFile:
                default:
                    return lmFileInfo.Fileno.ToString();
            }
        }

        internal enum SyncDirection
        {
            LocalToRemote,
            RemoteToLocal,
        }
    }
}
