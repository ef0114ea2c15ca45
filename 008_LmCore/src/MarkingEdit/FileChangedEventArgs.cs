/*
 * Event data announcing that the marking file being edited has been replaced; it carries the new
 * MarkingFile, which is set once by the internal constructor.
 */
using System;
using LmCore.MarkingData;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 編集用データファイルが切り替わるイベントに付随する情報を保持するクラスを表します。
    /// </summary>
    public class FileChangedEventArgs : EventArgs
    {
        #region コンストラクタ

        internal FileChangedEventArgs(MarkingFile newValue)
        {
            NewValue = newValue;
        }

        #endregion


        #region 公開プロパティ

        /// <summary>
        /// 編集用データファイルを取得します。
        /// </summary>
        public MarkingFile NewValue { get; private set; }

        #endregion
    }
}
