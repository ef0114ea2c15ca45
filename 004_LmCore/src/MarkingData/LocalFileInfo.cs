namespace LmCore.MarkingData {
    using System;
    using System.ComponentModel;
    using LmCore.Utility;
    using LocalizedDisplayNameAttribute = LmCore.Utility.LocalizedDisplayNameAttribute;

    /// <summary>
    /// 外部ファイルに対するプロパティを保持するクラスです。
    /// </summary>
    [Serializable()]
    public class LocalFileInfo {
        /// <summary>
        /// The shorter constructors default to Fileno -1, a type taken from the name, size 0, and
        /// DateTime.Now as the modified date, which is not the file's own date.
        /// </summary>
        private string filename;

        /// <summary>
        /// LocalFileInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="filename">ファイル名 (パスではない)。</param>
        public LocalFileInfo(string filename) : this(filename, -1) {
        }

        /// <summary>
        /// LocalFileInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="filename">ファイル名 (パスではない)。</param>
        /// <param name="localIndex">選択式リソースファイルの場合にインデックス番号。
        /// 通常のファイルなら -1 </param>
        public LocalFileInfo(string filename, int localIndex) : this(filename, localIndex, filename.GetFileType()) {
        }

        /// <summary>
        /// LocalFileInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="filename">ファイル名 (パスではない)。</param>
        /// <param name="localIndex">選択式リソースファイルの場合にインデックス番号。</param>
        /// <param name="fileType">ファイル形式。</param>
        public LocalFileInfo(string filename, int localIndex, LmFileType fileType)
            : this(filename, localIndex, fileType, 0) {
        }

        /// <summary>
        /// LocalFileInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="filename">ファイル名 (パスではない)。</param>
        /// <param name="localIndex">選択式リソースファイルの場合にインデックス番号。</param>
        /// <param name="fileType">ファイル形式。</param>
        /// <param name="fileSize">ファイルのサイズ。</param>
        public LocalFileInfo(string filename, int localIndex, LmFileType fileType, uint fileSize)
            : this(filename, localIndex, fileType, fileSize, DateTime.Now) {
        }

        /// <summary>
        /// LocalFileInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="filename">ファイル名 (パスではない)。</param>
        /// <param name="localIndex">選択式リソースファイルの場合にインデックス番号。</param>
        /// <param name="fileType">ファイル形式。</param>
        /// <param name="fileSize">ファイルのサイズ。</param>
        /// <param name="dateModified">ファイルの最終更新日。</param>
        public LocalFileInfo(string filename, int localIndex, LmFileType fileType, uint fileSize, DateTime dateModified) {
            // This is the only constructor that assigns fields. The copy constructor throws
            // NullReferenceException when given null.
            Filename = filename;
            Fileno = localIndex;
            FileType = fileType;
            FileSize = fileSize;
            DateModified = dateModified;
        }

        /// <summary>
        /// LocalFileInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="fileInfo">元になるファイル情報。</param>
        public LocalFileInfo(LocalFileInfo fileInfo)
            : this(fileInfo.Filename, fileInfo.Fileno, fileInfo.FileType,
                fileInfo.FileSize, fileInfo.DateModified) {
        }

        /// <summary>
        /// ファイル名を取得または設定します（パスではない）。
        /// </summary>
        [Browsable(false)]
        public string Filename
        {
            get { return this.filename; }
            set { this.filename = value; }
        }

        /// <summary>
        /// 選択式リソースファイルの場合にインデックス番号を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public int Fileno { get; set; }

        /// <summary>
        /// ファイル形式を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public LmFileType FileType { get; set; }

        /// <summary>
        /// ファイルのサイズを取得または設定します。
        /// </summary>
        [Browsable(false)]
        public uint FileSize { get; set; }

        /// <summary>
        /// ファイルの最終更新日を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public DateTime DateModified { get; set; }

        /// <summary>
        /// オブジェクトのクローンを作成します。
        /// </summary>
        public object Clone() {
            // A shallow copy is enough, because every field is a value type or an immutable
            // string.
            return MemberwiseClone();
        }
    }
}
