/*
 * Keeps one resource used by marking data, classified as logo, font, script or other. It holds a
 * main file path, an optional inner file that the main file refers to, and file info plus an MD5
 * hash for each. The constructor classifies the path and builds the info. CopyToSystem moves the
 * files into the resource directory for their type and rebuilds the info. Paths are not
 * serialized: for external data OnSerializing loads the file bytes into FileData and
 * InnerFileData. OnDeserialized writes those bytes back under a working or resource directory,
 * rebuilds the paths from the stored names and refreshes the info.
 */
namespace LmCore.MarkingData {
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using LmCore.Utility;

    /// <summary>
    /// リソースファイルを格納するクラスです。
    /// </summary>
    [Serializable()]
    public class ResourceFile {
        // 既定のシリアライズ化の対象から除くフィールド定義------↓

        [NonSerialized()]
        private string filepath;

        /// <summary>
        /// OnDeserialized does not restore this field, so Parent is null after deserialization
        /// unless it is assigned again.
        /// </summary>
        [NonSerialized()]
        private RootFile parent;

        [NonSerialized()]
        private readonly RootFile tmpParent;

        /// <summary>
        /// Null or empty when the resource refers to its own file; in that case InnerFilepath
        /// returns filepath.
        /// </summary>
        [NonSerialized()]
        private string innerFilepath;

        /// <summary>
        /// Null means the converter has not been asked yet. DetermineIntermediateDataExists fills
        /// it and InvalidateIntermediateDataExists clears it. Because it is not serialized, it is
        /// null again after deserialization.
        /// </summary>
        [NonSerialized()]
        private bool? cachedHasIntermediateData;
        // 既定のシリアライズ化の対象から除くフィールド定義------↑

        /// <summary>
        /// リソースファイルクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="path">リソースファイル本体のパス</param>
        /// <param name="root">リソースファイル</param>
        /// <param name="key">リソースファイルの格納場所を示したキー文字列</param>
        /// <param name="innerPath">リソースファイルが参照しているファイルのパス
        /// (リソースファイル本体そのものを参照している場合は空文字列)。</param>
        public ResourceFile(string path, RootFile root, string key, string innerPath) {
            // SetResourceType and UpdateFileInfo both read these fields, so the paths must be
            // stored first. FileInfo is still null when UpdateFileInfo first runs. The first info
            // therefore takes its modified date from the file on disk and gets an index of -1.
            Parent = root;
            filepath = path;
            innerFilepath = innerPath;

            SetResourceType(path);
            Key = key;

            UpdateFileInfo();
        }

        /// <summary>
        /// リソースファイルを取得します。
        /// </summary>
        public RootFile Parent {
            get {
                return parent;
            }
            internal set {
                parent = value;
            }
        }

        /// <summary>
        /// リソースファイルの種類を取得します。
        /// </summary>
        public ResourceType Type {
            get;
            private set;
        }

        /// <summary>
        /// リソースファイルの格納場所を示したキー文字列を取得します。
        /// </summary>
        public string Key {
            get;
            private set;
        }

        /// <summary>
        /// リソースファイル本体のパスを取得します。
        /// @warning コンテキストアクセス制御属性はありません。
        /// </summary>
        public string Filepath {
            get {
                return filepath;
            }
        }

        /// <summary>
        /// リソースファイルが参照しているファイルのパスを取得します。
        /// @warning コンテキストアクセス制御属性はありません。
        /// </summary>
        public string InnerFilepath {
            get {
                // Null and empty inner paths both fall back to the main path, so callers get the
                // main file's path when there is no separate inner file.
                if (!string.IsNullOrEmpty(innerFilepath)) {
                    return innerFilepath;
                } else {
                    // リソースファイル本体自体を参照している場合。
                    return filepath;
                }
            }
        }

        /// <summary>
        /// リソースファイルが参照しているファイルのファイル名を取得します。
        /// </summary>
        public string Filename {
            get {
                // When UpdateFileInfo has produced no info, for example because filepath has no
                // file name, these getters return neutral values: an empty name, UnknownFile, size
                // 0 and DateTime's default.
                return FileInfo?.Filename ?? string.Empty;
            }
        }

