using System;

namespace LmCore.MarkingEdit {

    /// <summary>
    /// 編集操作の種類
    /// </summary>
    public enum ActionState : byte {

        /// <summary>
        /// 追加
        /// </summary>
        ADD = 0,

        /// <summary>
        /// 削除
        /// </summary>
        REMOVE,

        /// <summary>
        /// 更新
        /// </summary>
        UPDATE,

        /// <summary>
        /// Marked obsolete as an error, so any reference fails to compile. These three still hold
        /// values 3 to 5, which keeps LOAD at 6.
        /// </summary>
        [Obsolete("CompositeFigure未実装", true)]
        CONNECT,

        [Obsolete("CompositeFigure未実装", true)]
        DISCONNECT,

        [Obsolete("CompositeFigure未実装", true)]
        MULTI_CONNECT,

        /// <summary>
        /// 読み込み
        /// </summary>
        LOAD,

        /// <summary>
        /// 保存
        /// </summary>
        SAVE,

        /// <summary>
        /// 解放
        /// </summary>
        UNLOAD,

        [Obsolete("現状未使用", true)]
        REPLACE
    }
}
