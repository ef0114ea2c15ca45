/*
 * Reads and writes the files of an unpacked package in a working folder. It keeps two shared lists
 * in step: the PackageFileList of on-disk paths and the LmFileInfoList of per-number file records.
 * Most Add methods drop the earlier entry for their file name or number, write the new file under
 * workingDir, and register its path only after the write. Numbered data files also get a packed
 * record written through AddLmFileInfoFile. Make methods look a path up in the lists and hand it
 * to a reader or interpreter. Higher-level builders such as MakeRootFile, MakeEnvironmentSetting
 * and AddEnvironmentSetting chain these helpers, so the files they read back must already be
 * registered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VeltaLor;
using LmCore.Conversion;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmConv;
using LmConv.Common;

namespace LmCore.Packaging
{
    /// <summary>
    /// パッケージ内に格納されたファイル群を操作する機能を提供します。
    /// </summary>
    internal class PackageFileManager
    {
        /// <summary>
        /// Shared path list of the working package. It is passed in by the caller and mutated in
        /// place by every Add and Remove method here, so the caller sees each change without any
        /// copy back.
        /// </summary>
        private readonly PackageFileList _refPathList;
        /// <summary>
        /// Shared list of LmFileInfo records keyed by file number. Lookups such as FindByFileNo and
        /// FindAllSorted read it, and AddLmFileInfoFile, AddMarkingFile and RemoveLmFile change it,
        /// so FindFreeResourceFileNo sees every number handed out so far.
        /// </summary>
        private readonly LmFileInfoList _refInfoList;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="pathList">ファイル一覧パスの一覧を指定します。</param>
        /// <param name="infoList">FSYSに含まれるファイル情報の一覧を指定します。</param>
        internal PackageFileManager(PackageFileList pathList, LmFileInfoList infoList)
        {
            // Both lists are checked with ThrowIf.Null before either field is set.
            ThrowIf.Null(pathList, nameof(pathList));
            ThrowIf.Null(infoList, nameof(infoList));

            _refPathList = pathList;
            _refInfoList = infoList;
        }

        //--------------------------
        //
        // パッケージ管理ファイル
        //
        //--------------------------
        #region 管理ファイル操作

        /// <summary>
        /// パッケージ管理ファイルを追加します。
        /// </summary>
        /// <param name="data">書き込むデータを指定します。</param>
        /// <param name="workingDir">ファイルを作成するフォルダのパスを指定します。</param>
        /// <param name="reportAction">進捗を報告する処理を表すデリゲートを指定します。</param>
        internal void AddManageFiles(ArchivedFileWriteData data, string workingDir, Action<int> reportAction)
        {
            // workingDir must already exist; the writers below only create files inside it.
            ThrowIf.Null(data, nameof(data));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // Five writers in fixed order: backup info, file list, counter list, logo reference
            // list and font reference list. Each reports its own ManageFileType, which decides the
            // file name it is written under.
            var writers = MakeManageFileWriters();
            // The progress context is sized to the writer count, so its steps spread over the
            // loop.
            using (var dpc = new DecimatedProgressContext(writers.Count()))
            {
                foreach (var writer in writers)
                {
                    // The name comes from the writer's file type, so each writer replaces exactly
                    // its own managed file and no other.
                    var fileName = PackageFileNameFormatter.GetInstance().FormatManageFileName(writer.GetFileType());
                    // Earlier entries with this file name are removed before writing, so after
                    // AddOrUpdate only the newly written path is listed under that name.
                    _refPathList.RemoveAllByFileName(fileName, true);

                    var path = Path.Combine(workingDir, fileName);
                    
                    // There is no success check here, unlike the config and log adders, so the
                    // path is registered after any Write that returns without throwing.
                    writer.Write(path, data);
                    _refPathList.AddOrUpdate(path);

                    // Progress is reported only when a callback was given, and only on steps where
                    // PerformStep returns true.
                    if (reportAction != null && dpc.PerformStep())
                    {
                        // Bounds 0 and 100 let this loop span the whole progress range, since
                        // nothing was reported before it.
                        var percent = ProgressValueHelper.CalcPercentage(dpc.GetProgress(), 0, 100);
                        reportAction(percent);
                    }
                }
            }

            // With no writers the loop never reports, so a final 100 is sent to let the caller's
            // progress finish.
            if (writers.Count() == 0 && reportAction != null)
            {
                reportAction(100);
            }
        }

        /// <summary>
        /// Builds a new List of writers on each call. AddManageFiles enumerates it twice, once for
        /// Count and once in foreach, and a materialized List makes that cheap and keeps both
        /// passes over the same instances.
        /// </summary>
        private IEnumerable<ManageFileWriter> MakeManageFileWriters()
        {
            return new List<ManageFileWriter>
            {
                new BackupInfoWriter(),
                new LmFileListWriter(),
                new CounterListWriter(),
                new ReferenceLogoListWriter(),
                new ReferenceFontListWriter() 
            };
        }

        /// <summary>
        /// インスタンスを作成します。
        /// </summary>
        /// <returns><see cref="BackupInfo"/>のインスタンスを返却します。</returns>
        internal BackupInfo MakeBackupInfo()
        {
            // Finds the backup-info file by its managed name and lets BackupInfoReader parse it.
            // No existence check is made here, unlike MakeAltpInfo and MakeLmRootFile.
            var fileName = PackageFileNameFormatter.GetInstance().FormatManageFileName(ManageFileType.BackupInfo);
            var infoPath = _refPathList.FindByFileName(fileName);
            return new BackupInfoReader().Read(infoPath);
        }

        /// <summary>
        /// Same lookup-and-read pattern as MakeBackupInfo, applied to the counter-list managed
        /// file.
        /// </summary>
        internal CounterList MakeCounterList()
        {
            var fileName = PackageFileNameFormatter.GetInstance().FormatManageFileName(ManageFileType.CounterList);
            var counterListPath = _refPathList.FindByFileName(fileName);
            var reader = new CounterListReader();
            return reader.Read(counterListPath);
        }

        /// <summary>
        /// ロゴファイルとフォントファイルの参照リストからキャッシュ情報を作成します。
        /// </summary>
        /// <returns>キャッシュ情報を返却します。</returns>
        internal CachedResourceInfo MakeReferenceResourceInfo()
        {
            // A null from either reader is replaced by an empty list, so the merge below has no
            // null list to dereference; null Keys are handled on the next lines.
            var logoList = MakeReferenceLogoList() ?? new ReferenceLogoList();
            var fontList = MakeReferenceFontList() ?? new ReferenceFontList();
            
            // File numbers from both lists are pooled, so a number referenced only by logos or
            // only by fonts still gets a cache entry.
            var mergedFno = new List<int>();
            mergedFno.AddRange(logoList.Keys ?? Enumerable.Empty<int>());
            mergedFno.AddRange(fontList.Keys ?? Enumerable.Empty<int>());

            // Distinct drops numbers present in both lists. For example, logo keys {3, 5} and font
            // keys {5, 8} give 3, 5, 8, and each is processed once.
            var fnoList = mergedFno.Distinct();
            var cacheInfo = new CachedResourceInfo();
            foreach (var fno in fnoList)
            {
                // ロゴ登録リストとフォント登録リストから、
                // ファイルNo が一致する、ロゴ登録 ID とフォント登録 ID を取得。
                // CachedResourceKeys を作成して、キャッシュ情報に反映させます。
                var logoIdList = logoList.GetReferenceKeys(fno);
                var fontIdList = fontList.GetReferenceKeys(fno);
                // For a number found in only one list, the other list's GetReferenceKeys result
                // for it is passed to Create unchanged.
                var keys = CachedResourceKeys.Create(fno, logoIdList, fontIdList);
                cacheInfo.Set(keys);
            }
            return cacheInfo;
        }

        /// <summary>
        /// インスタンスを作成します。
        /// </summary>
        /// <returns><see cref="ReferenceLogoList"/> のインスタンスを返却します。</returns>
        private ReferenceLogoList MakeReferenceLogoList()
        {
            // Reads the reference-logo managed file; MakeReferenceResourceInfo accepts a null
            // result from here.
            var fileName = PackageFileNameFormatter.GetInstance().FormatManageFileName(ManageFileType.ReferenceLogoList);
            var path = _refPathList.FindByFileName(fileName);
            var reader = new ReferenceLogoListReader();
            return reader.Read(path);
        }

        /// <summary>
        /// インスタンスを作成します。
        /// </summary>
        /// <returns><see cref="ReferenceFontList"/> のインスタンスを返却します。</returns>
        private ReferenceFontList MakeReferenceFontList()
        {
            // Reads the reference-font managed file, the counterpart of MakeReferenceLogoList; a
            // null result is accepted by the caller.
            var fileName = PackageFileNameFormatter.GetInstance().FormatManageFileName(ManageFileType.ReferenceFontList);
            var path = _refPathList.FindByFileName(fileName);
            var reader = new ReferenceFontListReader();
            return reader.Read(path);
        }

        #endregion

        //--------------------------
        //
        // バックアップ内容ファイル
        //
        //--------------------------
        #region システム設定関連

        /// <summary>
        /// インスタンスを作成します。
        /// </summary>
        /// <returns><see cref="SystemConfig"/> のインスタンスを返却します。</returns>
        internal SystemConfig MakeSystemConfig()
        {
            // The system config is found by backup-content type rather than by file name, and it
            // is decoded as UTF-8, the same encoding AddSystemConfig writes with.
            var path = _refPathList.FindBackupContentFilePath(BackupContentFileType.SystemConfig);
            return new SystemConfigReader().Read(path, EncodingBox.UTF8);
        }

        // 2023.04.21 パラメータを追加
        internal SystemConfig MakeSystemConfig(BackupInfo washFlagSource)
        {
            // バックアップ情報から生成されているかどうかを判定する。
            SystemConfig systemConfig = MakeSystemConfig();
            // Washing applies only when a config was read and a BackupInfo was given; with
            // washFlagSource null the config is returned as read.
            if (null != systemConfig && washFlagSource != null)
            {
                bool fromControlHost = washFlagSource.GetIsCreatedFromControlHost();
                // When the backup info says the package was not created from the control host,
                // WashSystemConfig is given the instance itself; its return value is not used, so
                // any change it makes is what the caller receives.
                if (!fromControlHost)
                {
                    PackagingUtil.GetInstance().WashSystemConfig(systemConfig);
                }
            }
            return systemConfig;
        }

        /// <summary>
        /// 指定されたシステム設定を格納します。
        /// </summary>
        /// <param name="systemConfig">追加するシステム設定を指定します。</param>
        /// <param name="workingDir">ファイルを作成するフォルダのパスを指定します。</param>
        internal void AddSystemConfig(SystemConfig systemConfig, string workingDir)
        {
            ThrowIf.Null(systemConfig, nameof(systemConfig));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // The old entry is removed before writing, so a failed write leaves the package with
            // no system-config entry rather than the earlier one.
            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.SystemConfig);
            _refPathList.RemoveAllByFileName(fileName, true);

            var writer = new SystemConfigWriter(systemConfig);
            var path = Path.Combine(workingDir, fileName);
            // Write reports success as a bool, and only a successful write registers the path.
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        #endregion

        #region .altp

        /// <summary>
        /// システム設定を参照して、AltP ファイルの情報を作成します。
        /// </summary>
        /// <param name="systemConfig">システム設定を指定します。</param>
        /// <returns>AltP ファイルの情報を返却します。</returns>
        internal LmAltpInfo MakeAltpInfo(SystemConfig systemConfig)
        {
            // Returns null when systemConfig is null or when no AltP file is stored; the info
            // itself is built from the config, and the file only decides whether it is built.
            LmAltpInfo altpInfo = null;
            if (systemConfig != null)
            {
                // ファイルの有無、ファイル情報を、AltP ファイルがあれば取得する。
                var fileName = PackageFileNameFormatter.GetInstance().FormatAltpFileName();
                var filePath = _refPathList.FindByFileName(fileName);
                // Both a registered path and an existing file are required, so a list entry whose
                // file is gone from disk yields null.
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    var interpreter = new SystemConfigInterpreter(systemConfig);
                    altpInfo = interpreter.MakeAltpInfo();
                }
            }
            return altpInfo;
        }

        /// <summary>
        /// Copies the resource's inner file into workingDir under the fixed AltP name, registers
        /// it, and returns an LmAltpInfo built from the source path and the resource's modified
        /// date.
        /// </summary>
        internal LmAltpInfo AddAltpFileEntity(ResourceFile resourceFile, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatAltpFileName();
            // The old AltP entry is dropped before the input checks, so a null resource or a
            // missing source file leaves the package without an AltP file and returns null.
            _refPathList.RemoveAllByFileName(fileName, true);

            var fileInfo = resourceFile?.FileInfo;
            if (fileInfo == null)
            {
                return null;
            }

            var sourcePath = resourceFile.InnerFilepath;
            if (string.IsNullOrEmpty(sourcePath) || !File.Exists(sourcePath))
            {
                return null;
            }

            string destPath = Path.Combine(workingDir, fileName);
            // Skips the copy when the source already is the destination, so re-adding the file
            // already in workingDir needs no copy.
            if (!PathHelper.PathEquals(destPath, sourcePath))
            {
                WinFileSystemHelper.Copy(sourcePath, destPath, true);
            }

            var dateModified = resourceFile.FileInfo.DateModified;
            // Read-only and hidden flags are cleared, then the write time is set to the resource's
            // recorded DateModified, so the stored file carries that date rather than the copy
            // time.
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(destPath);
            WinFileSystemHelper.SetLastWriteTime(destPath, dateModified);

            // The returned info records sourcePath, not destPath.
            var altpInfo = new LmAltpInfo(sourcePath, dateModified);
            _refPathList.AddOrUpdate(destPath);
            return altpInfo;
        }

        #endregion

        #region ログ

        /// <summary>
        /// Writes the error-log blob with the same remove, write and register-on-success pattern as
        /// AddSystemConfig. Write takes only the path here, unlike the text logs further down.
        /// </summary>
        internal void AddErrorLog(ErrorLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.ErrLogBlob);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.ErrorLogWriter(log);
            var successful = writer.Write(path);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Laser error-log blob; like AddErrorLog, its Write takes no encoding argument.
        /// </summary>
        internal void AddLaserErrorLog(LmCore.LoggingData.LaserErrorLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.LerLogBlob);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.LaserErrorLogWriter(log);
            var successful = writer.Write(path);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Monitoring log, written as UTF-8. The log itself is not null-checked here, so a null log
        /// is left to MonitoringLogWriter.
        /// </summary>
        internal void AddMonitoringLog(MonitoringLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.MonitoringLog);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.MonitoringLogWriter(log);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Aggregated shutter log as UTF-8. If Write reports failure, the previous entry has
        /// already been removed, and the package then has no shutter log.
        /// </summary>
        internal void AddShutterLog(AggregatedShutterLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.ShutterLog);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.ShutterLogWriter(log);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Unit-combination log as UTF-8, with the same replace-then-register-on-success steps as
        /// the other logs.
        /// </summary>
        internal void AddUnitCombinationLog(UnitCombinationLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.UnitCombinationLog);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.UnitCombinationLogWriter(log);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Notice log as UTF-8, following the same steps as the other log adders.
        /// </summary>
        internal void AddNoticeLog(NoticeLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.NoticeLog);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.NoticeLogWriter(log);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Maintenance log, stored under the MtrxInfo content type, so its file name comes from
        /// that type rather than from a log type.
        /// </summary>
        internal void AddMaintenanceLog(MaintenanceLog info, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.MtrxInfo);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.MaintenanceLogWriter(info);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// CommunicationLog, stored under the TermLog content type.
        /// </summary>
        internal void AddCommandLog(CommunicationLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.TermLog);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = new Packaging.LoggingData.CommunicationLogWriter(log);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Power-measurement log. The factory picks the writer from
        /// LaserPowerCheckLogType.MeasureLog, so the same LaserPowerCheckLog type goes through a
        /// different writer than in AddPowCorrLog.
        /// </summary>
        internal void AddPowMeasLog(LaserPowerCheckLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.PowMeasLog);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = Packaging.LoggingData.LaserPowerCheckLogWriterFactory.GetInstance().Create(LaserPowerCheckLogType.MeasureLog, log);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// Same steps as AddPowMeasLog, but with the CorrectionLog writer and the PowCorrLog file
        /// name, so the measurement and correction files sit side by side.
        /// </summary>
        internal void AddPowCorrLog(LaserPowerCheckLog log, string workingDir)
        {
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.PowCorrLog);
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            var writer = Packaging.LoggingData.LaserPowerCheckLogWriterFactory.GetInstance().Create(LaserPowerCheckLogType.CorrectionLog, log);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        #endregion

        #region 内蔵メモリ内ファイル

        /// <summary>
        /// 指定されたパス一覧から、lmFileInfos.ini ファイルを探し、
        /// <see cref="LmCore.Session.LmFileInfoList"/> インスタンスを作成します。
        /// </summary>
        /// <param name="pathList">パス一覧を指定します。</param>
        /// <returns>作成された <see cref="LmCore.Session.LmFileInfoList"/> インスタンスを返却します。</returns>
        internal static LmFileInfoList MakeLmFileInfoListFromManageFile(PackageFileList pathList)
        {
            ThrowIf.Null(pathList, nameof(pathList));

            // Reads the lmFileInfoList managed file that LmFileListWriter produces in
            // AddManageFiles. The method is static, so it can build the info list that the
            // constructor's infoList parameter takes before any manager exists.
            var fileName = PackageFileNameFormatter.GetInstance().FormatManageFileName(ManageFileType.LmFileList);
            var listFilePath = pathList.FindByFileName(fileName);
            var reader = new LmFileListReader();
            return reader.Read(listFilePath);
        }

        /// <summary>
        /// パッケージに登録されているファイル一覧から、<see cref="LmCore.Session.LmFileInfoList"/> 
        /// のインスタンスを作成します。
        /// </summary>
        /// <param name="pathList"><see cref="PackageFileList"/> のインスタンスを指定します。</param>
        /// <param name="reportAction">進捗状況を受け取る処理のデリゲートを指定します。</param>
        /// <param name="cancelFunc">
        /// キャンセルが要求されているかどうかを判定する処理のデリゲートを指定します。
        /// </param>
        /// <returns>作成された <see cref="LmCore.Session.LmFileInfoList"/> のインスタンスを返却します。</returns>
        internal static LmFileInfoList MakeLmFileInfoList(PackageFileList pathList, Action<int> reportAction, Func<bool> cancelFunc)
        {
            ThrowIf.Null(pathList, nameof(pathList));

            if (reportAction != null)
            {
                // Progress runs in stages: 0 at the start, 5 after the scan below, then the read
                // loop fills 5 to 100.
                reportAction(0);
            }

            // Each tuple holds a file number, the path of its packed record file and the path of
            // its data file.
            var imperfects = new List<Tuple<int, string, string>>();

            var fileNumSequence = pathList.FindAllFileNo();
            foreach (var fno in fileNumSequence)
            {
                var srcPath = pathList.FindLmFileInfoPath(fno);
                var imgPath = pathList.FindLmFilePath(fno);
                // Only numbers whose record file and data file are both registered and on disk are
                // kept. A number missing either one is skipped without error and is absent from
                // the result.
                if (!string.IsNullOrEmpty(srcPath) && File.Exists(srcPath) &&
                    !string.IsNullOrEmpty(imgPath) && File.Exists(imgPath))
                {
                    imperfects.Add(Tuple.Create(fno, srcPath, imgPath));
                }
            }

            if (reportAction != null)
            {
                reportAction(5);
            }

            var result = new LmFileInfoList();
            using (var dpc = new DecimatedProgressContext(imperfects.Count()))
            {
                foreach (var imperfect in imperfects)
                {
                    var fno = imperfect.Item1;
                    var fileInfoPath = imperfect.Item2;
                    var filePath = imperfect.Item3;

                    // The actual data-file length, cast to uint, is passed to UnpackFileInfo
                    // together with the number and the raw bytes of the packed record.
                    var lengthInBytes = (uint)WinFileSystemHelper.GetFileSizeInBytes(filePath);
                    var buffer = File.ReadAllBytes(fileInfoPath);
                    var fileInfo = FileOperator.UnpackFileInfo(fno, lengthInBytes, buffer);
                    result.AddOrUpdate(fileInfo);

                    if (reportAction != null && dpc.PerformStep())
                    {
                        // Cancellation is polled only on reporting steps, and only when
                        // reportAction is non-null; without a progress callback the loop runs to
                        // the end. A cancel leaves an empty list, which callers must treat as
                        // cancelled.
                        if (cancelFunc != null && cancelFunc())
                        {
                            // キャンセルされた場合は作成処理を中止します。
                            // ここで Clear() している LmFileInfoList のインスタンスを取り扱う場合は、
                            // 件数0（空）で判定するように。
                            result.Clear();
                            break;
                        }

                        // Bounds 5 and 100 continue from the 5 reported after the scan, so the
                        // percentage never goes back below it.
                        var percent = ProgressValueHelper.CalcPercentage(dpc.GetProgress(), 5, 100);
                        if (reportAction != null)
                        {
                            reportAction(percent);
                        }
                    }
                }
            }

            // With no complete pairs the loop never reports, so 100 is sent to close the progress.
            if (imperfects.Count() == 0 && reportAction != null)
            {
                reportAction(100);
            }
            return result;
        }

        /// <summary>
        /// FSYS に登録する .lmFileInfo ファイルを追加します。
        /// </summary>
        /// <param name="fileInfo">FSYS に登録されているファイル情報を指定します。</param>
        /// <param name="workingDir">ファイルを作成するフォルダのパスを指定します。</param>
        private void AddLmFileInfoFile(LmFileInfo fileInfo, string workingDir)
        {
            // Writes one packed record file for fileInfo and registers it in both lists; callers
            // clear the number first with RemoveLmFile or RemoveLmFileInfoFile.
            ThrowIf.Null(fileInfo, nameof(fileInfo));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatLmFileInfoFileName(fileInfo.Fileno);
            var path = Path.Combine(workingDir, fileName);
            // A file already at the target path throws NotImplementedException rather than being
            // overwritten.
            if (File.Exists(path))
            {
                throw new NotImplementedException("ファイルが呼び出し元で削除されていません。");
            }

            // FileMode.Create with FileShare.None writes the packed bytes with no other access,
            // and the stream is closed before the lists are updated.
            using(var stream = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var buffer = FileOperator.PackFileInfo(fileInfo);
                stream.Write(buffer, 0, buffer.Length);
            }
            // The record goes into the info list and the record file's path into the path list, so
            // both stay consistent for later lookups.
            _refInfoList.AddOrUpdate(fileInfo);
            _refPathList.AddOrUpdate(path);
        }

        /// <summary>
        /// <see cref="PackageFileList"/> から .lmFileInfo ファイルのパスを削除します。
        /// </summary>
        /// <param name="fno">ファイルNo を指定します。</param>
        private void RemoveLmFileInfoFile(int fno)
        {
            // Removes only the path-list entry of the record file; the info list is left to the
            // caller, as in RemoveLmFile and RenameMarkingFile.
            var fileName = PackageFileNameFormatter.GetInstance().FormatLmFileInfoFileName(fno);
            _refPathList.RemoveAllByFileName(fileName, true);
        }

        /// <summary>
        /// タイプ2のシステム設定を作成します。
        /// </summary>
        /// <param name="systemConfig">システム設定を指定します。</param>
        internal SystemReserveSetting MakeSystemReserve(SystemConfig systemConfig, BackupInfo washFlagSource)
        {
            // A null config gives null. Otherwise a new SystemReserveSetting is filled from the
            // config by the interpreter.
            if (systemConfig == null)
            {
                return null;
            }

            var systemReserve = new SystemReserveSetting(null);
            var interpreter = new SystemConfigInterpreter(systemConfig);
            interpreter.TakeSystemReserve(systemReserve);

            if (systemReserve != null && washFlagSource != null)
            {
                // Washing follows the same rule as MakeSystemConfig(BackupInfo): it runs only when
                // the backup info says the package was not created from the control host.
                bool fromControlHost = washFlagSource.GetIsCreatedFromControlHost();
                if (!fromControlHost)
                {
                    PackagingUtil.GetInstance().WashSystemReserve(systemReserve);
                }
            }
            return systemReserve;
        }

        /// <summary>
        /// 環境設定情報のインスタンスを作成します。
        /// ファイルを指定した場合、ファイルから環境設定情報を取得して上書きします。
        /// </summary>
        /// <param name="systemConfig">システム設定を指定します。</param>
        /// <param name="dstMachineParameters">
        /// 環境設定作成元の値が取得されていない場合に使用されるマシンパラメータを指定します。
        /// </param>
        /// <returns>環境設定情報のインスタンスを作成します。</returns>
        internal EnvironmentSetting MakeEnvironmentSetting(SystemConfig systemConfig, MachineParameters dstMachineParameters)
        {
            ThrowIf.Null(systemConfig, nameof(systemConfig));

            // 作成元環境設定情報の値が取得できない場合に使用するデフォルト値を作成します。
            EnvironmentSetting defaultEnvSetting = PackagingUtil.GetInstance().CreateDefaultEnvironmentSetting(
                dstMachineParameters, false);

            // システム設定からデータを取得して環境設定情報を上書きします。
            var interpreter = new SystemConfigInterpreter(systemConfig);
            interpreter.TakeEnvironmentSetting(defaultEnvSetting);

            // The extra env-setting file, if present, overrides parts of the result. CommVersion
            // is always copied, the PfnSetup and EipSetup blocks only when they have values, and
            // the oscillator data only when its bytes are non-null.
            EnvSetting envSetting = MakeExtraEnvSetting();
            if (envSetting != null)
            {
                defaultEnvSetting.CommVersion = envSetting.CommVersion;

                AnybusSetup? pfnSetupNullable = envSetting.PfnSetup;
                if (pfnSetupNullable.HasValue)
                {
                    // Each present setup struct is decoded straight into the matching sub-object
                    // of the result.
                    var ai = new AnybusSetupInterpreter(pfnSetupNullable.Value);
                    ai.TakeProfinet(defaultEnvSetting.Profinet);
                }

                AnybusSetup? eipSetupNullable = envSetting.EipSetup;
                if (eipSetupNullable.HasValue)
                {
                    var ai = new AnybusSetupInterpreter(eipSetupNullable.Value);
                    ai.TakeEtherNetIp(defaultEnvSetting.EtherNetIp);
                }

                byte[] oscInfoBytes = envSetting.OscInfo;
                if (oscInfoBytes != null)
                {
                    var oscInterpreter = new OscillatorInfoInterpreter();
                    // The same oscInfo byte array feeds both the laser info and the alarm info.
                    oscInterpreter.TakeLaserInfo(oscInfoBytes, defaultEnvSetting.OscillatorInfo);
                    oscInterpreter.TakeAlarmInfo(oscInfoBytes, defaultEnvSetting.OscillatorAlarmInfo);
                }
            }
            // An auth file is always attached. MakeAuthFile falls back to
            // AuthFile.CreateDefaultFile when the package has no usable one.
            defaultEnvSetting.SetAuthFile(MakeAuthFile());
            return defaultEnvSetting;
        }

        /// <summary>
        /// 指定された環境設定情報を格納します。
        /// </summary>
        /// <param name="envSetting"><see cref="LmCore.MarkingData.EnvironmentSetting"/> の
        /// インスタンスを指定します。</param>
        /// <param name="cmnFlyingSetting"><see cref="LmCore.MarkingData.CommonFlyingSetting"/> の
        /// インスタンスを指定します。</param>
        /// <param name="altpInfo"><see cref="LmCore.Session.LmAltpInfo"/> のインスタンスを指定します。
        /// </param>
        /// <param name="workingDir">ファイルを作成するフォルダのパスを指定します。</param>
        /// <param name="funcLimChecker">インスタンスを指定します。</param>
        /// <param name="isDataInvalidated">
        /// DbFormat が書き込みサービスに非対応の場合に True、それ以外は False。
        /// </param>
        internal void AddEnvironmentSetting(EnvironmentSetting envSetting, CommonFlyingSetting cmnFlyingSetting,
            LmAltpInfo altpInfo, string workingDir, IFunctionLimitChecker funcLimChecker, bool isDataInvalidated)
        {
            ThrowIf.Null(envSetting, nameof(envSetting));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));
            ThrowIf.Null(funcLimChecker, nameof(funcLimChecker));

            // データ読み込みと書き込みでバージョンが違う場合があるため、
            // パッケージのシステム設定を優先。
            SystemConfig systemConfig = MakeSystemConfig();

            // システム設定内の環境設定情報部に現在情報を設定して新規システム設定を作成します。
            var interpreter = new EnvironmentSettingInterpreter(systemConfig, funcLimChecker, isDataInvalidated);
            // TakeSystemConfig merges envSetting into the config stored in the package. Its raw
            // result is wrapped in a new SystemConfig, which is what gets written; the stored
            // instance serves only as the base.
            var resultData = interpreter.TakeSystemConfig(envSetting);
            SystemConfig newSysConfig = new SystemConfig(resultData);

            // システム設定を復旧
            var newSysIpr = new SystemConfigInterpreter(newSysConfig);
            // 2023.10.16 システム管理シリーズのFSYSから読み込みの際に、考慮ができていないためフラグチェックを追加
            if (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_FLYING))
            {
                // Flying and AltP settings are written into the new config only when the
                // function-limit checker supports them; otherwise cmnFlyingSetting and altpInfo
                // are ignored.
                newSysIpr.SetFlyingSetting(cmnFlyingSetting);
            }
            if (funcLimChecker.IsSupported(FunctionLimitKeys.AltpFile))
            {
                newSysIpr.SetAltpInfo(altpInfo);
            }

            // Order matters. The new config is written first, then AddExtraEnvSetting reconciles
            // the stored extra env file against the limits and envSetting, and then the user and
            // settings files are rewritten with new records.
            AddSystemConfig(newSysConfig, workingDir);
            AddExtraEnvSetting(envSetting, newSysConfig, workingDir, funcLimChecker);
            AddAuthFile(envSetting.AuthFile, workingDir);

            // 旧 EnvSetting.lmFileInfo , EnvSetting.lmFile を削除
            RemoveLmFile(131070);

            // タイプ2のシステム設定
            if (isDataInvalidated)
            {
                // When isDataInvalidated is true, the type-2 settings are read from the rebuilt
                // config into envSetting.SystemReserveSetting. This runs after the files above are
                // written.
                newSysIpr.TakeSystemReserve(envSetting.SystemReserveSetting);
            }
        }

        #endregion

        // LMサポートのエクスポートでは、これら（atpやバックアップ設定ファイルに記録しているが、パッケージとして
        // 過去にしか記録しておらず、かつ「設定とは」論理値と物理値が混ざっていてややこしく、互換性も管理しにくいので
        // こちらの独自ファイルに記録するようにした）

        // 逆にロードするときには、FSYSそのものは古い場合には対応していないことを確認して、あとはバックアップ設定
        // ファイルで代替する。

        #region その他 機能管理用のICがらみのパラメータ

        internal EnvSetting MakeExtraEnvSetting()
        {
            // Reads the extra env-setting content file as UTF-8. MakeEnvironmentSetting and the
            // private AddExtraEnvSetting both treat a null result as no file.
            var path = _refPathList.FindBackupContentFilePath(BackupContentFileType.EnvSetting);
            return new EnvSettingReader().Read(path, EncodingBox.UTF8);
        }
        

        /// <summary>
        /// 指定された <see cref="EnvSetting"/> インスタンスを格納します。
        /// </summary>
        /// <param name="extraEnv">追加する <see cref="EnvSetting"/> インスタンスを指定します。</param>
        /// <param name="workingDir">ファイルを作成するフォルダのパスを指定します。</param>
        internal void AddExtraEnvSetting(EnvSetting extraEnv, string workingDir)
        {
            ThrowIf.Null(extraEnv, nameof(extraEnv));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupContentFileName(BackupContentFileType.EnvSetting);
            // As with the other adders, the old entry is removed first, and the new path is
            // registered only if Write succeeds.
            _refPathList.RemoveAllByFileName(fileName, true);

            var writer = new EnvSettingWriter(extraEnv);
            var path = Path.Combine(workingDir, fileName);
            var successful = writer.Write(path, EncodingBox.UTF8);
            if (successful)
            {
                _refPathList.AddOrUpdate(path);
            }
        }

        /// <summary>
        /// EnvSetting.lmFileInfo が格納する EnvSetting.lmFile が対応する
        /// システム設定上の機能のうち、サポートしないものを除外したデータを作成して <see cref="AddExtraEnvSetting(EnvSetting,string)"/> を実行します。
        /// </summary>
        /// <param name="envSetting">環境設定情報を指定します。</param>
        /// <param name="systemConfig">現在のシステム設定を指定します。</param>
        /// <param name="workingDir">ファイルを作成するフォルダのパスを指定します。</param>
        /// <param name="funcLimChecker">機能制限を判定するインスタンスを指定します。</param>
        private void AddExtraEnvSetting(EnvironmentSetting envSetting, SystemConfig systemConfig, string workingDir, IFunctionLimitChecker funcLimChecker)
        {
            ThrowIf.Null(envSetting, nameof(envSetting));
            ThrowIf.Null(systemConfig, nameof(systemConfig));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));
            ThrowIf.Null(funcLimChecker, nameof(funcLimChecker));

            // Starts from what is stored in the package, not from envSetting, so only blocks
            // already in the file can be kept, updated or cleared.
            EnvSetting currExtraEnv = MakeExtraEnvSetting();
            if (null == currExtraEnv)
            {
                return; // 残しておく必要がない。ぜんぶサポート外という場合もあるので、同じなら書き込まないように。
            }

            // changed records whether the result differs from the stored file. If it stays false,
            // nothing is written and the existing file is left as it is.
            bool changed = false;

            // CommVersion is carried over unchanged and never on its own causes a rewrite.
            uint commVersion = currExtraEnv.CommVersion;

            AnybusSetup? pfnEnvSetting = currExtraEnv.PfnSetup;
            if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_PROFINET))
            {
                // An unsupported PfnSetup is dropped, but it counts as a change only if the stored
                // file actually had one.
                changed |= pfnEnvSetting.HasValue;
                pfnEnvSetting = null;
            }

            AnybusSetup? eipEnvSetting = currExtraEnv.EipSetup;
            if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_ETHERNETIP))
            {
                // Same rule for EipSetup; when it is supported and present, the branch below
                // compares it with envSetting.
                changed |= eipEnvSetting.HasValue;
                eipEnvSetting = null;
            }
            else if (eipEnvSetting.HasValue)
            {
                // AnybusSetup is a struct, since it is used through Nullable, so anySetup is a
                // copy and its edits must be stored back into eipEnvSetting.
                AnybusSetup anySetup = eipEnvSetting.Value;

                var ipAddressSetting = envSetting.EtherNetIp;
                if (ipAddressSetting != null)
                {
                    // DHCP is encoded as 1 when enabled and 0 otherwise, to compare with the
                    // stored int field.
                    int dhcp = (ipAddressSetting.IsUseDhcpServer == SettingEnableType.Enable) ? 1 : 0;
                    // Null incoming addresses become new 4-byte arrays, while null stored arrays
                    // compare as empty. A null on both sides therefore still counts as different:
                    // 4 bytes against 0.
                    var ip = ipAddressSetting.RawIpAddress ?? new byte[4];
                    var subnet = ipAddressSetting.RawSubnetMask ?? new byte[4];
                    var gateway = ipAddressSetting.RawDefaultGateway ?? new byte[4];

                    // Any single difference in the DHCP flag or the three addresses replaces all
                    // four fields with the incoming values and marks a change. For example, the
                    // same IP with a new gateway still rewrites the file.
                    if (dhcp != anySetup.dhcp ||
                        !ip.SequenceEqual(anySetup.ip ?? new byte[0]) ||
                        !subnet.SequenceEqual(anySetup.subnet ?? new byte[0]) ||
                        !gateway.SequenceEqual(anySetup.gateway ?? new byte[0]))
                    {
                        anySetup.dhcp = dhcp;
                        anySetup.ip = ip;
                        anySetup.subnet = subnet;
                        anySetup.gateway = gateway;

                        eipEnvSetting = anySetup;
                        changed = true;
                    }
                }
            }

            // Oscillator bytes follow the same drop-if-unsupported rule; otherwise they are kept
            // byte for byte.
            byte[] oscInfo = currExtraEnv.OscInfo;
            if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_OSCILLATOR_INFO))
            {
                changed |= oscInfo != null;
                oscInfo = null;
            }

            // The rebuilt EnvSetting goes through the public AddExtraEnvSetting, which replaces
            // the stored file.
            if (changed)
            {
                var extraEnv = new EnvSetting(commVersion, pfnEnvSetting, eipEnvSetting, oscInfo);
                AddExtraEnvSetting(extraEnv, workingDir);
            }
        }

        #endregion

        #region 認証情報ファイル

        /// <summary>
        /// Uses AuthFile.CreateDefaultFile(null) only when MakeAuthFileCore returns null. That
        /// happens when no user-list record exists, or when default users were made and no settings
        /// file was found.
        /// </summary>
        private AuthFile MakeAuthFile()
        {
            var result = MakeAuthFileCore();
            if (null == result)
            {
                result = AuthFile.CreateDefaultFile(null);
            }
            return result;
        }

        private AuthFile MakeAuthFileCore()
        {
            // The user-list record is looked up by its fixed number in the info list; without it
            // there is nothing to read and null is returned.
            LmFileInfo usersInfo = FindAuthUsersInfo();
            if (usersInfo == null)
            {
                return null;
            }

            bool createdDefault = false;
            // When the reader returns null, default users are used. createdDefault remembers this
            // so the end of the method does not wrap default users in a default file.
            AuthUsers users = MakeAuthUsers(usersInfo);
            if (users == null)
            {
                users = AuthUsers.CreateDefaultUsers();
                createdDefault = true;
            }

            AuthFile sItem = null;
            // users is non-null here, so the null-conditional only guards a null GroupInfoList.
            var groupInfoSequence = users?.GroupInfoList ?? Enumerable.Empty<GroupInfo>();
            foreach (var groupInfo in groupInfoSequence)
            {
                // Each group's FileNo names its settings file. Numbers outside the auth-settings
                // range are rejected by FindAuthSettingsInfo, and those groups are skipped.
                int settingsFileNo = (int)groupInfo.FileNo;
                var settingsInfo = FindAuthSettingsInfo(settingsFileNo);
                if (settingsInfo != null)
                {
                    // A settings file that reads back as null becomes an empty AuthSettings, while
                    // its file number is still kept in the AuthFile.
                    var settings = MakeAuthSettings(settingsInfo);
                    if (settings == null)
                    {
                        settings = new AuthSettings();
                    }

                    // 最初に見つけた認証設定ファイルを使用する。
                    sItem = new AuthFile(users, settings, settingsFileNo);
                    break;
                }
            }

            // With real users but no usable settings file, a default file is built around those
            // users. With default users, null is returned so MakeAuthFile builds the full default.
            if ((sItem == null) && !createdDefault)
            {
                sItem = AuthFile.CreateDefaultFile(users);
            }
            return sItem;
        }

        /// <summary>
        /// FSYS.lmFileInfoList.ini から、
        /// 認可ユーザ情報のファイルNo に対応する
        /// <see cref="LmCore.Session.LmFileInfo"/> インスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="LmCore.Session.LmFileInfo"/> インスタンスを返却します。
        /// 見つからない場合は null。
        /// </returns>
        private LmFileInfo FindAuthUsersInfo()
        {
            // Fixed record number of the user list, the same number AddAuthUsers writes under.
            int fno = 131067;
            LmFileInfo sItem = _refInfoList.FindByFileNo(fno);
            return sItem;
        }

        /// <summary>
        /// <see cref="LmCore.Session.LmFileSpec.AUTH_USERS_FILENAME"/> 
        /// に対応するリソースファイルからグループ結果を作成します。
        /// </summary>
        /// <param name="fileInfo">
        /// グループ一覧ファイルに対応する <see cref="LmCore.Session.LmFileInfo"/> を指定します。
        /// </param>
        /// <returns>
        /// グループ一覧を含む <see cref="LmCore.MarkingData.AuthUsers"/> を返却します。
        /// </returns>
        private AuthUsers MakeAuthUsers(LmFileInfo fileInfo)
        {
            if (fileInfo == null)
            {
                return null;
            }

            // The data file is located by the record's number and decoded as UTF-8.
            var filePath = _refPathList.FindLmFilePath(fileInfo.Fileno);
            var reader = new LmConv.AuthFile.AuthUsersReader();
            var sItem = reader.Read(filePath, EncodingBox.UTF8);
            return sItem;
        }

        /// <summary>
        /// FSYS.lmFileInfoList.ini から、認証設定に対応する <see cref="LmCore.Session.LmFileInfo"/>
        /// インスタンスを返却します。
        /// </summary>
        /// <param name="fno">
        /// ファイルNo を指定します。
        /// <see cref="LmCore.Session.LmFileSpec.IsInRangeAuthSettingsFileNo(int)"/> に
        /// 適合しない（グループ認証設定ではない）場合は null を返却します。
        /// </param>
        /// <returns>
        /// <see cref="LmCore.Session.LmFileInfo"/> インスタンスを返却します。
        /// 見つからない場合は null。
        /// </returns>
        private LmFileInfo FindAuthSettingsInfo(int fno)
        {
            // Numbers outside the auth-settings range give null without touching the info list.
            if (!LmCore.Session.LmFileSpec.IsInRangeAuthSettingsFileNo(fno))
            {
                return null;
            }

            LmFileInfo sItem = _refInfoList.FindByFileNo(fno);
            return sItem;
        }

        /// <summary>
        /// 認証設定ファイルから認証設定を作成します。
        /// </summary>
        /// <param name="fileInfo">
        /// 認証設定ファイルに対応する <see cref="LmCore.Session.LmFileInfo"/> を指定します。
        /// </param>
        /// <returns>
        /// 認証設定を含む <see cref="LmCore.MarkingData.AuthSettings"/> を返却します。
        /// </returns>
        private AuthSettings MakeAuthSettings(LmFileInfo fileInfo)
        {
            if (fileInfo == null)
            {
                return null;
            }

            // Same lookup as MakeAuthUsers, with the settings reader; also UTF-8.
            var filePath = _refPathList.FindLmFilePath(fileInfo.Fileno);
            var reader = new LmConv.AuthFile.AuthSettingsReader();
            var sItem = reader.Read(filePath, EncodingBox.UTF8);
            return sItem;
        }

        internal void AddAuthFile(AuthFile authFile, string workingDir)
        {
            ThrowIf.Null(authFile, nameof(authFile));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // One timestamp is taken for both files, so the user and settings records carry the
            // same modified date.
            var dateModified = DateTime.Now;
            AddAuthUsers(authFile.Users, workingDir, dateModified);
            var fileNoNullable = authFile.FileNo;
            // The settings file is written only when the AuthFile carries a settings file number.
            if (fileNoNullable != null)
            {
                AddAuthSettings(fileNoNullable.Value, authFile.Settings, workingDir, dateModified);
            }
        }

        private void AddAuthUsers(AuthUsers users, string workingDir, DateTime dateModified)
        {
            ThrowIf.Null(users, nameof(users));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            int fno = 131067;

            // Clears the old record, its record-file entry and its path entries before writing, so
            // AddLmFileInfoFile below finds no earlier record for this number.
            RemoveLmFile(fno);

            var path = Path.Combine(workingDir, PackageFileNameFormatter.GetInstance().FormatLmFileName(fno));
            var writer = new LmConv.AuthFile.AuthUsersWriter(users);
            // The writer's result is not checked; the size is read from the written file right
            // after.
            writer.Write(path, EncodingBox.UTF8);

            var fileSize = (uint)WinFileSystemHelper.GetFileSizeInBytes(path);
            // The record carries no hash (null) and -1 as its last argument, unlike the root,
            // common and marking records, which carry an MD5 hash.
            var fileInfo = new LmFileInfo(
                fno,
                fileSize,
                LmFileType.AuthUsers,
                LmFileSpec.AUTH_USERS_FILENAME,
                dateModified,
                null,
                -1);
            AddLmFileInfoFile(fileInfo, workingDir);
            _refPathList.AddOrUpdate(path);
        }

        private void AddAuthSettings(int fno, AuthSettings settings, string workingDir, DateTime dateModified)
        {
            ThrowIf.Null(settings, nameof(settings));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // Out-of-range numbers are ignored without error, and then nothing is removed or
            // written.
            if (!LmFileSpec.IsInRangeAuthSettingsFileNo(fno))
            {
                return;
            }

            RemoveLmFile(fno);

            var path = Path.Combine(workingDir, PackageFileNameFormatter.GetInstance().FormatLmFileName(fno));
            var writer = new LmConv.AuthFile.AuthSettingsWriter(settings);
            writer.Write(path, EncodingBox.UTF8);

            var fileSize = (uint)WinFileSystemHelper.GetFileSizeInBytes(path);
            var fileInfo = new LmFileInfo(
                fno,
                fileSize,
                LmFileType.AuthSettings,
                LmFileSpec.AUTH_SETTINGS_FILENAME,
                dateModified,
                null,
                -1);
            AddLmFileInfoFile(fileInfo, workingDir);
            _refPathList.AddOrUpdate(path);
        }

        #endregion

        #region ルートファイル

        /// <summary>
        /// Rebuilds a RootFile from the stored root data file and its record, the system config,
        /// the common file and the resources. Returns null if either the root data file or its
        /// record is missing.
        /// </summary>
        internal RootFile MakeRootFile(string modelName, SystemConfig systemConfig, LmAltpInfo altpInfo)
        {
            ThrowIf.NullOrEmpty(modelName, nameof(modelName));

            var lmRootFile = MakeLmRootFile();
            if (lmRootFile == null)
            {
                return null;
            }

            // The record for the root file number supplies the modified date of the new RootFile.
            var fileInfo = _refInfoList.FindByFileNo(131071);
            var lmRootFileInfo = fileInfo?.ToRootFileInfo();
            if (lmRootFileInfo == null)
            {
                return null;
            }

            var newRootFile = new RootFile(lmRootFileInfo.DateModified, modelName);
			// フォントの変更日時。
			newRootFile.DateFontChanged = lmRootFile.DateFontChanged;

			// システム設定から飛び印刷設定を作成
            MakeFlyingSetting(systemConfig, newRootFile);
            // 共通設定ファイル
            MakeCommonFile(newRootFile);
            // FSYSに格納されていた、マーキング内容のリソース
            // ロゴデータ、フォントデータ
            var resourceFiles = MakeFsysResourceFiles(lmRootFile) ?? Enumerable.Empty<ResourceFile>();

            // バックアップ情報で管理するリソース
            var altpFile = MakeAltpFile(altpInfo);

            // The AltP resource, when present, is appended after the FSYS resources, and all are
            // added in that order.
            var list = resourceFiles.ToList();
            if (altpFile != null)
            {
                list.Add(altpFile);
            }
            foreach (var resourceFile in list)
            {
                newRootFile.AddResource(resourceFile, true);
            }
            return newRootFile;
        }

        /// <summary>
        /// ルートファイルのインスタンスを作成します。
        /// </summary>
        /// <returns><see cref="LmCore.Session.LmRootFile"/> のインスタンスを返却します。</returns>
        private LmRootFile MakeLmRootFile()
        {
            // Returns null unless the root data file path is registered and the file exists on
            // disk.
            LmRootFile result = null;
            var path = _refPathList.FindLmFilePath(131071);
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                var reader = new LmConv.RootFile.RootFileReader();
                result = reader.Read(path);
            }
            return result;
        }

        internal void AddLmRootFile(RootFile rootFile, string workingDir, bool includeCommon, bool includeFont)
        {
            ThrowIf.Null(rootFile, nameof(rootFile));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            int fileNo = 131071;
            // Removes the root file's record and path first, so the new record file can be created
            // without AddLmFileInfoFile finding an old one.
            RemoveLmFile(fileNo);

            var lmRootFile = new LmRootFile();

            // Collects marking and logo records, plus font records if includeFont is set, from the
            // shared info list, then sorts them by file number. For example, mark 2, logo 10 and
            // mark 5 become 2, 5, 10.
            var fileInfos = new LmFileInfoList();
            // マーキングファイル
            fileInfos.AddRange(_refInfoList.FindAllSortedMarkFileInfo());
            // lmFileInfoList.ini に格納されていた、マーキング内容のリソース
            // ロゴデータ
            fileInfos.AddRange(_refInfoList.FindAllSortedLogoFileInfo());
            if (includeFont)
            {
                // フォントデータ
                fileInfos.AddRange(_refInfoList.FindAllSortedFontFileInfo());
            }

            // ファイルNo 順に並べ替え
            LmFileInfoList refInfoList = new LmFileInfoList(fileInfos.OrderBy(i => i.Fileno));
            foreach (var item in refInfoList)
            {
                lmRootFile.Files.Add(item);
            }

            // The common file written by AddCommonFile is set as the root's Settings and appended
            // to Files after the sorted entries.
            if (includeCommon)
            {
                // rootFile の共通設定を CommonSetting.lmFileInfo, CommonSetting.lmFile にして格納。
                var commonFileInfo = AddCommonFile(rootFile, workingDir);
                lmRootFile.Settings = commonFileInfo;
                lmRootFile.Files.Add(commonFileInfo);
            }

            if (includeFont)
            {
                // ResetFonts takes its font data from rootFile, and only when fonts are included.
                lmRootFile.ResetFonts(rootFile);
            }

            var path = Path.Combine(workingDir, PackageFileNameFormatter.GetInstance().FormatLmFileName(fileNo));
            var writer = new LmConv.RootFile.RootFileWriter();
            writer.Write(lmRootFile, path);

            // 新規サイズとハッシュを rootFile の lmFileInfo に上書きする。
            LmFileInfo newInfo = null;
            // The written file is reopened to measure its length and hash the whole stream with
            // MD5. Both values go into the new record along with the current time.
            using (var rootFileStream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
                {
                    newInfo = new LmFileInfo(
                        fileNo,
                        (uint)rootFileStream.Length,
                        LmFileType.RootFile,
                        LmFileSpec.ROOT_FILENAME,
                        DateTime.Now,
                        md5.ComputeHash(rootFileStream),
                        -1);
                }
            }
            // The record file and the data path are registered after the stream is closed.
            AddLmFileInfoFile(newInfo, workingDir);
            _refPathList.AddOrUpdate(path);
        }

        /// <summary>
        /// ルートファイルに設定する飛び印刷設定を作成します。
        /// </summary>
        /// <param name="systemConfig">システム設定を指定します。</param>
        /// <param name="dstRootFile">更新するルートファイルを指定します。</param>
        private void MakeFlyingSetting(SystemConfig systemConfig, RootFile dstRootFile)
        {
            ThrowIf.Null(dstRootFile, nameof(dstRootFile));

            // 新規に飛び印刷設定を代入する可能性があるインスタンスを確保します。
            var flyingSetting = dstRootFile.FlyingSetting ??
                new CommonFlyingSetting(dstRootFile);

            // システム設定から値を取得して、飛び印刷設定情報に反映させます。
            if (systemConfig != null)
            {
                var interpreter = new SystemConfigInterpreter(systemConfig);
                // Without a config, the setting keeps the values it already has.
                interpreter.TakeFlyingSetting(flyingSetting);
            }

            // 新規に飛び印刷設定を生成した場合、ルートファイルに保存するように。
            var oldFlyingSetting = dstRootFile.FlyingSetting;
            // Reference comparison: when the root already had a setting, it was edited in place
            // above and nothing is added. Only a newly created setting is added to the root file.
            if ((oldFlyingSetting != flyingSetting))
            {
                if (oldFlyingSetting != null)
                {
                    dstRootFile.Remove(oldFlyingSetting);
                }
                dstRootFile.Add(flyingSetting);
            }
        }

        /// <summary>
        /// 共通設定ファイルから、ルートファイルで保持する共通設定情報を読み込みます。
        /// </summary>
        /// <param name="dstRootFile">更新するルートファイルを指定します。</param>
        private void MakeCommonFile(RootFile dstRootFile)
        {
            ThrowIf.Null(dstRootFile, nameof(dstRootFile));

            // Reads the common file into dstRootFile only when its record exists and its data file
            // is on disk; otherwise the root keeps its current common settings.
            var fileInfo = _refInfoList.FindByFileNo(131069);
            if (fileInfo != null)
            {
                var path = _refPathList.FindLmFilePath(fileInfo);
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    var reader = new LmConv.MarkFile.CommonFileReader();
                    reader.Read(dstRootFile, path);
                }
            }
        }

        internal LmFileInfo AddCommonFile(RootFile srcRootFile, string workingDir)
        {
            ThrowIf.Null(srcRootFile, nameof(srcRootFile));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // The same fixed number that MakeCommonFile reads from; the old record, record file
            // and path are cleared first.
            int fileNo = 131069;
            RemoveLmFile(fileNo);

            var path = Path.Combine(workingDir, PackageFileNameFormatter.GetInstance().FormatLmFileName(fileNo));
            var writer = new LmConv.MarkFile.CommonFileWriter();
            writer.Write(srcRootFile, path);

            LmFileInfo commonFileInfo = null;
            using (var fileStream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
                {
                    // The record takes the root file's modified date, its file number as the last
                    // argument, and an MD5 hash of the written file.
                    commonFileInfo = new LmFileInfo(
                        fileNo,
                        (uint)fileStream.Length,
                        LmFileType.CommonFile,
                        LmFileSpec.COMMONSETTING_FILENAME,
                        srcRootFile.FileInfo.DateModified,
                        md5.ComputeHash(fileStream),
                        srcRootFile.FileInfo.Fileno);
                }
            }
            AddLmFileInfoFile(commonFileInfo, workingDir);
            _refPathList.AddOrUpdate(path);
            return commonFileInfo;
        }

        /// <summary>
        /// ルートファイルからマーキング内容のリソースを作成します。
        /// </summary>
        /// <param name="lmRootFile"><see cref="LmCore.Session.LmRootFile"/> を指定します。</param>
        /// <returns>リソースファイルの一覧を返却します。</returns>
        private IEnumerable<ResourceFile> MakeFsysResourceFiles(LmRootFile lmRootFile)
        {
            ThrowIf.Null(lmRootFile, nameof(lmRootFile));

            var resourceFiles = new List<ResourceFile>();
            var fileInfos = lmRootFile.Files ?? Enumerable.Empty<LmFileInfo>();
            foreach (var lmFileInfo in fileInfos)
            {
                // Entries listed in the root file but missing from the shared info list are
                // skipped, and the info-list record, not the root's copy, decides the type.
                var fileInfo = _refInfoList.FindByFileNo(lmFileInfo.Fileno);
                if (fileInfo != null)
                {
                    ResourceFile resourceFile = null;
                    // Fonts need the root file to resolve their slot. The listed logo types go to
                    // MakeLogoFile, while AlSettingFile and any other type produce no resource
                    // here.
                    switch (fileInfo.FileType)
                    {
                        case LmFileType.FontFile:
                            // フォント
                            resourceFile = MakeFontFile(fileInfo, lmRootFile);
                            break;
                        case LmFileType.VecFile:
                        case LmFileType.DxfFile:
                        case LmFileType.HpglFile:
                        case LmFileType.BmpFile:
                        case LmFileType.JpegFile:
                        case LmFileType.TtdFile:
                            // ロゴ
                            resourceFile = MakeLogoFile(fileInfo);
                            break;
                        case LmFileType.AlSettingFile:
                            break;
                    }
                    if (resourceFile != null)
                    {
                        resourceFiles.Add(resourceFile);
                    }
                }
            }
            return resourceFiles;
        }

        /// <summary>
        /// フォントを含む <see cref="LmCore.MarkingData.ResourceFile"/> を作成します。
        /// </summary>
        /// <param name="fileInfo">FSYSに含まれるリソースのファイル情報を指定します。</param>
        /// <param name="lmRootFile">
        /// フォント情報を取得するルートファイルを指定します。
        /// </param>
        /// <returns>作成されたインスタンスを返却します。</returns>
        private ResourceFile MakeFontFile(LmFileInfo fileInfo, LmRootFile lmRootFile)
        {
            ThrowIf.Null(fileInfo, nameof(fileInfo));
            ThrowIf.Null(lmRootFile, nameof(lmRootFile));

            // A record without a name cannot be matched to the root's font entries, so null is
            // returned.
            var fileName = fileInfo.Filename;
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            var spec = FontFileRegistrationSpec.GetInstance();

            // LmRootFile.FonxName に一致
            ResourceFile result = null;
            var srcPath = _refPathList.FindLmFilePath(fileInfo);
            if (!string.IsNullOrEmpty(srcPath) && File.Exists(srcPath))
            {
                // Only the first slot whose font name matches is used; the loop body always
                // breaks, so any further matches are ignored.
                var pairSequence = lmRootFile.FindAllFontInfoByFonxName(fileName);
                foreach (var pair in pairSequence)
                {
                    int slotNo = pair.Item1; 
                    var slotKey = FontSlot.ConvertToSlotKey(slotNo);

                    // The copy lands in the same folder as the stored data file.
                    var workingDir = Path.GetDirectoryName(srcPath);
                    var dateModified = fileInfo.DateModified;

                    // 元ファイルを、workingDir の下に Windows 用のファイル名で書き込みます。
                    var winRelativeName = WorkgroupSynchronizer.GetWinFileName(fileInfo);
                    var newPath = Path.Combine(workingDir, winRelativeName);
                    // The target is cleared of read-only and hidden flags and deleted before
                    // copying. The flags are then cleared again on the copy, and its time is set
                    // to the record's date.
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath);
                    WinFileSystemHelper.DeleteFile(newPath);
                    WinFileSystemHelper.Copy(srcPath, newPath, true);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath);
                    WinFileSystemHelper.SetLastWriteTime(newPath, dateModified);
                    // The resource is keyed by the slot key, and UpdateLocalFileInfo then stamps
                    // it with the record's number, size and date.
                    result = spec.CreateNewResource(slotKey, newPath, workingDir);
                    UpdateLocalFileInfo(fileInfo, result);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// ロゴを含む <see cref="LmCore.MarkingData.ResourceFile"/> を作成します。
        /// </summary>
        /// <param name="fileInfo">FSYSに含まれるリソースのファイル情報を指定します。</param>
        /// <returns>作成されたインスタンスを返却します。</returns>
        internal ResourceFile MakeLogoFile(LmFileInfo fileInfo)
        {
            ThrowIf.Null(fileInfo, nameof(fileInfo));

            // Only the DXF, HPGL, BMP and JPEG logos keep an original file next to the table file;
            // any other type throws.
            bool originalContainable = false;
            switch (fileInfo.FileType)
            {
                case LmFileType.VecFile:
                case LmFileType.TtdFile:
                    break;
                case LmFileType.DxfFile:
                case LmFileType.HpglFile:
                case LmFileType.BmpFile:
                case LmFileType.JpegFile:
                    originalContainable = true;
                    break;
                default:
                    throw new NotSupportedException("対応していないファイルタイプです。: " + fileInfo.FileType);
            }

            var spec = LogoFileRegistrationSpec.GetInstance();

            ResourceFile result = null;
            var srcPath = _refPathList.FindLmFilePath(fileInfo);
            if (!string.IsNullOrEmpty(srcPath) && File.Exists(srcPath))
            {
                // Copies go into the folder of the stored data file, not into a separate working
                // folder.
                var workingDir = Path.GetDirectoryName(srcPath);
                var dateModified = fileInfo.DateModified;
                if (originalContainable)
                {
                    // 元ファイルをテーブルファイルとして、workingDir の下に、
                    // (NewWorkingDir) (newFileName1).lmFile の形式で書き込む。
                    var tableFileName = WorkgroupSynchronizer.GetWinFileName(fileInfo);
                    var newPath1 = Path.Combine(workingDir, tableFileName);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath1);
                    WinFileSystemHelper.DeleteFile(newPath1);
                    WinFileSystemHelper.Copy(srcPath, newPath1, true);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath1);
                    WinFileSystemHelper.SetLastWriteTime(newPath1, dateModified);

                    // 同じフォルダに、(NewWorkingDir) (newFileName2).lmFileInfo の形式で、
                    // インラインロゴファイルの情報を書き込む。
                    var fileNameExcl = PathHelper.GetFileNameWithoutExtension(tableFileName) + LmFileTypeExtention.GetFileExtension(fileInfo.FileType, false);
                    var newPath2 = Path.Combine(workingDir, fileNameExcl);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath2);
                    WinFileSystemHelper.DeleteFile(newPath2);

                    // The converter comes from the service locator. When none is registered, no
                    // original is extracted, yet the resource still points at newPath2.
                    var resourceFileConverter = ServiceLocator.Instance.GetService<IResourceFileConverter>();
                    resourceFileConverter?.ExtractOriginalFile(newPath1, newPath2, dateModified, false);

                    // The resource's main path is the extracted original, and newPath1 is passed
                    // as its table file.
                    result = spec.CreateNewResource(newPath2, string.Empty, newPath1);
                    UpdateLocalFileInfo(fileInfo, result);
                }
                else
                {
                    // 元ファイルを、workingDir の下に Windows 用のファイル名で書き込む。
                    var relativeName = WorkgroupSynchronizer.GetWinFileName(fileInfo);
                    var newPath = Path.Combine(workingDir, relativeName);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath);
                    WinFileSystemHelper.DeleteFile(newPath);
                    WinFileSystemHelper.Copy(srcPath, newPath, true);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(newPath);
                    WinFileSystemHelper.SetLastWriteTime(newPath, dateModified);

                    // VEC and TTD logos have no separate original; the copied file is the resource
                    // itself.
                    result = spec.CreateNewResource(newPath, string.Empty, string.Empty);
                    UpdateLocalFileInfo(fileInfo, result);
                }
            }
            return result;
        }

        private ResourceFile MakeAltpFile(LmAltpInfo altpInfo)
        {
            // ここでは一律で AltP ファイルのリソースを作ります。
            // 現在のシステムで使用できるかどうかは、
            // AltP ファイル連携機能の対応を調べて、
            // 使用するかどうかを判断してください。

            ResourceFile result = null;
            if (altpInfo != null)
            {
                var fileName = PackageFileNameFormatter.GetInstance().FormatAltpFileName();
                // The AltP file is found by its fixed name in the path list. Without it no
                // resource is made, even when altpInfo is given.
                var filePath = _refPathList.FindByFileName(fileName);
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    var workingDir = Path.GetDirectoryName(filePath);
                    var dateModified = ((LmFileInfo)altpInfo).DateModified;

                    // The copy is named after the file name recorded in altpInfo and placed in the
                    // folder of the stored AltP file.
                    string winFileName = ((LmFileInfo)altpInfo).Filename;
                    string innerFilePath = Path.Combine(workingDir, winFileName);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(innerFilePath);
                    WinFileSystemHelper.DeleteFile(innerFilePath);
                    WinFileSystemHelper.Copy(filePath, innerFilePath, true);
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(innerFilePath);
                    WinFileSystemHelper.SetLastWriteTime(innerFilePath, dateModified);

                    // かならずリソースファイルの種類にするためにここで生成する。
                    string fileType = LmFileType.AlSettingFile.ToString();
                    // Built directly with the AlSettingFile type string rather than through a
                    // registration spec.
                    result = new ResourceFile(innerFilePath, null, fileType, string.Empty);
                    UpdateLocalFileInfo(altpInfo, result);
                }
            }
            return result;
        }

        /// <summary>
        /// ローカルファイルに保存したリソースの管理情報を更新します。
        /// </summary>
        /// <param name="srcFileInfo">ローカルファイル情報へ反映したいデータを持つインスタンスを指定します。</param>
        /// <param name="dstResourceFile">
        /// ローカルファイルを含むリソースファイルのインスタンスを指定します。
        /// </param>
        private void UpdateLocalFileInfo(LmFileInfo srcFileInfo, ResourceFile dstResourceFile)
        {
            // Applies to both the outer FileInfo and the InnerFileInfo; either may be null and is
            // then skipped.
            ThrowIf.Null(dstResourceFile, nameof(dstResourceFile));
            UpdateLocalFileInfo(srcFileInfo, dstResourceFile.FileInfo);
            UpdateLocalFileInfo(srcFileInfo, dstResourceFile.InnerFileInfo);
        }

        /// <summary>
        /// ローカルファイルに保存したリソースの管理情報を更新します。
        /// </summary>
        /// <param name="srcFileInfo">ローカルファイル情報へ反映したいデータを持つインスタンスを指定します。</param>
        /// <param name="dstLocalFileInfo">ローカルファイル情報のインスタンスを指定します。</param>
        private void UpdateLocalFileInfo(LmFileInfo srcFileInfo, LocalFileInfo dstLocalFileInfo)
        {
            ThrowIf.Null(srcFileInfo, nameof(srcFileInfo));

            if(dstLocalFileInfo != null)
            {
                // Only number, size and date are copied; name and type stay as the resource set
                // them.
                dstLocalFileInfo.Fileno = srcFileInfo.Fileno;
                dstLocalFileInfo.FileSize = srcFileInfo.FileSize;
                dstLocalFileInfo.DateModified = srcFileInfo.DateModified;
            }
        }

        #endregion

        #region リソースファイル

        /// <summary>
        /// リソースファイルを追加します。
        /// </summary>
        /// <param name="resourceFile">追加する <see cref="ResourceFile"/> インスタンスを指定します。</param>
        /// <param name="workingDir">ローカルメモリファイルを作成するフォルダのパスを指定します。</param>
        /// <returns>追加したファイルの情報を返却します。</returns>
        internal LmFileInfo AddFsysResourceFile(ResourceFile resourceFile, string workingDir)
        {
            ThrowIf.Null(resourceFile, nameof(resourceFile));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            if (resourceFile.FileInfo == null)
            {
                return null;
            }

            var sourcePath = resourceFile.InnerFilepath;
            if (string.IsNullOrEmpty(sourcePath) || !File.Exists(sourcePath))
            {
                return null;
            }

            // A free number is taken from the resource range. -1 means the range is full, and then
            // nothing is written.
            int freeFileNo = FindFreeResourceFileNo();
            if (0 > freeFileNo)
            {
                // 空きファイルNoが見つからないから書き込めない。
                return null;
            }

            var path = Path.Combine(workingDir, PackageFileNameFormatter.GetInstance().FormatLmFileName(freeFileNo));
            if (!PathHelper.PathEquals(path, sourcePath))
            {
                // Open() ロックを回避するために無条件コピーはしない。
                WinFileSystemHelper.Copy(sourcePath, path, true);
            }

            // 元ファイルの更新日時が引き継がれていない
            var dateModified = resourceFile.FileInfo.DateModified;
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(path);
            WinFileSystemHelper.SetLastWriteTime(path, dateModified);

            var fileType = resourceFile.FileInfo.FileType; // このタイミングでは元ファイルのファイルタイプであることを期待。
            LmFileInfo newInfo = null;

            // Length and hash are read from the source file. When a copy was made, the destination
            // holds the same content.
            using (var resourceFileStream = 
                WinFileSystemHelper.CreateFileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // 新規サイズとハッシュでインスタンスを作る。
                using (var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
                {
                    // The last argument is 131071, the number MakeLmRootFile reads the root data
                    // file from.
                    newInfo = new LmFileInfo(
                        freeFileNo,
                        (uint)resourceFileStream.Length,
                        fileType,
                        PathHelper.GetFileName(sourcePath),
                        dateModified,
                        md5.ComputeHash(resourceFileStream),
                        131071);
                }
            }
            // Putting the record in the info list marks the number as used, so the next
            // FindFreeResourceFileNo call skips it.
            AddLmFileInfoFile(newInfo, workingDir);
            _refPathList.AddOrUpdate(path);
            return newInfo;
        }

        /// <summary>
        /// グループで登録することはないので、同じファイルNoは存在しないはずだが、
        /// 一応リストのすべて対象にしておく。
        /// </summary>
        /// <param name="fileType">ファイルの種類を指定します。</param>
        /// <param name="fileName">ファイル名を指定します。</param>
        /// <returns>二つ以上あったら最後のものを返却する。</returns>
        internal LmFileInfo RemoveFsysResourceFile(LmFileType fileType, string fileName)
        {
            // ToArray takes a snapshot of the matches before RemoveLmFile changes the info list
            // being searched. The last non-null removal is returned, or null when nothing matched.
            var targets = _refInfoList.FindAllSorted(fileType, fileName).ToArray();
            LmFileInfo candidate = null;
            foreach (var target in targets)
            {
                var fileInfo = RemoveLmFile(target.Fileno);
                if (null != fileInfo)
                {
                    candidate = fileInfo;
                }
            }
            return candidate;
        }

        #endregion

        #region マーキングファイル

        internal MarkingFile MakeMarkingFile(int fno)
        {
            // Null when no marking record has that number; otherwise the data file is converted
            // together with its record.
            var fileInfo = _refInfoList.FindByMarkFileNo(fno);
            if (fileInfo == null)
            {
                return null;
            }

            var path = _refPathList.FindLmFilePath(fileInfo);
            return LmFileConverter.ConvertToMarkingFile(fileInfo, path);
        }
        
        /// <summary>
        /// ファイル情報はファイルにして格納する。
        /// </summary>
        /// <param name="fno">ファイルNo を指定します。</param>
        /// <param name="markFile">追加する <see cref="MarkingFile"/> インスタンスを指定します。</param>
        /// <param name="workingDir">ローカルメモリファイルを作成するフォルダのパスを指定します。</param>
        /// <param name="rootFileNo">マーキングファイルを格納する flm ファイルの番号を指定。</param>
        /// <param name="withPackedFileInfo">
        /// ファイル情報のインスタンスをファイルで保存する場合は True、
        /// リストファイル一覧内に格納する場合は False。
        /// </param>
        internal LmFileInfo AddMarkingFile(int fno, MarkingFile markFile, string workingDir, int rootFileNo, bool withPackedFileInfo)
        {
            ThrowIf.Null(markFile, nameof(markFile));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            if (!LmFileSpec.IsInRangeMarkingFileNo(fno))
            {
                // ファイルNo の範囲外だから保存しない。
                return null;
            }

            // The marking file's own record is renumbered to fno, so the written data and the new
            // record agree on the number.
            if (fno != markFile.FileInfo.Fileno)
            {
                markFile.FileInfo.Fileno = fno;
            }

            // ファイル追加前にスクリプトを更新。
            ScriptHelper.UpdateScript(markFile);

            var path = Path.Combine(workingDir, PackageFileNameFormatter.GetInstance().FormatLmFileName(fno));
            var writer = new LmConv.MarkFile.MarkFileWriter();
            writer.Write(markFile, path);

            // マーキングバージョンは常にアプリで使用している値で書き込むようにします。
            markFile.Version = LmConv.MarkFile.MarkFileSpec.FILE_VERSION.ToString();

            LmFileInfo newInfo = null;
            // Length and MD5 come from the written file. The name comes from the marking file's
            // record and the date from the marking file itself.
            using (var markStream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // サイズとハッシュが更新されている
                using (var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
                {
                    newInfo = new LmFileInfo(
                        fno,
                        (uint)markStream.Length,
                        LmFileType.MarkingFile,
                        markFile.FileInfo.Filename,
                        markFile.DateModified,
                        md5.ComputeHash(markStream),
                        rootFileNo);
                }
            }

            // The data path is registered in both modes. withPackedFileInfo only decides whether
            // the record gets its own record file through AddLmFileInfoFile, which also adds it to
            // the info list, or goes only into the info list.
            _refPathList.AddOrUpdate(path);
            if (withPackedFileInfo)
            {
                // lmFileInfoList 配下に作成。
                AddLmFileInfoFile(newInfo, workingDir);
            }
            else
            {
                // lmFileInfoList.ini 内に作成。
                _refInfoList.AddOrUpdate(newInfo);
            }
            return newInfo;
        }

        /// <summary>
        /// Removes the record, its record-file entry and its data path, then the serialized copy's
        /// entry. Returns the removed record, or null.
        /// </summary>
        internal LmFileInfo RemoveMarkingFile(int fno)
        {
            var result = RemoveLmFile(fno);
            RemoveSerializedMarkingFile(fno);
            return result;
        }

        /// <summary>
        /// Renumbers markFile the way AddMarkingFile does, and ignores numbers outside the marking
        /// range.
        /// </summary>
        internal void AddSerializedMarkingFile(int fno, MarkingFile markFile, string workingDir)
        {
            ThrowIf.Null(markFile, nameof(markFile));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            if (!LmFileSpec.IsInRangeMarkingFileNo(fno))
            {
                return;
            }

            if (fno != markFile.FileInfo.Fileno)
            {
                markFile.FileInfo.Fileno = fno;
            }

            var fileName = PackageFileNameFormatter.GetInstance().FormatSerializedMarkingFileName(fno);
            var path = Path.Combine(workingDir, fileName);
            // The serialized copy is written under its own name and registered; no earlier entry
            // is removed first, unlike in the other adders.
            SerializationUtil.GetInstance().SerializeMarkingFile(markFile, path);
            _refPathList.AddOrUpdate(path);
        }

        /// <summary>
        /// Drops only the serialized copy's path entry; the marking record and data file stay.
        /// </summary>
        internal void RemoveSerializedMarkingFile(int fno)
        {
            var fileName = PackageFileNameFormatter.GetInstance().FormatSerializedMarkingFileName(fno);
            _refPathList.RemoveAllByFileName(fileName, true);
        }

        #endregion

        #region バックアップ情報ファイル

        internal LmFileInfo RenameMarkingFile(int fno, string newName, string workingDir)
        {
            // Takes the record out of the info list. When no record had that number, null is
            // returned and nothing else changes.
            var removedInfos = _refInfoList.RemoveAllByFileNo(fno);
            var fileInfo = removedInfos.FirstOrDefault();
            if(fileInfo == null)
            {
                return null;
            }
            // The old record-file entry is removed so AddLmFileInfoFile can write the renamed
            // record, which also puts it back into the info list.
            RemoveLmFileInfoFile(fno);

            fileInfo.Filename = newName;
            AddLmFileInfoFile(fileInfo, workingDir);
            return fileInfo;
        }

        internal LocalArchiver.BackupRoot MakeBackupRoot(out IEnumerable<IDelayInitializeItem> delayInitializeItems)
        {
            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupRootFileName();
            var path = _refPathList.FindByFileName(fileName);
            // A missing file gives null with an empty delayInitializeItems, so the out value is
            // set on every path.
            if(string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                // 空のリストを返却。
                delayInitializeItems = Enumerable.Empty<IDelayInitializeItem>();
                return null;
            }

            return SerializationUtil.GetInstance().DeserializeBackupRoot(path, out delayInitializeItems);
        }

        internal void AddBackupRoot(LocalArchiver.BackupRoot backupRoot, string workingDir)
        {
            ThrowIf.Null(backupRoot, nameof(backupRoot));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            var fileName = PackageFileNameFormatter.GetInstance().FormatBackupRootFileName();
            // The old backup-root entry is removed, the serialized root is written, and its path
            // is registered.
            _refPathList.RemoveAllByFileName(fileName, true);

            var path = Path.Combine(workingDir, fileName);
            SerializationUtil.GetInstance().SerializeBackupRoot(backupRoot, path);
            _refPathList.AddOrUpdate(path);
        }

        #endregion

        /// <summary>
        /// FSYS.lmFileInfoList.ini から、指定されたファイルNo に一致する LmFileInfo インスタンスを削除します。
        /// </summary>
        /// <param name="fno">ファイルNo を指定します。</param>
        internal LmFileInfo RemoveLmFile(int fno)
        {
            // Removes every record with the number but returns only the first, or null if none
            // existed. It then drops the record-file entry and every path entry for that number.
            var removedInfos = _refInfoList.RemoveAllByFileNo(fno);
            var fileInfo = removedInfos.FirstOrDefault();

            RemoveLmFileInfoFile(fno);
            _refPathList.RemoveAllByFileNo(fno, true);
            return fileInfo;
        }

        private int FindFreeResourceFileNo()
        {
            // 使用しているファイルNo.一覧を取得
            var usedFnos = _refInfoList.Select(i => i.Fileno).OrderBy(n => n);

            // 使用可能なリソースファイルNo.の一覧
            var first = LmFileSpec.FirstResourceFileNo;
            var last = LmFileSpec.LastResourceFileNo;
            // The range is inclusive. For example, a first number of 100 and a last of 104 give
            // 100 through 104.
            var available = Enumerable.Range(first, last - first + 1);

            // 使用可能な範囲から使用している分を除外
            var unusedFnos = new HashSet<int>(available);
            // Used numbers outside the range have no effect on the set.
            unusedFnos.ExceptWith(usedFnos);
            
            if (0 >= unusedFnos.Count)
            {
                // 空きファイルNoができない。
                return -1;
            }
            // Returns the lowest free number. For example, with range 100 to 104 and 100, 101 and
            // 103 in use, the result is 102.
            return unusedFnos.Min();
        }
    }
}