        /// <summary>
        /// リソースファイルが参照しているファイルの形式を取得します。
        /// </summary>
        public LmFileType FileType {
            get {
                return (FileInfo != null) ? FileInfo.FileType : LmFileType.UnknownFile;
            }
        }

        /// <summary>
        /// リソースファイルが参照しているファイルのサイズを取得します。
        /// </summary>
        public uint FileSize {
            get {
                return (FileInfo != null) ? FileInfo.FileSize : 0U;
            }
        }

        /// <summary>
        /// リソースファイルが参照しているファイルの最終更新日時を取得します。
        /// </summary>
        public DateTime DateModified {
            get {
                return (FileInfo != null) ? FileInfo.DateModified : default(DateTime);
            }
        }

        /// <summary>
        /// リソースファイルのMD5ハッシュ値を取得します。
        /// </summary>
        public byte[] MD5Hash {
            get;
            private set;
        }

        /// <summary>
        /// リソースファイル本体自体を参照しているファイルのMD5ハッシュ値を取得します。
        /// </summary>
        public byte[] InnerMD5Hash {
            get;
            private set;
        }

        /// <summary>
        /// リソースファイルが参照しているファイルの情報を取得します。
        /// </summary>
        public LocalFileInfo FileInfo {
            get;
            private set;
        }

        /// <summary>
        /// リソースファイル本体自体を参照しているファイルの情報を取得します。
        /// </summary>
        public LocalFileInfo InnerFileInfo {
            get;
            private set;
        }

        /// <summary>
        /// ファイルのバイナリデータを取得します。
        /// <para>本クラスのシリアライズ／デシリアライズの制御でのみ使用します。</para>
        /// </summary>
        private byte[] FileData {
            // Set only in OnSerializing for external data. It is reset to null in OnDeserialized
            // once its bytes have been written to disk.
            get;
            set;
        }

        /// <summary>
        /// リソースファイル本体自体を参照しているファイルのバイナリデータを取得します。
        /// <para>本クラスのシリアライズ／デシリアライズの制御でのみ使用します。</para>
        /// </summary>
        private byte[] InnerFileData {
            get;
            set;
        }

        /// <summary>
        /// リソースの種類を取得します。
        /// </summary>
        /// <param name="path">双方向ファイル名。</param>
        /// <returns>リソースの種類。</returns>
        /// <exception cref="System.ArgumentException">
        /// path がnullである場合。
        /// path が空の文字列("")である場合。
        /// path が  Path.GetInvalidPathChars() により返されたパスを同じように
        /// 無効な文字を含んでいる場合。
        /// </exception>
        public static ResourceType GetResourceType(string path) {
            // Derives the file type from the path, then maps that file type to a resource
            // category.
            LmFileType fileType = path.GetFileType();
            return fileType.ToResourceType();
        }

        /// <summary>
        /// リソースの種類を設定します。
        /// </summary>
        /// <param name="path">双方向ファイル名。</param>
        private void SetResourceType(string path) {
            Type = GetResourceType(path);
        }

