using LmCore.Session;

namespace Navi.ViewModels
{
    /// <summary>
    /// 一時的にコピーしたファイルの情報を表すクラスです。
    /// </summary>
    internal class TemporaryCopiedFile
    {
        /// <summary>
        /// このクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="lmFileInfo">ファイル情報</param>
        /// <param name="filePath">コピー先のファイルパス</param>
        internal TemporaryCopiedFile(LmFileInfo lmFileInfo, string filePath)
        {
            // Pairs a file's info with the path of its copy. Both are set only here, so an
            // instance never changes after construction.
            LmFileInfo = lmFileInfo;
            FilePath = filePath;
        }

        /// <summary>
        /// ファイル情報を取得します。
        /// </summary>
        internal LmFileInfo LmFileInfo { get; private set; }

        /// <summary>
        /// コピー先のファイルパスを取得します。
        /// </summary>
        internal string FilePath { get; private set; }
    }
}
