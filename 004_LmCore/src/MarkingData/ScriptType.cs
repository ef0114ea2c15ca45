using LmCore.Utility;
using System;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// スクリプトタイプ定義列挙子
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    [Serializable]
    public enum ScriptType
    {
        /// <summary>
        /// 出力
        /// </summary>
        Output,

        /// <summary>
        /// カスタム
        /// </summary>
        Custom
    }
}
