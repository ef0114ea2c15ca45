/*
 * Argument object for a message that commits new property values on Target. NewValues holds
 * descriptor-and-value pairs. The flags choose whether a TypeConverter is used, whether the view
 * refreshes and whether the change can be undone. Handled lets a receiver report back that it
 * processed the message.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Navi.Messaging
{
    internal class CommitPropertyItemValueMessageArgs
    {
        public CommitPropertyItemValueMessageArgs()
        {
            // Defaults are no cancel action, with converter, refresh and undo all on, and not yet
            // handled. NewValues starts empty and can be filled but not replaced from outside.
            this.CancelAction = null;
            this.UseConverter = true;
            this.IsEnableRefresh = true;
            this.IsUndoable = true;
            this.Handled = false;

            this.NewValues = new List<System.Tuple<PropertyDescriptor, object>>();
        }

        /// <summary>
        /// プロパティを持つオブジェクト
        /// </summary>
        public object Target { get; internal set; }

        /// <summary>
        /// 変更内容（Item1：プロパティのPropertyDescriptor、Item2：新しい値）
        /// </summary>
        public IList<System.Tuple<PropertyDescriptor, object>> NewValues { get; private set; }

        /// <summary>
        /// 取消し処理
        /// </summary>
        public System.Action CancelAction { get; internal set; }

        /// <summary>
        /// TypeConverterを使用するなら真
        /// </summary>
        public bool UseConverter { get; internal set; }

        /// <summary>
        /// 再描画するなら真
        /// </summary>
        public bool IsEnableRefresh { get; internal set; }

        /// <summary>
        /// 元に戻す操作にするなら真
        /// </summary>
        public bool IsUndoable { get; internal set; }

        /// <summary>
        /// メッセージを処理したなら、真。未処理なら、偽。
        /// </summary>
        internal bool Handled { get; set; }
    }
}
