using System;

namespace LmCore.Utility
{
    /// <summary>
    /// バックアップ編集におけるバージョン別制限属性
    /// </summary>
    public sealed class VersionLimitBackupEditAttribute : Attribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public VersionLimitBackupEditAttribute() : base()
        {
        }
    }
}