        /// <summary>
        /// リソースディレクトリにリソースファイルをコピーします。
        /// <para>プロパティ Filepath と InnerFilepath の内容はコピー先のファイルのパスに
        /// 変更されます。</para>
        /// </summary>
        /// <param name="deleteIfTempFile">一時ディレクトリ内のファイルのみ、コピー元のファイルを
        /// 削除する場合> trueを指定。</param>
        /// <exception cref="InvalidOperationException">コピー処理に失敗した場合にスローされます。</exception>
        internal void CopyToSystem(bool deleteIfTempFile) {
            // All the checks run before any field changes, so an InvalidOperationException thrown
            // here leaves filepath and innerFilepath as they were.
            string systemDir = PrepareSystemDirectory(Type);
            if (string.IsNullOrEmpty(systemDir) || !Directory.Exists(systemDir)) {
                throw new InvalidOperationException("systemDir is empty.");
            }
            if (!HasFileName(filepath)) {
                throw new InvalidOperationException("filepath is empty.");
            }
            string newFilepath = CopyToSystemCore(filepath, systemDir, deleteIfTempFile);
            if (string.IsNullOrEmpty(newFilepath) || !File.Exists(newFilepath)) {
                throw new InvalidOperationException("Failed to copy resource file.");
            }

            string newInnerFilepath = string.Empty;
            // The inner file is copied only when it has a name and that name differs from the main
            // file's. Otherwise newInnerFilepath stays empty, and InnerFilepath then falls back to
            // the new main path.
            if (HasFileName(innerFilepath) && !IsSameFileName(filepath, innerFilepath)) {
                newInnerFilepath = CopyToSystemCore(innerFilepath, systemDir, deleteIfTempFile);
                if (string.IsNullOrEmpty(newInnerFilepath) || !File.Exists(newInnerFilepath)) {
                    throw new InvalidOperationException("Failed to copy resource file.");
                }
            }

            filepath = newFilepath;
            innerFilepath = newInnerFilepath;
            // Recomputes info and hashes for the new locations. The current FileInfo is passed as
            // the reference, so its index and modified date are kept instead of being re-read from
            // the copy.
            UpdateFileInfo();
        }

        /// <summary>
        /// リソースディレクトリにファイルをコピーします。
        /// </summary>
        /// <param name="srcPath">コピー元のファイルのパス。</param>
        /// <param name="systemDir">リソースディレクトリのパス。</param>
        /// <param name="deleteIfTempFile">一時ディレクトリ内のファイルのみ、コピー元のファイルを
        /// 削除する場合> trueを指定。</param>
        /// <returns>コピー先のファイルのパス。コピー処理が失敗した場合は空文字列を返却します。</returns>
        private string CopyToSystemCore(string srcPath, string systemDir, bool deleteIfTempFile) {
            if (string.IsNullOrEmpty(srcPath) || !File.Exists(srcPath)) {
                return string.Empty;
            }

            // The destination is the resource directory plus the source's file name. For example,
            // tmp\a\logo.dxf copied into directory res gives res\logo.dxf.
            string dstPath = Path.Combine(systemDir, srcPath.GetFileName());
            // When the source already is the destination (compared ignoring case), nothing is
            // copied or deleted and that same path is returned.
            if (!StringHelper.CompareOrdinalIgnoreCase(srcPath, dstPath)) {
                // コピー先にファイルが既に存在していて読み取り専用である場合は処理できないので対策する
                WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstPath);
                WinFileSystemHelper.DeleteFile(dstPath);
                WinFileSystemHelper.Copy(srcPath, dstPath, true);
                // コピー先にファイルがコピーされるときに読み取り専用の属性になるのでこれも対策する
                WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstPath);

