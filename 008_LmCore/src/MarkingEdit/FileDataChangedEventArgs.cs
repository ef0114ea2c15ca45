/*
 * Event data for a change to a group of files: the kind of action and the files it applied to,
 * both fixed when the instance is built inside the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Session;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// ファイル群の状態が変化した時に発生するイベントのイベント引数クラス
    /// </summary>
    public class FileDataChangedEventArgs : EventArgs
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="FileDataChangedEventArgs"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="action">変更操作</param>
        /// <param name="files">対象ファイル群</param>
        internal FileDataChangedEventArgs(FileActionType action, IEnumerable<LmFileInfo> files)
        {
            Action = action;
            // A null file list becomes an empty sequence, so handlers can enumerate Files without
            // a null check. A non-null sequence is stored by reference and is not copied.
            Files = files ?? Enumerable.Empty<LmFileInfo>();
        }

        #endregion


        #region 公開プロパティ

        /// <summary>
        /// ファイル群への実行された変更操作を取得します。
        /// </summary>
        public FileActionType Action { get; private set; }

        /// <summary>
        /// 変更操作の対象ファイル群を取得します。
        /// </summary>
        public IEnumerable<LmFileInfo> Files { get; private set; }

        #endregion
    }
}
