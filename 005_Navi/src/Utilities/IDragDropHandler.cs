using System;
using System.Windows;

namespace Navi.Utilities
{
    /// <summary>
    /// Callbacks for drag and drop between tree elements, covering both the source and the target
    /// role. The source side starts with CanStartDrag and ends in DragCancelled, DragDropCompleted
    /// or DragDropFailed, whose return reports whether the error was handled. The target side runs
    /// CanDrop, then Drop once the drop is accepted, then Dropped.
    /// </summary>
    public interface IDragDropHandler
    {
        /// <summary>
        /// ドラッグを開始することができるか否かを判断します。
        /// </summary>
        /// <param name="data"></param>
        /// <returns>ドラッグを開始することができる場合は <c>true</c>、それ以外の場合は <c>false</c> を返します</returns>
        bool CanStartDrag(object data);

        /// <summary>
        /// ドラッグがキャンセルされた時に呼び出されます。
        /// </summary>
        void DragCancelled();

        /// <summary>
        /// ドラッグが終了した時に呼び出されます。
        /// </summary>
        /// <param name="effects">ドラッグ中に計算された操作を表す <see cref="DragDropEffects"/>。dropped で実行される可能性があります。</param>
        void DragDropCompleted(DragDropEffects effects);

        /// <summary>
        /// ドラッグが終了した時に、エラーが発生していた場合に呼び出されます。
        /// </summary>
        /// <param name="exception">エラーの情報を保持する <see cref="Exception"/> のインスタンス</param>
        /// <returns>正常に処理された場合は <c>true</c>、それ以外の場合は <c>false</c> を返します。</returns>
        bool DragDropFailed(Exception exception);

        /// <summary>
        /// ドロップを受け入れることができるか否かを判断します。
        /// </summary>
        /// <param name="dragData"></param>
        /// <param name="dropData"></param>
        /// <param name="dropDestination"></param>
        /// <param name="dropMode"></param>
        /// <returns>ドロップを受け入れることができる場合は <c>true</c>、それ以外の場合は <c>false</c> を返します</returns>
        bool CanDrop(object dragData, object dropData, DropDestination dropDestination, DropMode dropMode);

        /// <summary>
        /// ドロップが受け入れられた時に呼び出されます。
        /// </summary>
        /// <param name="dragData"></param>
        /// <param name="dropData"></param>
        /// <param name="dropDestination"></param>
        /// <param name="dropMode"></param>
        void Drop(object dragData, object dropData, DropDestination dropDestination, DropMode dropMode);

        /// <summary>
        /// ドロップが終了した時に呼び出されます。
        /// </summary>
        void Dropped();
    }
}
