/*
 * Stages file changes for a laser marker in memory and then applies them to the marker through a
 * FileOperator. Enter loads the root file listing from the marker, falling back to the secondary
 * copy or a new empty one, and rebuilds its entries from the marker's own file table. Calls to
 * SendFile and DeleteFile then change that listing and queue work in the send, delete and
 * reserved-number lists, while UpdateCounterSetting and SetCounterEnableList queue per-file
 * counter data. Commit checks capacity, performs the deletions, writes the root file when needed,
 * and sends the queued files with their counter data. Leave, through Dispose, releases reserved
 * file numbers and empties the queues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Cryptography;
using LmConv.RootFile;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;
using IO = System.IO;

namespace LmCore.Session
{
    /// <summary>
    /// Each instance works on one FileOperator and keeps the root file and pending queues as
    /// instance state, so Enter must run before the methods that read _rootFile.
    /// </summary>
    public class FileManager : IDisposable, ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation
    {
        #region Field
        /// <summary>
        /// Static, so one lock object is shared by every FileManager instance; Leave takes it
        /// through ReadWriteLock.
        /// </summary>
        private readonly static LockObject _rwLock = new LockObject();
        /// <summary>
        /// Also static; it guards only reads of the shared lock, not the queues below.
        /// </summary>
        private readonly static object _thisLock = new object();

        /// <summary>
        /// File numbers queued by DeleteFile; Commit deletes them on the marker and then clears the
        /// list.
        /// </summary>
        private readonly List<int> _deleteFileList = new List<int>();
        /// <summary>
        /// Files queued by SendFile(path, ...) with their source path; Commit sends them in order
        /// and always clears the list at the end.
        /// </summary>
        private readonly List<SendItem> _sendFileList = new List<SendItem>();
        /// <summary>
        /// File numbers reserved on the marker by SendFile; an entry is removed once its file is
        /// sent, and Leave releases whatever is left.
        /// </summary>
        private readonly List<int> _reservedList = new List<int>();
        /// <summary>
        /// Counter data keyed by marking file number. Each array holds either one enable flag per
        /// counter or pairs of flag and current value, depending on _useCurrentValue.
        /// </summary>
        private readonly Dictionary<int, uint[]> _counterList = new Dictionary<int, uint[]>();
        private readonly FileOperator _fOperator;

        /// <summary>
        /// Set in Enter from the marker's own information on the primary root file.
        /// </summary>
        private LmFileInfo _rootFileInfo;
        private LmRootFile _rootFile;
        /// <summary>
        /// Set when a resource file is added or deleted; Commit then rewrites the root file and
        /// calls RootUpdate.
        /// </summary>
        private bool _needUpdateRootFile;
        /// <summary>
        /// Chooses how Commit writes _counterList: true sends the pairs of flag and value with
        /// CountList, false sends the enable flags with CountEnaList.
        /// </summary>
        private bool _useCurrentValue;
        #endregion

        #region Construction
        internal FileManager(FileOperator fileOperator)
        {
            _fOperator = fileOperator;
        }
        #endregion

        #region Properties
        public LmRootFile LmRootFile
        {
            get { return _rootFile; }
        }

        /// <summary>
        /// Converts the information read in Enter, so it needs Enter to have run.
        /// </summary>
        public LmRootFileInfo LmRootFileInfo
        {
            get { return _rootFileInfo.ToRootFileInfo(); }
        }

        internal LockObject ReadWriteLock
        {
            // The same static instance is always returned.
            get { lock (_thisLock) return _rwLock; }
        }

        internal bool IsLockHeld
        {
            get { lock(_thisLock) return (_rwLock != null) && _rwLock.IsLockHeld; }
        }

        /// <summary>
        /// Reset to zero by Commit and Leave.
        /// </summary>
        public int TotalIncrementClusterSize { get; set; }

        #region ICancellableInsideAsyncOperation
        /// <summary>
        /// Slot required by ICancellableInsideAsyncOperation; nothing in this class reads it
        /// directly.
        /// </summary>
        Func<bool> ICancellableInsideAsyncOperation.CurrentCancelFunc { get; set; }
        #endregion

        #region IReportableInsideAsyncOperation
        Action<ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction { get; set; }
        #endregion
        #endregion

        #region Method
        internal LmFileInfoList CopyFiles()
        {
            // Gives a new list over the current root file entries, so later changes to the root
            // file's list do not change what the caller iterates.
            return new LmFileInfoList(_rootFile.Files);
        }

        [SuppressMessage("Style", "IDE0059:不要な代入を削除する", Justification = "<保留中>")]
        public void Dispose()
        {
            // Any exception from Leave is swallowed, so Dispose never throws.
            try
            {
                Leave();
            }
            catch { }
        }

        /// <summary>
        /// すべてのMarkingFile用カウンタ設定リストを削除します。
        /// </summary>
        internal void ResetCounterList()
        {
            // The field is readonly and initialised, so the null check never fails; the list is
            // emptied in place.
            if (_counterList != null)
                _counterList.Clear();
        }

        /// <summary>
        /// 指定したファイル番号のMarkingFile用カウンタ設定リストを削除します。
        /// </summary>
        /// <param name="fileNo">削除対象のファイル番号</param>
        /// <remarks>
        /// 現在の値を更新した後にカウンタ設定を削除したくない場合に使用
        /// </remarks>
        internal void RemoveCounterList(int fileNo)
        {
            _counterList?.Remove(fileNo);
        }

        [SuppressMessage("Style", "IDE0045:条件付き演算子に変換する", Justification = "<保留中>")]
        internal LmFileInfo RetrieveFileInfo(string path, int fileNo)
        {
            LmFileInfo info = null;

            // FileMode.Create creates or truncates the file at path before the marker is asked, so
            // a file exists there even when no information comes back.
            using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // If there is no operator, info stays null and the empty file is kept.
                info = _fOperator?.RetrieveFileInfo(fileNo, fs);
            }

            // The local file's timestamp is set to the marker's modification date only when
            // information was returned.
            if (info != null)
                WinFileSystemHelper.SetLastWriteTime(path, info.DateModified);

            return info;
        }

        /// <summary>
        /// データ転送の読出処理を実行します。
        /// </summary>
        /// <param name="path">出力先パス</param>
        /// <param name="target">対象ファイル情報</param>
        /// <returns>
        /// 読出処理の結果を示す値。読出処理に成功した場合はtrueを、失敗した場合はfalseを返します。
        /// </returns>
        internal bool RetrieveFile(string path, LmFileInfo target)
        {
            // A null target creates no file and still reports success.
            if (target != null)
            {
                using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    // On failure, the file created at path is left in place and the timestamp is
                    // not set.
                    if (!_fOperator.RetrieveFile(target.Fileno, fs))
                        return false;
                }

                File.SetLastWriteTime(path, target.DateModified);
            }

            return true;
        }

        /// <summary>
        /// データ転送の読出処理を実行します。
        /// </summary>
        /// <param name="fno">対象ファイルNo.</param>
        /// <param name="fileData">対象ファイルデータ(セット先)</param>
        /// <returns>
        /// 読出処理の結果を示す値。読出処理に成功した場合はtrueを、失敗した場合はfalseを返します。
        /// </returns>
        internal bool RetrieveFile(int fno, IO.Stream fileData)
        {
            ThrowIf.Null(fileData, nameof(fileData));

            // A missing operator gives false rather than an exception.
            return _fOperator?.RetrieveFile(fno, fileData) ?? false;
        }

        /// <summary>
        /// 指定したマーキングファイルのカウンタ設定を、FileManager内部のリストに追加します。
        /// </summary>
        /// <param name="file">対象のマーキングファイル</param>
        /// <param name="updateCounterCurrentValue">現在の値を更新したかどうか</param>
        /// <param name="save">設定をFLASHに保存するかどうか</param>
        internal void UpdateCounterSetting(MarkingFile file, bool updateCounterCurrentValue, bool save = false)
        {
            // Stored before the null check, so even a null file changes which path Commit takes
            // for all queued counter data.
            _useCurrentValue = updateCounterCurrentValue;

            // カウンタ情報をレーザーマーカーに設定する為、現在のカウンタ設定リストを取得する
            if (file == null)
                return;

            // マーキングファイルが持つカウンタ設定:Rootファイルが持つカウンタ設定=0:1の想定
            int numOfCounter = CounterCurrentValueList.NumOfCounter;
            // Counters defined on the marking file itself; the parent root file's counters are
            // added with a set union below.
            IEnumerable<FunctionCounterSetting> markingFileCounterSettings = file.Settings.OfType<FunctionCounterSetting>();
            RootFile rootFile = file.GetParent<RootFile>();
            IEnumerable<FunctionCounterSetting> rootFileCounterSettings;
            if (rootFile != null)
            {
                IEnumerable<FunctionCounterSetting> br = rootFile.Settings.OfType<FunctionCounterSetting>();
                rootFileCounterSettings = markingFileCounterSettings.Union(br);
            }
            else
            {
                rootFileCounterSettings = markingFileCounterSettings;
                // Without a parent root file, only half of the counter slots are used; for example
                // 16 slots become 8.
                numOfCounter /= 2;
            }

            // マーキングファイルのカウンタ現在値情報を状態取得用カウンタ情報にコピー
            Dictionary<int, int> counterList = new Dictionary<int, int>();
            // Dictionary.Add throws if two settings share an ID, so IDs must be distinct across
            // the marking file and its root file.
            foreach (FunctionCounterSetting item in rootFileCounterSettings)
                counterList.Add(item.ID, item.CurrentValue);

            // 現在値をRootファイルから取り除きたい為、RootFileのカウンタ設定をマーカーへ設定する
            // 現在値を更新する為には、ENA-LISTの値を1にしてカウンタを有効にするInv-CNTを0(上限有効、なし)にし、COUNT-LISTで現在値を設定する
            // 0	全カウンタ上限設定無し
            // 1	全カウンタ上限設定有り
            if (_fOperator != null)
            {
                if (updateCounterCurrentValue)
                {
                    // カウンタ情報編集
                    int num = numOfCounter * 2;
                    uint[] counterSettings = new uint[num];
                    // For example, with 2 counters and counterList {1: 5}, index 0 gives [0, 0]
                    // and index 2 gives [1, 5], so the array is [0, 0, 1, 5].
                    for (int i = 0; i < num; i += 2)
                    {
                        counterSettings[i] = (uint)(counterList.ContainsKey(i / 2) ? 1 : 0);
                        counterSettings[i + 1] = (uint)(counterList.ContainsKey(i / 2) ? counterList[i / 2] : 0);
                    }

                    // Add needs no entry for this file number yet; the other branch overwrites
                    // instead.
                    _counterList.Add(file.FileInfo.Fileno, counterSettings);

                    // With save, the values are written and stored on the marker right away
                    // instead of waiting for Commit, and the whole counter list is cleared
                    // afterwards, including entries for other files.
                    if (save)
                    {
                        if (!_fOperator.CountList(file.FileInfo.Fileno, _counterList[file.FileInfo.Fileno]))
                            throw CreateNotRespondingWarning();

                        // 変更値を記憶
                        if (!_fOperator.CountSave(file.FileInfo.Fileno))
                            throw new LaserMarkerException("E1103", LaserMarkerException.ErrorType.Warning);

                        _counterList.Clear();
                    }
                }
                else
                {
                    // カウンタ情報編集
                    uint[] counterSettings = new uint[numOfCounter];
                    for (int i = 0; i < numOfCounter; i++)
                        counterSettings[i] = (uint)(counterList.ContainsKey(i) ? 1 : 0);

                    // Indexer assignment, so a second call for the same file replaces the earlier
                    // flags.
                    _counterList[file.FileInfo.Fileno] = counterSettings;
                }
            }
        }

        /// <summary>
        /// 指定したマーキングファイルのカウンタ現在値を取得する。
        /// 親Rootファイルのカウンタ設定が存在する場合は、親Rootファイルのファイル番号として取得する。
        /// </summary>
        /// <param name="fileNo">マーキングファイルのファイル番号</param>
        /// <returns>
        /// マーキングファイルのカウンタ現在値。
        /// カウンタ現在値をマーカから取得できなかった場合はnullを返す。
        /// </returns>
        internal CounterCurrentValueTable GetCounterCurrentValues(int fileNo)
        {
            // Reads the values straight from the marker each time, with nothing cached.
            return GetCounterCurrentValuesFromMarker(fileNo);
        }

        /// <summary>
        /// 指定したファイル番号のマーキングファイル用カウンタ現在値を取得します。
        /// 返却値には、カウンタが有効でないカウンタの現在値は含まれません。
        /// </summary>
        /// <param name="fileNo">マーキングファイル用のファイル番号</param>
        /// <returns>
        /// カウンタ番号およびその現在値の辞書。
        /// </returns>
        internal IDictionary<int, int?> GetEnabledCounterCurrentValues(int fileNo)
        {
            CounterCurrentValueTable table = GetCounterCurrentValuesFromMarker(fileNo);
            // Dereferences the table, so this needs an operator to be present.
            return table.GetEnabledValues();
        }

        /// <summary>
        /// 指定したマーキングファイルのカウンタ現在値を取得します。
        /// 親Rootファイルのカウンタ設定が存在する場合は、親Rootファイルのファイル番号として取得します。
        /// </summary>
        /// <param name="fileNo">マーキングファイルのファイル番号</param>
        /// <returns>
        /// マーキングファイルのカウンタ現在値。
        /// カウンタ現在値をマーカから取得できなかった場合はnullを返します。
        /// </returns>
        private CounterCurrentValueTable GetCounterCurrentValuesFromMarker(int fileNo)
        {
            if (_fOperator == null)
                return null;

            // The table is filled through the callback; a failed GetCountList becomes a
            // not-responding warning rather than a null result.
            return CounterCurrentValueTable.Create(table =>
            {
                if (!_fOperator.GetCountList(fileNo, table))
                    throw CreateNotRespondingWarning();
            });
        }

        internal void GetCountUsed(out uint used, out uint max)
        {
            // Both out values come from the marker; failure throws instead of leaving them unset.
            if (!_fOperator.GetCountUsed(out used, out max))
                throw CreateNotRespondingWarning();
        }

        /// <summary>
        /// 指定したマーキングファイルに紐づくカウンタが、
        /// マーカ上に実装されている値からに変更されたかどうか判定します。
        /// </summary>
        /// <param name="file">対象のマーキングファイル</param>
        /// <returns>
        /// 指定したマーキングファイルに紐づくカウンタが変更されていた場合はtrue、それ以外はfalseを返します。
        /// </returns>
        internal bool IsCounterValueChanged(MarkingFile file)
        {
            if ((file == null) || (file.FileInfo == null))
                return false;

            // Null only when there is no operator, and that counts as "not changed".
            CounterCurrentValueTable table = GetCounterCurrentValues(file.FileInfo.Fileno);
            if (table == null)
                return false;

            // 判定対象のカウンタ情報をリストアップ
            RootFile rootFile = file.GetParent<RootFile>();
            // Fresh, uncached counter lists from the file and from its parent root file are
            // merged.
            IEnumerable<FunctionCounterSetting> counters = file.FindCounters(useCache: false)
                                                               .Union(rootFile.FindCounters(useCache: false));

            foreach (FunctionCounterSetting item in counters)
            {
                // Counters the table has no value for are skipped, so they never count as changed.
                if (!table.TryGetValue(item.ID, out _, out int markerValue))
                    continue;
                // The first mismatch is enough to answer true.
                if (item.CurrentValue != markerValue)
                    return true;
            }

            return false;
        }

        internal void GetInvCountUsed(int fileNo, out uint used)
        {
            // Only half of the counter slots are read here, as in UpdateCounterSetting when there
            // is no root parent.
            int numOfCounter = CounterCurrentValueList.NumOfCounter / 2;
            // counter_list構造体（INV-CNT/USE-CNT）
            int maxCount = numOfCounter;
            uint[] counters = new uint[maxCount];
            if (!_fOperator.GetCountEnaList(fileNo, counters))
                throw CreateNotRespondingWarning();
            // Counts the entries whose flag is exactly 1.
            used = (uint)counters.Where(value => value == 1).Count();
        }

        internal void GetDriveSize(out uint freeSize, out uint totalSize)
        {
            if (!_fOperator.GetDriveSize(out freeSize, out totalSize))
                throw CreateNotRespondingWarning();
        }

        /// <summary>
        /// ファイルを特定の領域に転送します。
        /// </summary>
        /// <param name="path">転送元のパス</param>
        /// <param name="newFilename">ファイル名</param>
        /// <param name="fileno">ファイルNo.</param>
        /// <param name="fileType">ファイルタイプ</param>
        /// <param name="dateModified">更新日</param>
        /// <remarks>
        /// 転送と同時にフラグの更新が行われます。
        /// </remarks>
        internal void SendFile(string path, string newFilename, int fileno, LmFileType fileType, DateTime? dateModified)
        {
            // ArgumentException is thrown for unknown files and executables before anything is
            // queued or changed.
            if (fileType == LmFileType.UnknownFile || fileType == LmFileType.LmExe)
                throw new ArgumentException();

            // Each case settles the final file number and name; the block after the switch then
            // reserves, hashes and queues the file.
            switch (fileType)
            {
                // マーキングファイルはFileNo.が指定されていれば上書き、なければ0を使う
                case LmFileType.MarkingFile:
                    // ファイル番号が指定されていなければ、空いているもの検索
                    if (fileno == -1)
                        fileno = _fOperator.FindFreeFileno(LmFileSpec.FirstMarkingFileNo, LmFileSpec.LastMarkingFileNo);

                    // ファイル番号が既に存在していれば削除
                    if (_rootFile.Files.HasFile(fileno))
                        DeleteFile(fileno);

                    // ファイル名が空白場合はデフォルト名設定
                    if (string.IsNullOrEmpty(newFilename))
                        newFilename = LmData.Properties.Constants.Default.DefaultFileName;
                    break;
                case LmFileType.FontFile:
                case LmFileType.BmpFile:
                case LmFileType.DxfFile:
                case LmFileType.JpegFile:
                case LmFileType.VecFile:
                case LmFileType.HpglFile:
                case LmFileType.AlSettingFile:
                    // Adding a resource file changes the root file, so Commit must rewrite it;
                    // control then falls into the shared handling in default.
                    _needUpdateRootFile = true;
                    goto default;
                // 共通設定の場合、入出力固定
                case LmFileType.CommonFile:
                    // The common settings file is replaced in place at the given number, in the
                    // same way as a marking file.
                    if (_rootFile.Files.HasFile(fileno))
                        DeleteFile(fileno);

                    // ファイル名は固定
                    if (string.IsNullOrEmpty(newFilename))
                        newFilename = LmFileSpec.COMMONSETTING_FILENAME;
                    break;
                default:
                    // Without a name, the source file's name from path is used.
                    if (string.IsNullOrEmpty(newFilename))
                        newFilename = PathHelper.GetFileName(path);

                    // 同名ファイルが存在しているか?
                    LmFileInfo sameFile = _rootFile.Files.FindByFileName(newFilename);
                    // A resource with the same name keeps that file's number and queues the old
                    // file for deletion; otherwise any fileno passed in is ignored and a free
                    // resource number is found.
                    if (sameFile != null)
                    {
                        fileno = sameFile.Fileno;
                        DeleteFile(fileno);
                    }
                    else
                    {
                        // ファイル番号を空きを検索
                        fileno = _fOperator.FindFreeFileno(LmFileSpec.FirstResourceFileNo, LmFileSpec.LastResourceFileNo);
                    }
                    break;
            }

            // Only numbers that are still free are reserved and recorded, so an overwritten number
            // is not reserved again.
            if (_fOperator.IsFree(fileno))
            {
                _fOperator.ReserveFileno(fileno);
                _reservedList.Add(fileno);
            }

            LmFileInfo fileInfo = null;
            using (FileStream strm = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The source file's timestamp is used unless the caller passed dateModified.
                DateTime ms = WinFileSystemHelper.GetLastWriteTime(path);
                if (dateModified != null)
                    ms = dateModified.Value;

                // The hash is computed over the whole source stream from its start; the size is
                // the stream length cast to uint.
                using (MD5CryptoServiceProvider md5Crypt = new MD5CryptoServiceProvider())
                {
                    // MD5値計算
                    fileInfo = new LmFileInfo(
                        fileno,
                        (uint)strm.Length,
                        fileType,
                        newFilename,
                        ms,
                        md5Crypt.ComputeHash(strm),
                        LmFileSpec.PRIMARY_ROOT_FILENO);
                }
            }
            // The root file listing changes now, while the marker changes only at Commit.
            _rootFile.AddNewFile(fileInfo);
            _sendFileList.Add(new SendItem(fileInfo, path));
        }

        internal void SendFile(LmFileInfo fileInfo, IO.Stream fileData)
        {
            ThrowIf.Null(fileInfo, nameof(fileInfo));
            ThrowIf.Null(fileData, nameof(fileData));

            if (_fOperator == null)
                return;

            // OK is the only result that returns normally. NOMEM throws the same code as the
            // capacity checks, and any other result throws E2203.
            switch (_fOperator.SendFile(fileInfo, fileData))
            {
                case SendFileResult.NOMEM:
                    throw new LaserMarkerException("E2122", LaserMarkerException.ErrorType.Error);
                default:
                    throw new LaserMarkerException("E2203", LaserMarkerException.ErrorType.Error);
                case SendFileResult.OK:
                    break;
            }

        }

        internal void DeleteFile(int fileNo)
        {
            // A number that is not in the root file listing is ignored and nothing is queued.
            LmFileInfo target = _rootFile.Files.FindByFileNo(fileNo);
            if (target == null)
                return;

            _rootFile.Files.Remove(target);

            // Removing a resource also removes its font references and marks the root file for
            // rewriting.
            if (target.FileType.IsFsysResourceFileType())
            {
                _needUpdateRootFile = true;
                _rootFile.RemoveFromFonts(target);
            }

            // A queued send for the same number is dropped so Commit does not send a file that was
            // then deleted.
            SendItem sendfile = _sendFileList.FirstOrDefault(f => f.FileInfo.Fileno == fileNo);
            if (sendfile != null)
                _sendFileList.Remove(sendfile);

            _deleteFileList.Add(fileNo);
        }

        /// <summary>
        /// 指定されたファイル番号のマーキングファイルの名前を変更します
        /// </summary>
        internal LmFileInfo RenameMarkingFile(int targetFileNo, string newName)
        {
            LmFileInfo info = null;

            // 指定されたファイル番号のマーキングファイルを取得
            LmFileInfo markingFile = _rootFile.Files.FindByFileNo(
                LmFileType.MarkingFile,
                targetFileNo);

            // ファイル情報更新
            if (markingFile != null)
            {
                // The name is changed on the shared root file entry itself, so the change is
                // visible before the marker confirms it.
                markingFile.Filename = newName;

                // ルートファイルに変更を反映
                UpdateRootFile();

                // マーカ本体にも変更を反映
                bool sendFileInfoResult = _fOperator.SetFileInfo(markingFile.Fileno, markingFile);

                // マーカからファイル情報を再取得
                if (sendFileInfoResult)
                    info = GetFileInfo(markingFile.Fileno);
            }

            // Null when the file is not found or the marker rejects the new file information;
            // otherwise the marker's re-read information.
            return info;
        }

        private string FormatUserState(string status1, string status2)
        {
            ThrowIf.NullOrEmpty(status1, nameof(status1));

            // For example, "Deleting" and "x.dat" give "Deleting: x.dat", and a null second part
            // leaves "Deleting: ".
            return $"{status1}: {status2 ?? string.Empty}";
        }

        private string FormatSubUserState(LmFileInfo fileInfo)
        {
            string result = string.Empty;
            if (fileInfo != null)
            {
                switch (fileInfo.FileType)
                {
                    case LmFileType.MarkingFile:
                        int fileno = fileInfo.Fileno;
                        string filename = fileInfo.Filename ?? string.Empty;
                        // Zero-padded to four digits, for example file 12 named "A" gives "[0012]
                        // A".
                        result = $@"[{fileno:0000}] {filename}";
                        break;
                    case LmFileType.BmpFile:
                    case LmFileType.FontFile:
                    case LmFileType.DxfFile:
                    case LmFileType.TtdFile:
                    case LmFileType.LmExe:
                    case LmFileType.JpegFile:
                    case LmFileType.VecFile:
                    case LmFileType.AlSettingFile:
                    case LmFileType.HpglFile:
                        string title = fileInfo.Filename ?? string.Empty;
                        result = title;

                        // An empty name, or a type with no extension, leaves the name as it is.
                        if (string.IsNullOrEmpty(title))
                            break;

                        string ext = fileInfo.FileType.GetFileExtension(false);
                        if (string.IsNullOrEmpty(ext))
                            break;

                        string fileExt = PathHelper.GetExtension(title);
                        // When the name already ends with the type's extension, ignoring case, it
                        // is left unchanged; otherwise that extension takes the place of the
                        // name's own extension.
                        if (StringHelper.CompareOrdinalIgnoreCase(ext, fileExt))
                            break;

                        result = $@"{PathHelper.GetFileNameWithoutExtension(title)}{ext}";

                        break;
                    default:
                        result = fileInfo.Filename ?? string.Empty;
                        break;
                }
            }

            return result;
        }

        internal void Commit()
        {
            try
            {
                // Checks capacity for the whole batch before touching the marker, so a shortage
                // throws before anything is deleted or sent.
                ThrowIfCapacityShortage();

                int numOfDeleteFiles = _deleteFileList.Count;
                // Deletions and sends share one progress count, so progress runs from 0 to 100
                // over both phases.
                int numOfFiles = numOfDeleteFiles + _sendFileList.Count;
                int committedFiles = 0;

                string deletingStatusName = $@"{LmData.Properties.Resources.RES_ProgressMessage}{"\t\t"}";
                // Entries are looked up in a snapshot of the listing, because DeleteFile has
                // already removed deleted files from _rootFile.
                var currentFiles = CopyFiles();
                void deleteFiles()
                {
                    // 削除ファイルを実施
                    foreach (int fileNo in _deleteFileList)
                    {
                        LmFileInfo deletingFileInfo = currentFiles.FindByFileNo(fileNo);
                        // Reports progress before each deletion and once more after the last one,
                        // so the delete phase ends on its final count.
                        void reportDeletingProgress()
                        {
                            if (deletingFileInfo != null)
                            {
                                string deletingStatus2 = FormatSubUserState(deletingFileInfo);
                                string deletingUserState = FormatUserState(deletingStatusName, deletingStatus2);
                                this.ReportProgress(
                                    ProgressValueHelper.CalcPercentage(committedFiles, numOfFiles, 0, 100),
                                    deletingUserState);
                            }
                        }

                        reportDeletingProgress();

                        _fOperator.DeleteFile(fileNo);

                        // Manager(マーキングファイル)のカウンタ設定リストを残している場合は、ClearCountSettingを実行しない
                        // (実質的には 全マーキングファイル上書き => 保存 の場合のみ設定削除を行わない)
                        if (LmFileSpec.IsInRangeMarkingFileNo(fileNo) && !_counterList.ContainsKey(fileNo))
                            ClearCountSetting(fileNo);

                        committedFiles++;

                        if (numOfDeleteFiles == committedFiles)
                            reportDeletingProgress();
                    }
                }

                // 本体に存在しているファイルを消去
                deleteFiles();
                // Cleared before sending, so a failure while sending takes every queued send out
                // of the root listing in the catch block.
                _deleteFileList.Clear();

                // ルートファイル更新フラグが立っている場合は、ルートファイルをマーカーに送信
                if (_needUpdateRootFile)
                    UpdateRootFile();

                // マーカ本体にファイルを送信
                string sendingStatusName = $@"{LmData.Properties.Resources.RES_ProgressMessage}{"\t\t"}";
                void sendingFiles(List<SendItem> commonAfterItems)
                {
                    foreach (var item in commonAfterItems)
                    {
                        string sendingStatus2 = FormatSubUserState(item.FileInfo);
                        string sendingUserState = FormatUserState(sendingStatusName, sendingStatus2);
                        this.ReportProgress(
                            ProgressValueHelper.CalcPercentage(committedFiles, numOfFiles, 0, 100),
                            sendingUserState);
                        using (FileStream fs = WinFileSystemHelper.CreateFileStream(item.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // SendFile前にInvCount処理を抜けだす(SendFileでファイル番号が190以上になるため。)
                            if (_counterList.ContainsKey(item.FileInfo.Fileno) && LmFileSpec.IsInRangeMarkingFileNo(item.FileInfo.Fileno))
                            {
                                if (!_useCurrentValue)
                                {
                                    if (!_fOperator.CountEnaList(item.FileInfo.Fileno, _counterList[item.FileInfo.Fileno]))
                                        throw CreateNotRespondingWarning();

                                    // 変更値を記憶
                                    if (!_fOperator.CountSave(item.FileInfo.Fileno))
                                        throw new LaserMarkerException("E1103", LaserMarkerException.ErrorType.Warning);
                                }
                                else
                                {
                                    // 元系からのカウントによる上書きを防ぐ
                                    if (!_fOperator.CountList(item.FileInfo.Fileno, _counterList[item.FileInfo.Fileno]))
                                        throw CreateNotRespondingWarning();

                                    // 変更値を記憶
                                    if (!_fOperator.CountSave(item.FileInfo.Fileno))
                                        throw new LaserMarkerException("E1103", LaserMarkerException.ErrorType.Warning);
                                }
                            }

                            // ファイル送信
                            SendFile(item.FileInfo, fs);
                            // A sent file's number is no longer released by Leave.
                            _reservedList.Remove(item.FileInfo.Fileno);
                        }

                        committedFiles++;

                        // Reports again after the last file so progress ends at the full count.
                        if (numOfFiles == committedFiles)
                        {
                            this.ReportProgress(
                                ProgressValueHelper.CalcPercentage(committedFiles, numOfFiles, 0, 100),
                                sendingUserState);
                        }
                    }
                }

                sendingFiles(_sendFileList);
            }
            catch
            {
                // Removes the listing entries of files that were not committed. Entries whose
                // number is still queued for deletion are skipped; this only happens when the
                // failure comes during the delete phase.
                foreach (var item in _sendFileList)
                {
                    if (_deleteFileList.Contains(item.FileInfo.Fileno))
                        continue;

                    // 送信しなかったファイルは消去する
                    _rootFile.Files.Remove(item.FileInfo);
                }

                // 削除もやり直す
                _deleteFileList.Clear();
                // Rethrows the original exception after the rollback.
                throw;
            }
            finally
            {
                // ルートファイル更新フラグが立っている場合は、RootUpdateでマーカ上のルートファイル内容を更新
                if (_needUpdateRootFile)
                {
                    // Runs on success and on failure, so the marker syncs its root file whenever
                    // it may have been written.
                    _fOperator.RootUpdate();
                    _needUpdateRootFile = false;
                }

                TotalIncrementClusterSize = 0;
                // The queues are emptied even after a failure, so a failed batch must be staged
                // again from the start.
                _sendFileList.Clear();
                _counterList.Clear();
            }
        }

        /// <summary>
        /// ルートファイルを更新
        /// </summary>
        /// <param name="rootFile">更新が終了したルートファイル</param>
        internal void UpdateRootFile(LmRootFile rootFile)
        {
            // Replaces the reference only; nothing is written to the marker.
            _rootFile = rootFile;
        }

        internal void Enter(bool recoverRoot, Func<bool> checkIsCancelled = null)
        {
            if (_fOperator == null)
                return;

            // A cancel check runs before each stage; cancelling returns early and leaves _rootFile
            // only partly rebuilt.
            if (checkIsCancelled != null && checkIsCancelled())
                return;

            // テーブル再表示
            _fOperator.RefreshTable();

            // rootファイルの復元
            GetRootFile(LmFileSpec.PRIMARY_ROOT_FILENO);
            if (_rootFile == null)
            {
                GetRootFile(LmFileSpec.SECONDARY_ROOT_FILENO);

                // RootFile2が読めた場合は、RootFile1を復元してあげる。
                if (_rootFile != null)
                    UpdateRootFile(false);
            }

            if (_rootFile == null)
            {
                // With recoverRoot, an empty root file is created and written to both copies;
                // without it, having no readable root file is an error.
                if (recoverRoot)
                {
                    _rootFile = new LmRootFile();
                    UpdateRootFile();
                }
                else
                {
                    // ルートファイルが読み取れないときはエラー
                    throw new LaserMarkerException("E1005", LaserMarkerException.ErrorType.Error);
                }
            }

            if (checkIsCancelled != null && checkIsCancelled())
                return;

            // RootFileの詳細情報を取得(!)
            // 他のファイル情報取得でルートファイルフラグに依存する場合があるため、
            // ルートファイル情報を取得するのは、Rootファイルのinfoでは、後ろの方。
            _rootFileInfo = GetFileInfo(LmFileSpec.PRIMARY_ROOT_FILENO);

            // ルートファイルにファイル情報をコピーする
            for (int i = _rootFile.Files.Count - 1; i >= 0; i--)
            {
                if (checkIsCancelled != null && checkIsCancelled())
                    return;

                if ((_rootFile.Files[i].FileType != LmFileType.MarkingFile) &&
                    (_rootFile.Files[i].FileType != LmFileType.CommonFile))
                {
                    // 実ファイルからファイル情報を取得
                    LmFileInfo fileInfo = GetFileInfo(_rootFile.Files[i].Fileno);
                    if (fileInfo != null)
                    {
                        // Resource entries keep their names from the root file but take size,
                        // date, hash and parent number from the marker.
                        _rootFile.Files[i].FileSize = fileInfo.FileSize;
                        _rootFile.Files[i].DateModified = fileInfo.DateModified;
                        _rootFile.Files[i].HashCode = fileInfo.HashCode;
                        _rootFile.Files[i].ParentFileno = fileInfo.ParentFileno;
                    }
                    else
                    {
                        // 取得できなかったらRootからは削除してしまう。
                        _rootFile.RemoveFromFonts(_rootFile.Files[i]);
                        _rootFile.Files.RemoveAt(i);
                    }
                }
                else
                {
                    // マーキングファイルと共通設定ファイルは後で実ファイルから再取得する
                    _rootFile.Files.RemoveAt(i);
                }
            }

            // マーキングファイルを取得
            for (int i = LmFileSpec.FirstMarkingFileNo; i <= LmFileSpec.LastMarkingFileNo; i++)
            {
                if (checkIsCancelled != null && checkIsCancelled())
                    return;

                if (!_fOperator.IsFree(i))
                {
                    LmFileInfo fileInfo = GetFileInfo(i);
                    if (fileInfo != null)
                        _rootFile.Files.Add(fileInfo);
                }
            }

            if (checkIsCancelled != null && checkIsCancelled())
                return;

            // 共通設定ファイルを取得
            if (!_fOperator.IsFree(LmFileSpec.COMMONSETTING_FILENO))
            {
                LmFileInfo fileInfo = GetFileInfo(LmFileSpec.COMMONSETTING_FILENO);
                if (fileInfo != null)
                {
                    _rootFile.Files.Add(fileInfo);
                }
            }
        }

        /// <summary>
        /// 指定したファイル情報の送信予定ファイルが存在していた場合は、送信元のパスを返します。
        /// 送信予定ファイルが存在していた場合は、送信先のパスへ送信元のファイルをコピーします。
        /// </summary>
        /// <param name="path">送信先ファイルのパス</param>
        /// <param name="fileInfo">送信するファイル情報</param>
        /// <returns>
        /// 送信元ファイルが存在していた場合は true。
        /// それ以外の場合は false
        /// </returns>
        internal bool GetSendingFile(string path, LmFileInfo fileInfo)
        {
            // The first queued send whose info equals fileInfo by == is used.
            SendItem target = _sendFileList.FirstOrDefault(i => i.FileInfo == fileInfo);
            if (target == null)
                return false;

            // Copies the local source file, overwriting path, and gives the copy the queued
            // modification date.
            WinFileSystemHelper.Copy(target.FilePath, path, true);
            File.SetLastWriteTime(path, fileInfo.DateModified);
            return true;
        }

        [SuppressMessage("Style", "IDE0019:パターン マッチングをご使用ください", Justification = "<保留中>")]
        private void GetRootFile(int fileno)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // A failed read and a stream that cannot be parsed both leave _rootFile null,
                // which Enter treats as "try the next copy".
                if (_fOperator.RetrieveFile(fileno, ms))
                {
                    var rootFileReader = new RootFileReader();
                    try
                    {
                        _rootFile = rootFileReader.Read(ms);
                    }
                    catch (Exception)
                    {
                        _rootFile = null;
                    }
                }
                else
                    _rootFile = null;
            }
        }

        [SuppressMessage("Style", "IDE0059:不要な代入を削除する", Justification = "<保留中>")]
        private void Leave()
        {
            // Runs under the lock shared by all instances.
            using (ReadWriteLock.Wait())
            {
                // 予約解除
                foreach (int no in _reservedList)
                    _fOperator.ReleaseFileno(no);

                TotalIncrementClusterSize = 0;
                _reservedList.Clear();
                // _counterList is not cleared here.
                _deleteFileList.Clear();
                _sendFileList.Clear();
            }
        }

        [SuppressMessage("Style", "IDE0045:条件付き演算子に変換する", Justification = "<保留中>")]
        private void UpdateRootFile(bool saveSecondary = true)
        {
            // A null root file writes nothing and skips RootUpdate.
            LmRootFile copiedFile = MakeCopyRootFile();
            if (copiedFile == null)
                return;

            List<int> rootFileNoList = new List<int>();
            // The secondary copy is written first and the primary last.
            if (saveSecondary)
                rootFileNoList.Add(LmFileSpec.SECONDARY_ROOT_FILENO);

            rootFileNoList.Add(LmFileSpec.PRIMARY_ROOT_FILENO);

            using (var ms = new MemoryStream())
            {
                var rootFileWriter = new RootFileWriter();
                rootFileWriter.Write(copiedFile, ms);

                // ファイルサイズ取得
                uint uiFileSize = (uint)ms.Length;
                // Capacity is checked only for the first file number that will be written.
                int targetFileNo = saveSecondary ? LmFileSpec.SECONDARY_ROOT_FILENO : LmFileSpec.PRIMARY_ROOT_FILENO;
                ThrowIfCapacityShortage(uiFileSize, targetFileNo);

                ms.Position = 0;

                // MD5値計算
                byte[] md5 = null;
                using (MD5CryptoServiceProvider md5Crypt = new MD5CryptoServiceProvider())
                    md5 = md5Crypt.ComputeHash(ms);

                ms.Position = 0;

                DateTime ms1 = DateTime.Now;
                foreach (int no in rootFileNoList)
                {
                    // Each copy is written as a root file entry with unknown type and parent
                    // number -1.
                    var fileInfo = new LmFileInfo(
                        no,
                        uiFileSize,
                        LmFileType.UnknownFile,
                        LmFileSpec.ROOT_FILENAME,
                        ms1,
                        md5,
                        -1);

                    // 送る
                    SendFile(fileInfo, ms);
                }
            }

            // ルートファイル同期実施
            _fOperator.RootUpdate();
        }

        [SuppressMessage("Style", "IDE0059:不要な代入を削除する", Justification = "<保留中>")]
        private void ThrowIfCapacityShortage(uint newFileSize, int targetFileNo)
        {
            uint newFileFileSize = newFileSize;
            // A target that does not exist yet counts as size 0.
            uint currentFileFileSize = this.GetFileInfo(targetFileNo)?.FileSize ?? 0;
            using (ClusterCapacityChecker checker = new ClusterCapacityChecker(this))
            {
                // The checker is given the change between the new size and the current size of the
                // target.
                checker.ReflectCalculatedRootFileSizeChange(newFileFileSize, currentFileFileSize);

                if (!checker.HasCapacity())
                    throw new LaserMarkerException("E2122", LaserMarkerException.ErrorType.Error);
            }
        }

        private void ThrowIfCapacityShortage()
        {
            // New sizes come from the queued sends, and sizes freed come from the marker's
            // information for each queued deletion; a number the marker does not know counts as 0.
            IEnumerable<LmFileInfo> newFilesInfo = _sendFileList.Select(i => i.FileInfo);
            IEnumerable<uint> newFilesSize = newFilesInfo?.Select(i =>
            {
                return i?.FileSize ?? 0;
            });

            IEnumerable<uint> deleteFileSize = this._deleteFileList?.Select(n =>
            {
                return this.GetFileInfo(n)?.FileSize ?? 0;
            });
            using (ClusterCapacityChecker checker = new ClusterCapacityChecker(this))
            {
                checker.ReflectCalculatedFileSizeChanges(newFilesSize, deleteFileSize);
                // The change in root file size is added to the batch before capacity is judged.
                checker.ReflectRootFileSizeChange();

                if (!checker.HasCapacity())
                    throw new LaserMarkerException("E2122", LaserMarkerException.ErrorType.Error);
            }
        }

        [SuppressMessage("Style", "IDE0059:不要な代入を削除する", Justification = "<保留中>")]
        private void ClearCountSetting(int fileno)
        {
            // カウンタ情報編集
            if (!_fOperator.CountClear(fileno))
                throw CreateNotRespondingWarning();

            // 変更値を記憶
            if (!_fOperator.CountSave(fileno))
                throw new LaserMarkerException("E1103", LaserMarkerException.ErrorType.Warning);
        }

        /// <summary>
        /// FileManagerが管理しているカウンタ有効リストの初期化を、カウンタの有効情報リストSetする前にクリアする
        /// </summary>
        /// <param name="needsUpdateCurrentValues">カウンタの現在値の上書きが必要かどうか</param>
        /// <param name="enableLists">ファイル番号、カウンタ有効リストのディクショナリ</param>
        internal void SetCounterEnableList(bool needsUpdateCurrentValues, IDictionary<int, uint[]> enableLists)
        {
            // Replaces any counter data queued earlier, including data from UpdateCounterSetting,
            // and sets how Commit writes it.
            _useCurrentValue = needsUpdateCurrentValues;
            _counterList.Clear();

            if (enableLists != null)
            {
                foreach (KeyValuePair<int, uint[]> item in enableLists)
                    _counterList.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// ファイル送信前にカウンタ有効リストの洗浄を行います。
        /// </summary>
        /// <param name="enableLists">洗浄対象のカウンタ有効リストが格納されたディクショナリ</param>
        /// <exception cref="LaserMarkerException">
        /// カウンタ有効リストの洗浄に失敗した場合に発生
        /// </exception>
        internal void WashCounterEnableListBeforeFileTransfer(IDictionary<int, uint[]> enableLists)
        {
            if (enableLists == null)
                return;

            // Does nothing without an operator, and reports no progress either.
            if (_fOperator == null)
                return;

            using (DecimatedProgressContext context = new DecimatedProgressContext(enableLists.Count))
            {
                int xCounterMax = LmData.Properties.Constants.Default.CounterCountMax;
                foreach (KeyValuePair<int, uint[]> item in enableLists)
                {
                    // マーカから取得したINV CNT情報を取得
                    int fileNo = item.Key;
                    uint[] rValues = new uint[xCounterMax];
                    // Files whose enable list cannot be read are skipped silently.
                    if (_fOperator.GetCountEnaList(fileNo, rValues))
                    {
                        // 有効になっているカウンタが存在する場合、
                        // 開始時よりも内容が古くなっている可能性があるカウンタの有効情報リストを、
                        // 元系のカウンタ有効情報リストと一致させる
                        if (rValues.Any(e => e == 1))
                        {
                            uint[] enableList = item.Value;
                            ushort sValue = rValues.ArrayToUShort();
                            ushort key = enableList.ArrayToUShort();
                            // The packed marker flags and the desired flags are combined with a
                            // bitwise AND, so a bit stays set only where it is set in both.
                            ushort result = (ushort)(sValue & key);

                            uint[] wValues = new uint[xCounterMax];
                            result.UShortToArray(wValues);

                            // The combined flags are written back and stored on the marker; either
                            // step failing throws.
                            if (!_fOperator.CountEnaList(fileNo, wValues))
                                throw CreateNotRespondingWarning();

                            if (!_fOperator.CountSave(fileNo))
                                throw new LaserMarkerException("E1103", LaserMarkerException.ErrorType.Warning);
                        }
                    }

                    // Progress is reported only on the steps the context selects, not after every
                    // file.
                    if (context.PerformStep())
                    {
                        int progress = ProgressValueHelper.CalcPercentage(context.GetProgress(), 0, 100);
                        this.ReportProgress(progress);
                    }
                }
            }

            // An empty dictionary still reports completion.
            if (enableLists.Count == 0)
                this.ReportProgress(100);
        }

        [SuppressMessage("Style", "IDE0029:Null 参照可能性の確認を簡素化します", Justification = "<保留中>")]
        internal LmRootFile MakeCopyRootFile()
        {
            LmRootFile temp = _rootFile;
            if (temp != null)
            {
                // Works on a deep copy, so the in-memory root file keeps its marking and common
                // entries.
                LmRootFile copiedFile = temp.DeepCopy<LmRootFile>();

                // ルートファイルに保持しているマーキングファイルNoと共通設定ファイルNoとは不整合を起こすため、
                // 一旦、保存されてるマーキングファイルと共通設定ファイルを全削除する
                copiedFile.Files.RemoveAll(f => LmFileType.MarkingFile == f.FileType ||
                                                LmFileType.CommonFile == f.FileType);

                return copiedFile;
            }

            return null;
        }

        internal LmFileInfo GetFileInfo(int fileno)
        {
            if (_fOperator != null)
                return _fOperator.GetFileInfo(fileno);

            // Unlike many methods here, a missing operator throws instead of returning a default.
            throw new InvalidOperationException($"{nameof(_fOperator)} is null.");
        }

        private Exception CreateNotRespondingWarning()
        {
            return new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Warning);
        }
        #endregion
        /// <summary>
        /// Pairs a queued file's listing entry with the local path its contents are read from at
        /// Commit.
        /// </summary>
        private class SendItem
        {
            public SendItem(LmFileInfo fileInfo, string path)
            {
                this.FileInfo = fileInfo;
                this.FilePath = path;
            }

            public string FilePath { get; set; }

            public LmFileInfo FileInfo { get; set; }
        }
    }
}
