/*
 * Event argument that carries the ActionState of a marking-data edit before the edit runs. Only
 * code in the same assembly can create it, and Action is fixed after construction.
 */
using System;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// マーキングデータ編集の処理が開始される直前に発行されるイベントの引数
    /// </summary>
    public class StartProcessEventArgs : EventArgs
    {
        internal StartProcessEventArgs(ActionState actState)
        {
            this.Action = actState;
        }

        /// <summary>
        /// 処理状態の種類を取得します。
        /// </summary>
        public ActionState Action
        {
            get;
            private set;
        }
    }
}
