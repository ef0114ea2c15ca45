using System;

namespace LmCore.DataInvalidation
{
    /// <summary>
    /// ルートファイルの無効化に伴う処理の挙動を示します。
    /// </summary>
    [Flags]
    public enum RootFileInvalidateBehavior
    {
        /// <summary>処理は動作しません。</summary>
        Default = 0,
        /// <summary>リソースファイルを削除します。</summary>
        RemoveResourceFiles = 1,
        /// <summary>一時データ容量見積りを行います。</summary>
        ResolveIntermediateDataSize = 2,
        /// <summary>全ての処理が動作します。</summary>
        All = 3,
    }
}
