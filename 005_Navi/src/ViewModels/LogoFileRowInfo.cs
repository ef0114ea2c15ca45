/*
 * A list row for one logo file. It shows a read-only name whose extension comes from the file's
 * type, hides Fileno from property views, and rejects any attempt to set the name.
 */
namespace Navi.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using LmCore.Session;

    /// <summary>
    /// ロゴファイルの情報を表すデータ型です。
    /// </summary>
    public class LogoFileRowInfo : FileRowInfoBase
    {
        /// <summary>
        /// 既定のオブジェクトを使用して、オブジェクトのインスタンスを初期化します。
        /// </summary>
        internal LogoFileRowInfo()
            : base()
        {
        }

        /// <summary>
        /// 指定されたオブジェクトを使用して、オブジェクトのインスタンスを初期化します。
        /// </summary>
        /// <param name="model">データソース</param>
        internal LogoFileRowInfo(LmFileInfo model)
            : base(model)
        {
        }

        /// <summary>
        /// <see cref="LmCore.Session.LmFileInfo.Fileno">LmFileInfo.Fileno</see>
        /// を参照するプロパティです。
        /// </summary>
        [Browsable(false)]
        public override string Fileno => base.Fileno;

        /// <summary>
        /// <see cref="LmCore.Session.LmFileInfo.Filename">LmFileInfo.Filename</see>
        /// を参照するプロパティです。
        /// 保存形式に合わせて、拡張子を変更した状態で表示します。
        /// </summary>
        [ReadOnly(true)]
        public override string Filename
        {
            get
            {
                // An empty row has no name; FindFileRow treats the resulting null as an empty
                // string, which never matches.
                if (this.IsEmpty)
                {
                    return null;
                }

                // Example: a stored name "sample.abc" keeps "sample", and the extension
                // LmFileTypeExtention returns for the row's FileType takes the place of ".abc".
                return Path.GetFileNameWithoutExtension(this.FileInfo.Filename)
                    + LmCore.LmFileTypeExtention.GetFileExtension(FileInfo.FileType, false);
            }

            set
            {
                // Any write throws, consistent with CanRename being always false for logo lists.
                throw new InvalidOperationException();
            }
        }
    }
}
