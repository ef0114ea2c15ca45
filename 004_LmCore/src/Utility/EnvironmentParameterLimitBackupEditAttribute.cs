using System;

namespace LmCore.Utility
{
    /// <summary>
    /// バックアップ編集における環境パラメータ別制限属性
    /// </summary>
    public sealed class EnvironmentParameterLimitBackupEditAttribute : Attribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public EnvironmentParameterLimitBackupEditAttribute() : base()
        {
        }
    }
}
