/*
 * Row type for the AL setting file list. The internal constructor passes the file info straight to
 * the base, including null, which the management view model uses for a host without a file. The
 * three overridden properties return the base values unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;

namespace Navi.ViewModels {
    /// <summary>
    /// .AL設定ファイル管理一覧の行情報
    /// </summary>
    public class AltpFileRowInfo : FileRowInfoBase {
        internal AltpFileRowInfo(LmFileInfo model) : base(model) { }

        #region プロパティ

        /// <inheritdoc />
        [SuppressMessage("Design", "CA1065")]
        public override string Fileno {
            get {
                return base.Fileno;
            }
        }

        /// <inheritdoc />
        [SuppressMessage("Design", "CA1065")]
        public override string FileType {
            get {
                return base.FileType;
            }
        }

        /// <inheritdoc />
        [SuppressMessage("Design", "CA1065")]
        public override uint? FileSize {
            get {
                return base.FileSize;
            }
        }

        #endregion
    }
}
