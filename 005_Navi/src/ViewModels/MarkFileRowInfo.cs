/*
 * A row in the mark-file list that holds its own integer file number alongside the file model
 * passed to the base class. The number is shown as a zero-padded string, and the file name can be
 * edited only when the row is not empty. Edits go straight into the underlying FileInfo and raise
 * a change notification for the name.
 */
using LmCore.Session;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーキングファイルの行情報を表すクラスです。
    /// </summary>
    public class MarkFileRowInfo : FileRowInfoBase
    {
        #region コンストラクタ

        /// <summary>
        /// このクラスのインスタンスを初期化します。
        /// </summary>
        internal MarkFileRowInfo()
        {
        }

        /// <summary>
        /// このクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="fileno">ファイル番号</param>
        internal MarkFileRowInfo(int fileno)
            : this()
        {
            // Only the number is stored. No file model reaches the base, so this constructor
            // builds a row that has a number but no file info.
            InnerFileno = fileno;
        }

        /// <summary>
        /// このクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="model">ファイル情報</param>
        internal MarkFileRowInfo(LmFileInfo model)
            : base(model)
        {
            // The number is copied out of the model, so Fileno and InnerFileno read this copy and
            // never go back to FileInfo.
            InnerFileno = model.Fileno;
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// ファイル種別を取得します。
        /// </summary>
        /// <value>取得したファイル種別。</value>
        [System.ComponentModel.Browsable(false)]
        public override string FileType
        {
            get { return base.FileType; }
        }

        /// <summary>
        /// ファイル番号を取得します。
        /// </summary>
        /// <value>取得したファイル番号。</value>
        public override string Fileno
        {
            // "D4" pads to at least four digits: 7 gives "0007", 12345 stays "12345", and -5 gives
            // "-0005".
            get { return string.Format("{0:D4}", InnerFileno); }
        }

        /// <summary>
        /// ファイル名を取得または設定します。
        /// </summary>
        /// <value>取得または設定するファイル名。</value>
        [System.ComponentModel.ReadOnly(false)]
        public override string Filename
        {
            get
            {
                return base.Filename;
            }
            set
            {
                // Writes to an empty row are dropped silently, and no notification is raised.
                if (!IsEmpty)
                {
                    FileInfo.Filename = value;
                    // The notification is raised even when the new name equals the old one.
                    RaisePropertyChanged("Filename");
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        internal int InnerFileno { get; private set; }
        #endregion プロパティ
    }
}