                // The source is considered for deletion only after the copy call returns.
                // DeleteIfTempFile then restricts deletion to files that sit in a temporary
                // directory.
                if (deleteIfTempFile) {
                    DeleteIfTempFile(srcPath);
                }
            }
            return dstPath;
        }

        /// <summary>
        /// リソースディレクトリに保存されているリソースファイルを削除します。
        /// </summary>
        /// <exception cref="InvalidOperationException">削除処理に失敗した場合にスローされます。</exception>
        internal void Remove() {
            // 読み取り専用ファイルは削除できないので対策をする
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(filepath);
            WinFileSystemHelper.DeleteFile(filepath);

            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(innerFilepath);
            WinFileSystemHelper.DeleteFile(innerFilepath);
        }

        /// <summary>
        /// ファイルが一時ディレクトリ内の場合にファイルを削除します。
        /// </summary>
        /// <param name="path">ファイルのパス。</param>
        private static void DeleteIfTempFile(string path) {
            if (!string.IsNullOrEmpty(path)) {
                // パスの移動前にはパスの上位ディレクトリが一時ディレクトリであっても
                // パスの移動後は上位ディレクトリが一時ディレクトリではなくなる場合があるので
                // ディレクトリの状態チェックは上位ディレクトリをディスク上から削除する前に確認する。
                string dirPath = Path.GetDirectoryName(path);
                // A file whose directory is not reported as temporary is left in place.
                if (TempDirectoryHelper.IsTempDirectory(dirPath)) {
                    // 読み取り専用ファイルは削除できないので対策をする
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(path);
                    WinFileSystemHelper.DeleteFile(path);

                    // 上位ディレクトリが空の場合は削除する。
                    if (Directory.GetFiles(dirPath).Length == 0) {
                        WinFileSystemHelper.DeleteDirectory(dirPath);
                    }
                }
            }
        }

        /// <summary>
        /// ファイル情報を最新の状態に更新します。
        /// </summary>
        private void UpdateFileInfo() {
            // Builds the fresh info and hashes in locals, then assigns all four properties
            // together at the end. A main path without a file name leaves them all null.
            LocalFileInfo fileInfoSrc = null;
            byte[] md5HashSrc = null;
            LocalFileInfo fileInfoDst = null;
            byte[] md5HashDst = null;

            if (HasFileName(filepath)) {
                Tuple<LocalFileInfo, byte[]> item = CreateFileInfoSet(filepath, FileInfo);
                if (item != null) {
                    fileInfoSrc = item.Item1;
                    md5HashSrc = item.Item2;
                }
                // A separate inner entry is built only for a named inner file whose name differs
                // from the main one. Its reference is the previous InnerFileInfo or, if that is
                // null, the main file's new info, so the index and date carry over.
                if (HasFileName(innerFilepath) && !IsSameFileName(filepath, innerFilepath)) {
                    LocalFileInfo fileInfo = (InnerFileInfo != null) ? InnerFileInfo : fileInfoSrc;
                    item = CreateFileInfoSet(innerFilepath, fileInfo);
                    if (item != null) {
                        fileInfoDst = item.Item1;
                        md5HashDst = item.Item2;
                    }
                }
            }

            FileInfo = fileInfoSrc;
            MD5Hash = md5HashSrc;
            InnerFileInfo = fileInfoDst;
            InnerMD5Hash = md5HashDst;

            // When no separate inner entry was built, the inner properties mirror the main file.
            // As a result InnerFileInfo is null only when FileInfo is null.
            if (InnerFileInfo == null) {
                InnerFileInfo = FileInfo;
                InnerMD5Hash = MD5Hash;
            }
        }

        /// <summary>
        /// ファイルが存在する場合の指定したパスにファイル名が含まれているかを判定します。
        /// </summary>
        /// <param name="path">ファイルのパス。</param>
        /// <returns>ファイル名を含んでいる場合は true。それ以外は false。</returns>
        private bool HasFileName(string path) {
            // Looks only at the string; it does not test whether the file exists.
            if (!string.IsNullOrEmpty(path)) {
                string fileName = path.GetFileName();
                return !string.IsNullOrEmpty(fileName);
            } else {
                return false;
            }
        }

        /// <summary>
        /// 2つのパスのファイル名が等しいかどうかを判定します。
        /// </summary>
        /// <param name="path1">判定対象のパス。</param>
        /// <param name="path2">判定対象のパス。</param>
        /// <returns>パスのファイル名が等しい場合は true。
        /// それ以外は false。</returns>
        private bool IsSameFileName(string path1, string path2) {
            string fileName1 = string.Empty;
            if (!string.IsNullOrEmpty(path1)) {
                fileName1 = path1.GetFileName();
            }
            string fileName2 = string.Empty;
            if (!string.IsNullOrEmpty(path2)) {
                fileName2 = path2.GetFileName();
            }
            // Compares only the final name parts, ignoring case and folders. Two null or empty
            // paths compare as two empty names.
            return StringHelper.CompareOrdinalIgnoreCase(fileName1, fileName2);
        }

        /// <summary>
        /// ファイルの情報を生成します。
        /// </summary>
        /// <param name="srcPath">ファイルのパス。</param>
        /// <param name="refFileInfo">参照するファイル情報。
        /// (更新日時の値を設定するためのファイル情報。指定しない場合はパラメータ srcPath で
        /// 指定したファイルの最終更新日時を取得します。)</param>
        /// <returns>Item1 プロパティにファイル情報。
        /// Item2 プロパティにファイルの MD5 ハッシュ値を格納します。
        /// Item1 プロパティが null の場合、生成に失敗しています。</returns>
        /// <exception cref="ArgumentException">
        /// 値が未初期化の場合にスローされます。</exception>
        private Tuple<LocalFileInfo, byte[]> CreateFileInfoSet(string srcPath, LocalFileInfo refFileInfo) {
            // A missing file still yields info, with size 0, a null hash, and DateTime's default
            // as the date unless a reference supplies one. Only a null or empty path returns null.
            if (!string.IsNullOrEmpty(srcPath)) {
                long fileSize = 0;
                DateTime dateModified = default(DateTime);
                byte[] md5Hash = null;
                if (File.Exists(srcPath)) {
                    // ファイルの更新日時をシステムから取得する。
                    dateModified = WinFileSystemHelper.GetLastWriteTime(srcPath);
                    // The stream is opened with read sharing and used once: its length gives the
                    // size, and the same stream feeds the MD5 computation.
                    using (FileStream fs = WinFileSystemHelper.CreateFileStream(
                            srcPath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        fileSize = fs.Length;
                        using (var md5Crypto = new MD5CryptoServiceProvider()) {
                            // ファイルのMD5ハッシュ計算
                            md5Hash = md5Crypto.ComputeHash(fs);
                        }
                    }
                }

                string filename = srcPath.GetFileName();
                int fileno = (refFileInfo != null) ? refFileInfo.Fileno : -1;
                LmFileType fileType = srcPath.GetFileType();
                // Convert.ToUInt32 throws OverflowException when the file is larger than
                // uint.MaxValue bytes.
                uint size = Convert.ToUInt32(fileSize);
                // A reference date takes priority over the disk timestamp, so a date recorded
                // earlier survives copying and extraction. The file name and type always come from
                // srcPath.
                DateTime modified = (refFileInfo != null) ?
                    refFileInfo.DateModified : dateModified;

                LocalFileInfo fileInfo = new LocalFileInfo(filename, fileno, fileType, size, modified);
                return Tuple.Create(fileInfo, md5Hash);
            }
            return null;
        }
        /// <summary>
        /// 逆シリアライズ後に呼び出されるメソッドです。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context) {
            string workingDir;
            // Type has already been restored from the stream at this point, because only the path
            // and cache fields are excluded. External data goes to a working directory prepared
            // from the context; any other usage goes to the resource directory for the type. If
            // that directory is missing, deserialization fails with InvalidOperationException.
            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context)) {
                // 元データ
                workingDir = context.PrepareWorkingDirectory(Type);
            } else {
                // 変換データ
                workingDir = PrepareSystemDirectory(Type);
            }
            if (string.IsNullOrEmpty(workingDir) || !Directory.Exists(workingDir)) {
                throw new InvalidOperationException("workingDir is empty.");
            }

            // Paths are rebuilt from the stored file names, not from any serialized path. A name
            // that would resolve outside workingDir yields an empty path, and nothing is written
            // for it.
            string filepathSrc = BuildExtractingFilePath(FileInfo, workingDir);
            string filepathDst = BuildExtractingFilePath(InnerFileInfo, workingDir);
            // A matching inner name means there was no separate inner file, so only the main file
            // is extracted.
            if (IsSameFileName(filepathSrc, filepathDst)) {
                filepathDst = string.Empty;
            }

            // 画像ファイルの展開
            if (HasFileName(filepathSrc)) {
                // The stored modified date is written onto the extracted file, so the disk
                // timestamp agrees with the date that UpdateFileInfo later keeps from FileInfo.
                ExtractBinaryData(FileData, FileInfo?.DateModified, filepathSrc);
                if (HasFileName(filepathDst) && !IsSameFileName(filepathSrc, filepathDst)) {
                    LocalFileInfo fileInfo = (InnerFileInfo != null) ? InnerFileInfo : FileInfo;
                    ExtractBinaryData(InnerFileData, fileInfo?.DateModified, filepathDst);
                }
            }
            // The byte buffers are dropped once written, so the object does not keep the file
            // contents in memory.
            FileData = null;
            InnerFileData = null;

            // If the main path is empty, UpdateFileInfo leaves FileInfo, InnerFileInfo and both
            // hashes null, whatever the inner path holds.
            filepath = filepathSrc;
            innerFilepath = filepathDst;

            // リソースの種類と最新のファイル情報を新規で作る
            SetResourceType(filepath);
            UpdateFileInfo();
        }

        /// <summary>
        /// シリアライズ開始前に呼び出されるメソッドです。
        /// </summary>
        /// <param name="context">シリアライズコンテキスト。</param>
        [OnSerializing()]
        private void OnSerializing(StreamingContext context) {
            // Bytes are captured only for external data. For any other usage, FileData and
            // InnerFileData keep their current values.
            if (SerializationUsage.ExternalData == context.ConvertToUsage()) {
                // 画像ファイルのバイナリを読み込んでデータを保持する。
                byte[] srcFileData = null;
                byte[] dstFileData = null;
                if (HasFileName(filepath)) {
                    srcFileData = PrepareBinaryData(filepath);
                    // Follows the same rule as UpdateFileInfo: the inner file's bytes are read
                    // only when it is a separate, named file.
                    if (HasFileName(innerFilepath) && !IsSameFileName(filepath, innerFilepath)) {
                        dstFileData = PrepareBinaryData(innerFilepath);
                    }
                }
                FileData = srcFileData;
                InnerFileData = dstFileData;
            }
        }

        /// <summary>
        /// ファイルのバイナリデータを取得します。
        /// </summary>
        /// <param name="path">ファイルのパス。</param>
        /// <returns>ファイルのバイナリデータ。取得に失敗した場合は null を返却します。</returns>
        private byte[] PrepareBinaryData(string path) {
            // A missing file returns null instead of throwing. That file is then absent from the
            // serialized data, and ExtractBinaryData later skips it.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                return null;
            }

            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// ファイル情報からファイルの展開先パスを生成します。
        /// </summary>
        /// <param name="localFileInfo">ファイル情報。</param>
        /// <param name="workingDir">作業用ディレクトリ。</param>
        /// <returns>ファイルの展開先パス。生成に失敗した場合は空文字列を返却します。</returns>
        private string BuildExtractingFilePath(LocalFileInfo localFileInfo, string workingDir) {
            if (localFileInfo != null) {
                string filename = localFileInfo.Filename;
                if (!string.IsNullOrEmpty(filename)) {
                    string dstFilePath = Path.Combine(workingDir, filename);
                    if (!IsInsideDirectory(dstFilePath, workingDir)) {
                        return string.Empty;
                    }
                    return dstFilePath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// パスが指定したディレクトリの配下にあるかを判定します。
        /// </summary>
        /// <param name="path">判定対象のパス。</param>
        /// <param name="baseDir">基準となるディレクトリ。</param>
        /// <returns>ディレクトリの配下にある場合は true。それ以外は false。</returns>
        private static bool IsInsideDirectory(string path, string baseDir) {
            // Both paths are made absolute and the base gets exactly one trailing separator. This
            // means a sibling such as work2\x is not taken for a child of work, and ".." segments
            // are resolved before the comparison. The length check rejects the base directory
            // itself.
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(
                Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase)
                && fullPath.Length > fullBase.Length;
        }

        /// <summary>
        /// バイナリデータをファイルに展開します。
        /// </summary>
        /// <param name="srcData">シリアライズされた時に持っていたバイナリデータ。</param>
        /// <param name="dateModified">展開先の最終更新日時。
        /// (最終更新日時を後から変更したい場合はnullを指定してください。)</param>
        /// <param name="dstFilePath">展開先の実際に展開するファイルパス。</param>
        private void ExtractBinaryData(byte[] srcData, DateTime? dateModified, string dstFilePath) {
            // Nothing is written when there is no data (the file was missing at serialization) or
            // no destination (no name, or a name outside the directory).
            if (srcData == null || string.IsNullOrEmpty(dstFilePath)) {
                return;
            }

            // ファイルが存在する場合、反映されないケースがあるので削除する。
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstFilePath);
            WinFileSystemHelper.DeleteFile(dstFilePath);

            File.WriteAllBytes(dstFilePath, srcData);

            // 取り出しただけで読み取り専用等の属性が付くので、読み取り専用属性の解除などを行っておく
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstFilePath);

            // 最終更新日時を復元。
            if (dateModified != null) {
                WinFileSystemHelper.SetLastWriteTime(dstFilePath, dateModified.Value);
            }
        }

        /// <summary>
        /// リソースファイルの中間データが存在するかを調べます。
        /// この処理は中間データの生成処理を行わないため、ロゴデータ中間処理コンポーネントを
        /// 必要負荷しません。
        /// </summary>
        /// <returns>中間データが存在する場合は true を返却します。
        /// 中間データが存在しない場合は false を返却します。</returns>
        internal bool DetermineIntermediateDataExists() {
            // 中間データ生成対象外
            if (!FileType.IsIntermediateDataSupportedType()) {
                return false;
            }

            // 結果が取得済み
            if (cachedHasIntermediateData != null) {
                // A cached false is returned just like a cached true; only null triggers a new
                // query.
                return cachedHasIntermediateData.GetValueOrDefault();
            }

            // 中間データ変換サービス取得
            var converter = ServiceLocator.Instance.GetService<IResourceFileConverter>();

            // Asks about InnerFilepath, which falls back to the main file when the resource refers to its own file.
            bool? result = converter?.HasIntermediateData(InnerFilepath);
            cachedHasIntermediateData = result;
            // With no converter registered the result is null. That null is cached and reported as
            // false, so the converter is looked up again on the next call.
            return result.GetValueOrDefault();
        }

        /// <summary>
        /// Clears the cached answer so that the next DetermineIntermediateDataExists call queries
        /// the converter again.
        /// </summary>
        internal void InvalidateIntermediateDataExists() {
            this.cachedHasIntermediateData = null;
        }

        /// <summary>
        /// 登録可能な拡張子をしているファイル名で文字列を作成する。
        /// </summary>
        /// <param name="type">ファイル形式。</param>
        /// <param name="fileName">ファイル名(パスではない)。</param>
        /// <returns>キー文字列。</returns>
        public static string BuildKeyWithRegistrableExtension(LmFileType type, string fileName) {
            // VecFile and the enum values from DxfFile through BmpFile have their type's extension
            // forced onto the name; every other type is returned unchanged. The range depends on
            // the numeric order of LmFileType members. For example, if the extension is ".dxf",
            // logo.txt becomes logo.dxf, while logo.DXF is kept because the comparison ignores
            // case.
            if (type == LmFileType.VecFile
                || (type >= LmFileType.DxfFile && type <= LmFileType.BmpFile)) {
                string fileExt = type.GetFileExtension(false);
                string ext = PathHelper.GetExtension(fileName);
                if (!StringHelper.CompareOrdinalIgnoreCase(fileExt, ext)) {
                    fileName = PathHelper.GetFileNameWithoutExtension(fileName) + fileExt;
                }
            }
            return fileName;
        }

        /// <summary>
        /// リソースファイルの種類に対応したリソースディレクトリのパスを取得します。
        /// </summary>
        /// <param name="type">リソースファイルの種類。</param>
        /// <returns>リソースディレクトリのパス。</returns>
        /// <exception cref="InvalidOperationException">
        /// リソースディレクトリのパスの取得に失敗した場合。</exception>
        private string PrepareSystemDirectory(ResourceType type) {
            // Other, and any value not listed, uses the directory for other resources.
            switch (type) {
            case ResourceType.Logo:
                return SystemDirectory.PrepareLogoDirectory();
            case ResourceType.Font:
                return SystemDirectory.PrepareFontDirectory();
            case ResourceType.Script:
                return SystemDirectory.PrepareScriptDirectory();
            case ResourceType.Other:
            default:
                return SystemDirectory.PrepareOtherDirectory();
            }
        }
    }
}
